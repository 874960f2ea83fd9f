namespace RevitAPIMacros
{
    using System;


    internal partial class AssemblyResolveScope: IDisposable
    {
        private String m_addinDir;

        public AssemblyResolveScope(String addinDir)
        {
            m_addinDir = addinDir;
            // The domain's event now references this instance, so it stays alive until Dispose
            // removes the handler.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            GC.KeepAlive(this);
        }

        private void RemoveResolveHandler()
        {
            // A fresh delegate still removes the one added, since delegates compare equal by
            // target and method.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only explicit disposal unhooks.
            if (disposing)
            {
                this.RemoveResolveHandler();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
 }
