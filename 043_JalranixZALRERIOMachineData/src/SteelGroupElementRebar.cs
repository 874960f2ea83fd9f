using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Element = Autodesk.Revit.DB.Element;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// A single rebar (set) placed in the palette.
    /// </summary>
    public class SteelGroupElementRebar : SteelGroupElementRebarBase
    {
        /// <summary>
        /// Shared with clones: DeepClone copies this reference rather than the wrapper.
        /// </summary>
        public RevitElement<Rebar> Rebar { get; protected set; }

        /// <summary>
        /// Null while Rebar is unset, so RebarElementId is null too.
        /// </summary>
        protected override RevitElement<Element> RebarElement => Rebar?.To<Element>();

        /// <summary>Set when a bar position gave no curves.</summary>
        public bool IronSetsSchematicAreInvalid { get; private set; }

        /// <summary>
        /// Only for DeepClone; the fields are filled by copying, so the iron setters never
        /// transform anything here.
        /// </summary>
        private SteelGroupElementRebar()
        {
        }

        public SteelGroupElementRebar(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette)
        {
        }

        internal static SteelGroupElementRebar GetInstance(RevitElement<Rebar> rebar, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
        {
            // Null input, an invalid rebar or a rebar without a hosting part gives null rather
            // than a partly filled instance.
            if (rebar == null || camGeomData == null || matWcsToPalette == null || rebar.IsInvalid())
            {
                return null;
            }

            var it = new SteelGroupElementRebar(camGeomData, matWcsToPalette);
            it.Rebar = rebar;
            it.Host = rebar.Element.getHostingPart();
            if (it.Host == null)
            {
                return null;
            }
            it.RebarBarType = rebar.Document.GetElement(rebar.Element.GetTypeId()) as RebarBarType;
            it.Data = rebar.load<ItReinforcement>() ?? GetEmptyData(it);
            // The setter moves these world-coordinate curves into palette coordinates in place, so
            // the base constructor must have set MatWcsToPalette before this point.
            it.IronSetsSchematic = rebar.Element.getIronSets(RebarMode.Schematic);
            it.IronSetsRealistic = rebar.Element.getIronSets(RebarMode.Realistic);
            // True when any bar position yields an empty curve list; an empty list of sets gives
            // false.
            it.IronSetsSchematicAreInvalid = it.IronSetsSchematic.any(set => set.none());
            return it;
        }

        public override SteelGroupElement DeepClone()
        {
            var clone = new SteelGroupElementRebar();
            // The iron lists are passed over as the same instances, not copied.
            DeepCloneRebarBase(clone);
            clone.Rebar = Rebar;
            clone.IronSetsSchematicAreInvalid = IronSetsSchematicAreInvalid;
            return clone;
        }

        protected override ItGeVector3d GetRebarElementNormal()
        {
            // The normal comes in world coordinates and is moved into palette coordinates in
            // place.
            var normal = Rebar.Element.GetNormal();
            normal.transformBy(MatWcsToPalette);
            return normal;
        }

        protected override void SetReinforcementTypeForFloor(int layerIndexInZDir)
        {
            // Floors and walls alike get the layer type from the bar height within the host.
            SetReinforcementTypeFromZ();
        }

        protected override void SetReinforcementTypeForWall(int layerIndexInZDir)
        {
            SetReinforcementTypeFromZ();
        }

        internal override void GetSpacingAndCountForUnitechnik(short angle, out int ironCount, out double ironSpacing)
        {
            // The count is the rebar's Quantity; spacing stays 0 unless two existing bar positions
            // are found.
            ironCount = Rebar.Element.Quantity;
            ironSpacing = 0;
            // Positions where no bar exists are skipped; only the first two existing ones are
            // needed to measure spacing.
            var positions = Enumerable.Range(0, Rebar.Element.NumberOfBarPositions).Where(Rebar.Element.DoesBarExistAtPosition).Take(2).ToList();
            if (positions.Count == 2)
            {
                ironSpacing = GetActualSpacingForUnitechnik(Rebar.Element.GetBarPositionTransform(positions[0]), Rebar.Element.GetBarPositionTransform(positions[1]), angle);
            }
        }

        internal override void WriteToUnitechnik(ICollection<ExportReinfData>? exportedElements)
        {
            // With null, the records go to a local list that the caller never sees.
            exportedElements ??= new List<ExportReinfData>();
            // Without schematic sets nothing is written and the rebar is recorded as a failure.
            if (IronSetsSchematic.none())
            {
                exportedElements.Add(new ExportReinfData { Id = Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsFailure });
                return;
            }

            // One record with count and spacing only when the bars run along X or Y, all sets have
            // the same shape and the bars are not spread along Z. Otherwise each set becomes its
            // own record with count 1.
            if (IsMainAxis() && HasEqualIrons(IronSetsSchematic) && !HasZDistribution())
            {
                UnitechnikAddStraightBars(IronSetsSchematic, RebarElementId);
            }
            else
            {
                foreach (var set in IronSetsSchematic)
                {
                    UnitechnikAddStraightBars(new List<List<ItGeCurve3d>> { set }, RebarElementId);
                }
            }
            exportedElements.Add(new ExportReinfData { Id = Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsRodstock });
        }

        public override double GetSteelVolumeInPart(RevitElement<Part> part, ItSolid partSolid)
        {
            // NaN marks missing input. The whole rebar volume counts for the host part and 0 for
            // every other part.
            if (part == null || partSolid == null) return double.NaN;
            return part.Id == Host?.Id ? Rebar.Element.Volume : 0;
        }

        public override void GroupElements(List<SteelGroupElement> steelGroupElements)
        {
            SetGroup();
        }

        /// <summary>The bar set as a mounting part: its schematic outline seen from above.</summary>
        internal MountingPartData AsMountingPartData()
        {
            // The points are endpoints of both schematic and realistic curves in palette
            // coordinates. Without any points no mounting part is made.
            var points = GetPoints(false).ToList();
            if (points.none())
            {
                return null;
            }

            var minX = points.Min(p => p.x);
            var minY = points.Min(p => p.y);
            var maxX = points.Max(p => p.x);
            var maxY = points.Max(p => p.y);
            var minZ = points.Min(p => p.z);
            var maxZ = points.Max(p => p.z);
            // The contour is the XY bounding rectangle at the lowest Z. For example, x from 0 to 2
            // and y from 0 to 3 give Area 6 and installation point (0, 0).
            return new MountingPartData
            {
                Type = MountingPartData.Types.MountingPart,
                XData = Data,
                Name = RebarBarType?.Name ?? Rebar.Element.Name,
                ElementId = Rebar.Id,
                UniqueId = Rebar.UniqueId,
                Contour = new List<ItGePoint3d>
                {
                    new ItGePoint3d(minX, minY, minZ),
                    new ItGePoint3d(maxX, minY, minZ),
                    new ItGePoint3d(maxX, maxY, minZ),
                    new ItGePoint3d(minX, maxY, minZ),
                },
                Height = maxZ - minZ,
                Area = (maxX - minX) * (maxY - minY),
                InstallationPoint = new ItGePoint2d(minX, minY),
            };
        }

        /// <summary>True when the bars are spread along the palette's Z axis.</summary>
        internal bool HasZDistribution()
        {
            var normal = GetRebarElementNormal();
            // A normal with a Z part means the set's positions step across palette heights. A null
            // normal counts as flat.
            return normal != null && !ItBaseExtensions.Eq(normal.z, 0.0);
        }

        /// <summary>True when every set has the same curve lengths as the first one.</summary>
        internal static bool HasEqualIrons(List<List<ItGeCurve3d>> ironSets)
        {
            // A null or empty list, or a null first set, gives false.
            var first = ironSets?.FirstOrDefault();
            if (first == null)
            {
                return false;
            }
            var lengths = first.Select(CurveLength).ToList();
            // Counts must match first, so Zip compares every curve pair, each within the Eq
            // tolerance.
            return ironSets.All(set => set.Count == lengths.Count
                                       && set.Select(CurveLength).Zip(lengths, (a, b) => ItBaseExtensions.Eq(a, b)).All(equal => equal));
        }

        /// <summary>True when the first bar's curves do not lie in one plane.</summary>
        internal static bool IsMultiplanar(RevitElement<Rebar> rebar)
        {
            // Bar position 0 is examined. A null rebar or element gives false.
            var curves = rebar?.Element?.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeAllMultiplanarCurves, 0);
            if (curves == null)
            {
                return false;
            }
            var planar = rebar.Element.GetCenterlineCurves(false, true, true, MultiplanarOption.IncludeOnlyPlanarCurves, 0);
            // The all-curves list is longer only when some curves leave the bar's plane.
            return curves.Count != planar.Count;
        }

        /// <summary>True when every set is one straight line lying flat on the palette.</summary>
        internal static bool IsStraightBarsInXYPlane(List<List<ItGeCurve3d>> ironSets)
        {
            // An empty list gives false, so an empty set of bars is never called straight.
            if (ironSets.none())
            {
                return false;
            }
            // Each set must be exactly one line segment with equal end heights; arcs and
            // multi-segment sets fail.
            return ironSets.All(set => set.Count == 1 && set[0] is ItGeLineSeg3d line && ItBaseExtensions.Eq(line.startPoint.z, line.endPoint.z));
        }

        /// <summary>
        /// A free form is a chain of straight segments that lies in one vertical plane.
        /// </summary>
        internal static bool IsValidBendingFormForUnitechnikFreeForm(List<List<ItGeCurve3d>> ironSets)
        {
            var first = ironSets?.FirstOrDefault();
            // Only the first set is checked. It needs at least two segments, all straight.
            if (first == null || first.Count < 2 || !first.All(curve => curve is ItGeLineSeg3d))
            {
                return false;
            }
            // The angle is discarded; the normal is horizontal and perpendicular to the first
            // segment.
            GetUnitechnikAngleOfFreeForm(first[0], out ItGeVector3d normal);
            var origin = ((ItGeLineSeg3d)first[0]).startPoint;
            // Only X and Y are tested, so every end point must lie in the vertical plane through
            // the first start point, at any height.
            return first.Cast<ItGeLineSeg3d>().All(line =>
                ItBaseExtensions.Eq((line.endPoint.x - origin.x) * normal.x + (line.endPoint.y - origin.y) * normal.y, 0.0));
        }

        internal ItUniWrapperImpl.RodstockData GetRodStockDataFreeForm(List<ItGeCurve3d> freeForm, short angle, ItGePoint3d startPoint, double distance, int count)
        {
            // The record is built from the first segment; its length is then replaced by the
            // summed length of all segments.
            var data = GetRodstockData(freeForm.First(), angle, startPoint, distance, count);
            data.length = CamDataBase.convertToMM(freeForm.Sum(CurveLength));
            return data;
        }

        /// <summary>
        /// The segments of a free form in its vertical plane: each length (mm) with the turn to
        /// the next segment in degrees (0 for the last).
        /// </summary>
        internal List<ItUniWrapperImpl.FreeFormSegment> GetFreeFormSegments(List<ItGeCurve3d> freeForm, ItGeVector3d perpendicularSlabPlane)
        {
            // Curves that are not line segments are dropped, and they do not take part in the
            // turns either.
            var lines = freeForm.OfType<ItGeLineSeg3d>().ToList();
            var result = new List<ItUniWrapperImpl.FreeFormSegment>();
            for (var i = 0; i < lines.Count; ++i)
            {
                short turn = 0;
                if (i + 1 < lines.Count)
                {
                    var a = SegmentAngle(lines[i], perpendicularSlabPlane);
                    var b = SegmentAngle(lines[i + 1], perpendicularSlabPlane);
                    // Each segment angle lies in -π..π, so the rounded difference lies within
                    // ±360. Adding 540 keeps the modulo operand positive, and the result wraps to
                    // -180..179. For example, 170° to -170° gives -340, which wraps to 20.
                    var delta = (int)Math.Round((b - a) * 180 / Math.PI);
                    turn = (short)(((delta + 540) % 360) - 180);
                }
                result.Add(new ItUniWrapperImpl.FreeFormSegment { length = CamDataBase.convertToMM(lines[i].length()), angle = turn });
            }
            return result;
        }

        private static double SegmentAngle(ItGeLineSeg3d line, ItGeVector3d normal)
        {
            var dx = line.endPoint.x - line.startPoint.x;
            var dy = line.endPoint.y - line.startPoint.y;
            // This is the horizontal run measured perpendicular to the normal within the XY plane.
            // Atan2 of the rise over it gives the segment's slope in that vertical plane.
            var along = -dx * normal.y + dy * normal.x;
            return Math.Atan2(line.endPoint.z - line.startPoint.z, along);
        }
    }
}
