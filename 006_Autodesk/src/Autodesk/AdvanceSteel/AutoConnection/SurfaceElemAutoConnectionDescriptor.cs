using System;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public class SurfaceElemAutoConnectionDescriptor : AutoConnectionDescriptor
    {
        /// <summary>
        /// The zone pointer is reinterpreted as a volume; the descriptor must be a surface element.
        /// </summary>
        public unsafe void SetBodyZone(ConnectionZoneVolume bodyZone)
        {
            AstConnGeomDesc* ptr_00 = this.m_pNative;
            if (ptr_00 != null && bodyZone != null)
            {
                ModuleFunctions.SetBodyZone((AstSurfaceElemConnGeomDesc*)ptr_00, (AstConnectionZoneVolume*)bodyZone.Native);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Does nothing when value is null; the cast assumes a surface-element descriptor.
        /// </summary>
        public unsafe void SetPolyline(Polyline3d value)
        {
            AstConnGeomDesc* ptr_00 = this.m_pNative;
            if (ptr_00 != null && (object)value != null) 
            {
                ModuleFunctions.SetPolyline((AstSurfaceElemConnGeomDesc*)ptr_00, (AstGeomPolyline3d*)value.Native);
            }
            GC.KeepAlive(this);
        }
    }
}
