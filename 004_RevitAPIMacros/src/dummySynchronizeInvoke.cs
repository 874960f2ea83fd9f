using System;
using System.ComponentModel;

namespace RevitAPIMacros
{
    public class dummySynchronizeInvoke : ISynchronizeInvoke
    {
        public virtual IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            return null;
        }

        public virtual object EndInvoke(IAsyncResult result)
        {
            return null;
        }

        /// <summary>
        /// Returns null without ever calling the delegate.
        /// </summary>
        public virtual object Invoke(Delegate method, object[] args)
        {
            return null;
        }

        public virtual bool InvokeRequired
        {
             // Always false, so callers run delegates directly on their own thread.
             get { return false;} 
        }
    }
}
