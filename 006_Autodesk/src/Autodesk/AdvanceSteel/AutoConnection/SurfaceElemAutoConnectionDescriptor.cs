/*
 * Surface element descriptor that passes a body zone volume and a 3D polyline to native code, with
 * the base pointer cast to the surface-element layout for both.
 */
using System;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public class SurfaceElemAutoConnectionDescriptor : AutoConnectionDescriptor
    {
        public unsafe void SetBodyZone(ConnectionZoneVolume bodyZone)
        {
            AstConnGeomDesc* ptr = this.m_pNative;
            if (ptr != null && bodyZone != null)
            {
                ModuleFunctions.SetBodyZone((AstSurfaceElemConnGeomDesc*)ptr, (AstConnectionZoneVolume*)bodyZone.Native);
            }
            GC.KeepAlive(this);
        }

        public unsafe void SetPolyline(Polyline3d value)
        {
            AstConnGeomDesc* ptr = this.m_pNative;
            // A null polyline or a missing native object turns the call into a no-op; the object
            // cast forces a reference check.
            if (ptr != null && (object)value != null) 
            {
                ModuleFunctions.SetPolyline((AstSurfaceElemConnGeomDesc*)ptr, (AstGeomPolyline3d*)value.Native);
            }
            GC.KeepAlive(this);
        }
    }
}
