/*
 * Beam-specific descriptor that reinterprets the base m_pNative as linear-element or beam
 * descriptor layouts and forwards geometry and settings to native code, skipping each call when
 * the pointer is null.
 */
using System;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public partial class BeamAutoConnectionDescriptor : AutoConnectionDescriptor
    {
        public unsafe void SetLine(LineSeg3d value)
        {
            AstConnGeomDesc* ptr = this.m_pNative;
            // Casting to object forces a reference comparison that bypasses any == overload on
            // LineSeg3d; a null line or a missing native object makes the call a no-op.
            if (ptr != null && (object)value != null)
            {
                // The same native pointer is passed as an AstLinearElemConnGeomDesc here and as an
                // AstBeamConnGeomDesc in the properties below.
                ModuleFunctions.SetLine((AstLinearElemConnGeomDesc*)ptr, (AstGeomLineSeg3d*)value.Native);
            }
            GC.KeepAlive(this);
        }

        public unsafe ProfileDSTVValues.eDSTVType DSTVType
        {
            get
            {
                // Starts at -1, so a descriptor without a native object returns -1 cast to
                // eDSTVType, whether or not that enum names the value.
                int result = -1;
                AstConnGeomDesc* ptr = this.m_pNative;
                if (ptr != null)
                {
                    result = (int)ModuleFunctions.GetDSTVType((AstBeamConnGeomDesc*)ptr);
                }
                GC.KeepAlive(this);
                return (ProfileDSTVValues.eDSTVType)result;
            }
            set
            {
                AstConnGeomDesc* ptr = this.m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetDSTVType((AstBeamConnGeomDesc*)ptr, value);
                }
                GC.KeepAlive(this);
            }
        }

        public unsafe double AngleForWebTest
        {
            get
            {
                // 0.0 is returned when there is no native object.
                var result = 0.0;
                AstConnGeomDesc* ptr = this.m_pNative;
                if (ptr != null)
                {
                    result = ModuleFunctions.GetAngleForWebTest((AstBeamConnGeomDesc*)ptr);
                }
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                AstConnGeomDesc* ptr = this.m_pNative;
                if (ptr != null)
                {
                    ModuleFunctions.SetAngleForWebTest((AstBeamConnGeomDesc*)ptr, value);
                }
                GC.KeepAlive(this);
            }
        }
    }
}
