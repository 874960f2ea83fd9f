using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The bars of a bar set, one curve list per existing bar position, in world coordinates:
    /// schematic without hooks and bend radii, realistic with them.
    /// </summary>
    internal static class RebarIronSetExtensions
    {
        internal static List<List<ItGeCurve3d>> getIronSets(this Rebar rebar, RebarMode mode)
        {
            var realistic = mode == RebarMode.Realistic;
            var result = new List<List<ItGeCurve3d>>();
            for (var i = 0; i < rebar.NumberOfBarPositions; ++i)
            {
                if (!rebar.DoesBarExistAtPosition(i))
                {
                    continue;
                }
                // Placed at its position as 036 places each bar (the host gives a shape-driven set's centerline at its first bar).
                var curves = rebar.GetWCSCurves(false, !realistic, !realistic, MultiplanarOption.IncludeAllMultiplanarCurves, i);
                result.Add(curves.Select(c => c.ConvertToPrecastCurve()).Where(c => c != null).ToList());
            }
            return result;
        }

        internal static List<List<ItGeCurve3d>> getIronSets(this RebarInSystem rebar, RebarMode mode)
        {
            var realistic = mode == RebarMode.Realistic;
            var result = new List<List<ItGeCurve3d>>();
            var curves = rebar.GetCenterlineCurves(false, !realistic, !realistic);
            for (var i = 0; i < rebar.NumberOfBarPositions; ++i)
            {
                if (!rebar.DoesBarExistAtPosition(i))
                {
                    continue;
                }
                var transform = rebar.GetBarPositionTransform(i);
                result.Add(curves.Select(c => c.CreateTransformed(transform).ConvertToPrecastCurve()).Where(c => c != null).ToList());
            }
            return result;
        }
    }
}
