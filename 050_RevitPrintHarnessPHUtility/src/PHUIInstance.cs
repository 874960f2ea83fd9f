using System;
using System.Threading;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// This is a singleton class for Client-Ext module, to ensure the process
    /// in memory is unique. In Revit, simultaneously prompting multiple print 
    /// harness  ext module client-side process will lead to dead lock between 
    /// multiple processes.
    /// </summary>
    public static class PHUIInstance
    {
        private static Mutex m_singlePHUIMutex;
        /// <summary>
        /// The Local\ prefix limits uniqueness to the current logon session.
        /// </summary>
        private const string m_PHUIMutexName = @"Local\A516C7C3-198C-4033-BF8B-ECD15E9555A0";

        /// <summary>
        /// Creates and takes the named mutex; true means this is the first instance. The mutex is
        /// held even when another instance already owns it, so Release must still be called.
        /// </summary>
        public static bool Begin()
        {
            bool createNew;
            m_singlePHUIMutex = new Mutex(true, m_PHUIMutexName, out createNew);
            return createNew;
        }

        public static void Release()
        {
            if (null != m_singlePHUIMutex)
            {
                try
                {
                    // ReleaseMutex throws if this thread does not own the mutex, e.g. when called
                    // from another thread; the handle is closed regardless.
                    m_singlePHUIMutex.ReleaseMutex();
                }
                catch (Exception)
                {
                    
                }
                m_singlePHUIMutex.Close();
                m_singlePHUIMutex = null;
            }
        }

        public static bool IsAlreadyRunning()
        {
            try
            {
                // Only an absent mutex means not running; any other failure, such as access
                // denied, is treated as already running.
                Mutex m = Mutex.OpenExisting(m_PHUIMutexName);
                m.Close();
                return true;
            }
            catch (System.Threading.WaitHandleCannotBeOpenedException)
            {
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
