/*
 * Managed wrapper over a native connection zone that records a zone key, a limits value, a
 * user-change flag and geometric extents, and links the zone to ZonesGroup objects. Every member
 * reads m_pNative and becomes a no-op or returns a fixed default while it is null, which is the
 * state right after the protected constructor. Group membership is changed through AddGroup and
 * RemoveGroup, which hand native code the group's own native pointer rather than the managed
 * wrapper.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.AutoConnection
{

    public partial class ConnectionZone : System.IDisposable
    {
        /// <summary>Native Type: protected: AstConnectionZone * m_pNative</summary>
        unsafe protected AstConnectionZone* m_pNative;

        protected unsafe ConnectionZone()
        {
            this.m_pNative = null;
        }

        /// <summary>
        /// pZonesGroup is dereferenced only when this zone has a native object, and must then be
        /// non-null or a NullReferenceException is thrown.
        /// </summary>
        public unsafe void AddGroup(ZonesGroup pZonesGroup)
        {
            AstConnectionZone* ptr = this.m_pNative;
            if (ptr != null)
            {
                ModuleFunctions.AddGroup(ptr, pZonesGroup.Native);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same null rules as AddGroup.
        /// </summary>
        public unsafe void RemoveGroup(ZonesGroup pZonesGroup)
        {
            AstConnectionZone* ptr = this.m_pNative;
            if (ptr != null)
            {
                ModuleFunctions.RemoveGroup(ptr, pZonesGroup.Native);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Write-only: the extents are pushed into native code and cannot be read back through this
        /// wrapper.
        /// </summary>
        public unsafe Autodesk.AdvanceSteel.Geometry.Extents GeomExtents
        {
            set
            {
                AstConnectionZone* ptr = this.m_pNative;
                if (ptr != null)
                {
                    // value is dereferenced without a null check whenever this zone has a native
                    // object.
                    ModuleFunctions.SetGeomExtents(ptr, (AstGeomExtents*)value.Native);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe ZoneId Key
        {
            get
            {
                // Unknown (-1) is returned when no native object exists; otherwise the native key
                // is converted by number, so 0 to 3 map to Start, End, Line and Polyline.
                var result = ZoneId.Unknown;
                AstConnectionZone* ptr = m_pNative;
                if (ptr != null)
                {
                    result = (ZoneId)ModuleFunctions.GetZoneKey(ptr);
                }
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                AstConnectionZone* ptr = this.m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetZoneKey(ptr, (AstConnectionZone.eZoneId)value);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe double Limits
        {
            get
            {
                // 0.0 is returned when no native object exists.
                double result = 0.0;
                AstConnectionZone* ptr = this.m_pNative;
                if (ptr != null)
                {
                    result = ModuleFunctions.GetLimits(ptr);
                }
                GC.KeepAlive(this);
                
                return result;
            }
            set
            {
                AstConnectionZone* ptr = this.m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetLimits(ptr, value);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe int ObjectContainsUserChanges
        {
            get
            {
                // Exposed as an int rather than a bool; 0 is returned without a native object.
                var result = 0;
                AstConnectionZone* ptr = m_pNative;
                if (ptr != null)
                {
                    result = ModuleFunctions.GetObjectContainsUserChanges(ptr);
                }
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                AstConnectionZone* ptr = this.m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetObjectContainsUserChanges(ptr, value);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe AstConnectionZone* Native
        {
            get
            {
                return m_pNative;
            }
            set
            {
                ModuleFunctions.SetZoneNative(m_pNative, value);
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

        /// <summary>
        /// Numbering matches ZoneResult.eZoneId member for member, so the two can be cast to each
        /// other.
        /// </summary>
        public enum ZoneId
        {
            Unknown = -1,

            Start = 0x00000000,

            End = 0x00000001,

            Line = 0x00000002,

            Polyline = 0x00000003,
        }
    }
}

#pragma warning restore 1591
