/*
 * Managed wrapper for a native connection geometry descriptor, whose pointer the derived
 * descriptor classes reinterpret as more specific native layouts. Every accessor reads m_pNative
 * first and does nothing, or returns a default, while it is null, so a descriptor is inert until
 * Native is assigned. Dispose(true) calls DeleteNative; Dispose(false) releases nothing.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.AutoConnection
{

    public partial class AutoConnectionDescriptor : System.IDisposable
    {
        /// <summary>Native Type: struct AstConnGeomDesc *</summary>
        unsafe protected AstConnGeomDesc* m_pNative;

        /// <summary>
        /// Starts with no native object; callers attach one through the Native setter.
        /// </summary>
        protected unsafe AutoConnectionDescriptor()
        {
            this.m_pNative = null;
        }

        public virtual unsafe Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType ObjectType
        {
            get
            {
                Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType result;
                AstConnGeomDesc* ptr = this.m_pNative;
                if (ptr != null)
                {
                    result = ModuleFunctions.GetObjectType(ptr);
                }
                else
                {
                    // With no native object the getter yields the enum's zero value.
                    result = default(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType);
                }
                // Keeps this wrapper reachable until the native call that used its pointer has
                // returned.
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                AstConnGeomDesc* ptr = this.m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetObjectType(ptr, value);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe AstConnGeomDesc* Native
        {
            get
            {
                return this.m_pNative;
            }
            set
            {
                // The old pointer is read and passed along with the replacement before the field
                // is overwritten, so native code still sees the previous value.
                ModuleFunctions.SetDescriptorNative(this.m_pNative, value);
                this.m_pNative = value;
                GC.KeepAlive(this);
            }
        }

        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DeleteNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        public enum SectionCSDepend
        {
            CSIndep = 0x00000000,

            CSSymmetric = 0x00000001,

            CSDep = 0x00000002,
        }
    }
}

#pragma warning restore 1591
