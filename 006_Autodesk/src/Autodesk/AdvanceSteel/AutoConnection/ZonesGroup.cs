/*
 * Managed wrapper over a native group of connection zones: single zones or whole groups are added,
 * the contents sorted and an index stored, all through ModuleFunctions. Each member checks
 * m_pNative and does nothing, or returns -1 for Index, when it is null.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.AutoConnection
{

    public partial class ZonesGroup : System.IDisposable
    {
        /// <summary>Native Type: struct AstZonesGroup *</summary>
        unsafe protected AstZonesGroup* m_pNative;

        public unsafe void AddConnectionZone(ConnectionZone pConnectionZone)
        {
            AstZonesGroup* ptr = m_pNative;
            if (ptr != null)
            {
                // pConnectionZone must be non-null here, since its Native property is read
                // whenever this group has a native object.
                ModuleFunctions.AddConnectionZone(ptr, pConnectionZone.Native);
            }
            GC.KeepAlive(this);
        }

        public unsafe void AddZones(ZonesGroup pZonesGroup)
        {
            AstZonesGroup* ptr = this.m_pNative;
            if (ptr != null)
            {
                // Reads the other group's protected field directly, which C# allows between
                // instances of the same class; pZonesGroup must be non-null.
                ModuleFunctions.AddZones(ptr, pZonesGroup.m_pNative);
            }
            GC.KeepAlive(this);
        }

        public unsafe void Sort()
        {
            AstZonesGroup* ptr = this.m_pNative;
            if (ptr != null)
            {
                ModuleFunctions.SortZones(ptr);
            }
            GC.KeepAlive(this);
        }

        public unsafe int Index
        {
            get
            {
                // -1 means no native object, not a stored index.
                var result = -1;
                AstZonesGroup* ptr = m_pNative;
                if (ptr != null)
                {
                    result = ModuleFunctions.GetGroupIndex(ptr);
                }
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                AstZonesGroup* ptr = m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetGroupIndex(ptr, value);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe AstZonesGroup* Native
        {
            get
            {
                return this.m_pNative;
            }
            set
            {
                ModuleFunctions.SetGroupNative(m_pNative, value);
                GC.KeepAlive(this);
            }
        }

        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // Native state is released only on a disposing call.
                this.DeleteNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

#pragma warning restore 1591
