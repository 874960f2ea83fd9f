// Stand-in for the host API's base classes APIObject and GuidEnum: a managed object that may hold
// the proxy of a native object (here any object the stand-in hands in).
using System;

namespace Autodesk.Revit.DB
{
    public class APIObject : IDisposable
    {
        private object m_proxy;

        protected APIObject() { }
        internal APIObject(object proxy) { m_proxy = proxy; }

        internal object getProxy() => m_proxy;

        public virtual bool IsReadOnly => false;

        public virtual void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing) { m_proxy = null; }
    }

    public class GuidEnum : APIObject
    {
        internal GuidEnum(object proxy) : base(proxy) { Guid = (proxy as Autodesk.Revit.Proxy.IGuidEnumProxy)?.Guid ?? Guid.Empty; }
        public GuidEnum(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is GuidEnum other && other.GetType() == GetType() && other.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }
}
