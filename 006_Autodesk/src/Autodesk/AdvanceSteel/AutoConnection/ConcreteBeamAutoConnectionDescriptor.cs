/*
 * Concrete beam descriptor that forwards a body zone volume and a line segment to native code
 * through the base pointer, cast to concrete-beam or linear-element layouts.
 */
using System;

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public class ConcreteBeamAutoConnectionDescriptor : AutoConnectionDescriptor
    {
        public unsafe void SetBodyZone(ConnectionZoneVolume bodyZone)
        {
            AstConnGeomDesc* ptr = this.m_pNative;
            // Skipped without error when either the native object or bodyZone is null.
            if (ptr != null && bodyZone != null)
            {
                ModuleFunctions.SetBodyZone((AstConcreteBeamConnGeomDesc*)ptr, (AstConnectionZoneVolume*)bodyZone.Native);
            }
            GC.KeepAlive(this);
        }

        public unsafe void SetLine(Autodesk.AdvanceSteel.Geometry.LineSeg3d value)
        {
            AstConnGeomDesc* ptr = this.m_pNative;
            if (ptr != null && (object)value != null)
            {
                ModuleFunctions.SetLine((AstLinearElemConnGeomDesc*)ptr, (AstGeomLineSeg3d*)value.Native);
            }
            GC.KeepAlive(this);
        }
    }
}
