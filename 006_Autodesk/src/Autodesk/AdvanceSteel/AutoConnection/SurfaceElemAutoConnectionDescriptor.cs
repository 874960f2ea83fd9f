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
                AstConnGeomDesc* ptr_01 = ptr_00;
                AstConnectionZone* ptr_02 = bodyZone.Native;
                ModuleFunctions.SetBodyZone((AstSurfaceElemConnGeomDesc*)ptr_01, (AstConnectionZoneVolume*)ptr_02);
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
                AstConnGeomDesc* ptr_01 = ptr_00;
                AstGeomPolyline3d* ptr_02 = (AstGeomPolyline3d*)value.Native;
                ModuleFunctions.SetPolyline((AstSurfaceElemConnGeomDesc*)ptr_01, ptr_02);
            }
            GC.KeepAlive(this);
        }
    }
}
