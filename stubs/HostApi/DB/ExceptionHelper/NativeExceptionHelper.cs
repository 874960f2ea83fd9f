// Stand-in for the host's bridge of native failures to managed exceptions
// (Autodesk.Revit.DB.ExceptionHelper.NativeExceptionHelper): holds which managed exception stands
// for which native failure key, and throws it when that failure happens.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExceptionHelper
{
    public class NativeExceptionHelper : IDisposable
    {
        private readonly Dictionary<string, Exception> m_exceptions = new Dictionary<string, Exception>();

        public NativeExceptionHelper(params KeyValuePair<string, Exception>[] exceptions)
        {
            foreach (var pair in exceptions)
                m_exceptions[pair.Key] = pair.Value;
        }

        /// <summary>Throws the managed exception paired with the native failure key.</summary>
        internal void Throw(string nativeKey)
        {
            if (m_exceptions.TryGetValue(nativeKey, out Exception exception))
                throw exception;
            throw new InvalidOperationException("Native failure " + nativeKey);
        }

        public void Dispose() => m_exceptions.Clear();
    }
}
