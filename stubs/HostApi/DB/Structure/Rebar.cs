// Stand-in for the host API's reinforcement elements (Autodesk.Revit.DB.Structure): rebar (from
// curves, from a shape, free form) with its layout, bar positions and constraints, its bar types,
// shapes, cover types and terminations; area reinforcement with its bars in system; fabric sheets
// (standard and custom wire patterns), their types and wire types, and fabric areas tiled with
// sheets; path reinforcement and rebar host data. Bars and wires are real lines in the model (a bar
// set's geometry is its bars' centerlines, at fine detail their solids); each bar, area and sheet
// has its partition parameter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Imitates the host's reinforcement classes over an in-memory document. The create methods for
    /// bars, areas and sheets check that the document can be modified and that the host can hold
    /// rebar, then build the element, give it a partition parameter and add it to the document. A
    /// shape-driven rebar set keeps one centerline and moves it along its normal to each bar
    /// position, while a free-form set keeps its own centerline for each bar; the set's geometry,
    /// box and volume only count the positions where a bar exists. Area reinforcement keeps its
    /// layer settings as parameters and rebuilds one bar-in-system set for each active layer when a
    /// REBAR_SYSTEM_ parameter is set. Fabric sheets take their wires from the sheet type, in the
    /// type's own coordinates, and move them by the sheet's placement.
    /// </summary>
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
    public enum RebarStyle { Standard, StirrupTie }
    public enum RebarLayoutRule { Single, FixedNumber, MaximumSpacing, NumberWithSpacing, MinimumClearSpacing }
    public enum MultiplanarOption { IncludeOnlyPlanarCurves, IncludeAllMultiplanarCurves }
    public enum WireDistributionDirection { Major, Minor }
    public enum FabricLocation { TopOrExterior, BottomOrInterior }
    public enum BentFabricBendDirection { Major, Minor }
    public enum RebarTerminationOrientation { Left, Right }
    public enum RebarHandleType { RebarPlane, StartOfBar, EndOfBar, Edge, OutOfPlaneExtent, Solver }
    public enum RebarFreeFormValidationResult { Success, CurvesNotInsideHost, CurveAtBarEndsNotStraight, BarsTooClose, Failed }

    internal static class RebarChecks
    {
        internal static void Host(Document document, Element host)
        {
            document.CheckModifiable();
            if (host == null || !(host is Part || host is HostObject || host is FamilyInstance))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element cannot host rebar.", "host");
        }

        internal static double Length(IEnumerable<Curve> curves) => curves.Sum(c => c.Length);

        /// <summary>
        /// The bars' geometry as the host gives it for the options: at fine detail (the options' or
        /// their view's) a solid a bar, its round section (a 16-gon here, as the stand-in's solids
        /// are polyhedra) swept along its centerline; else the bars' centerlines. Null without bars.
        /// </summary>
        internal static GeometryElement Bars(Options options, IEnumerable<IList<Curve>> bars, double diameter)
        {
            List<IList<Curve>> all = bars.Where(b => b.Count > 0).ToList();
            if (all.Count == 0) return null;
            if ((options.View?.DetailLevel ?? options.DetailLevel) != ViewDetailLevel.Fine)
                return new GeometryElement(all.SelectMany(b => b));
            return new GeometryElement(all.Select(b => Swept(b, diameter / 2)));
        }

        /// <summary>The section swept along the centerline (arcs by their tessellation): a ring of the section at each point, in the plane halving the bend there; capped at the ends.</summary>
        private static Solid Swept(IList<Curve> centerline, double radius)
        {
            List<XYZ> path = centerline.SelectMany((c, i) => c.Tessellate().Skip(i == 0 ? 0 : 1)).ToList();
            XYZ d = (path[1] - path[0]).Normalize();
            XYZ u = d.CrossProduct(Math.Abs(d.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).Normalize(), v = d.CrossProduct(u);
            List<XYZ> ring = Enumerable.Range(0, 16).Select(k => path[0] + (u * Math.Cos(k * Math.PI / 8) + v * Math.Sin(k * Math.PI / 8)) * radius).ToList();
            var faces = new List<List<List<XYZ>>> { new List<List<XYZ>> { Enumerable.Reverse(ring).ToList() } };
            for (int i = 1; i < path.Count; i++)
            {
                d = (path[i] - path[i - 1]).Normalize();
                XYZ mitre = i + 1 < path.Count ? (d + (path[i + 1] - path[i]).Normalize()).Normalize() : d;
                List<XYZ> next = ring.Select(p => p + d * ((path[i] - p).DotProduct(mitre) / d.DotProduct(mitre))).ToList();
                for (int k = 0; k < 16; k++)
                    faces.Add(new List<List<XYZ>> { new List<XYZ> { ring[k], ring[(k + 1) % 16], next[(k + 1) % 16], next[k] } });
                ring = next;
            }
            faces.Add(new List<List<XYZ>> { ring });
            return new Solid(faces);
        }

        /// <summary>A reinforcement element as it is added: with its partition (a text the user or the add-in sets).</summary>
        internal static T Partitioned<T>(T element) where T : Element
        {
            element.AddParameter(BuiltInParameter.NUMBER_PARTITION_PARAM.ToString(), StorageType.String);
            return element;
        }
    }

    public class RebarBarType : ElementType
    {
        public double BarModelDiameter { get; set; }
        public double BarNominalDiameter { get; set; }
        public double StandardBendDiameter { get; set; }
        public double StandardHookBendDiameter { get; set; }
        public double StirrupTieBendDiameter { get; set; }

        public static RebarBarType Create(Document document)
        {
            document.CheckModifiable();
            int n = document.Elements.OfType<RebarBarType>().Count() + 1;
            return document.AddElement(new RebarBarType { Name = "Rebar Bar " + n, BarModelDiameter = 0.0328, BarNominalDiameter = 0.0328, Category = document.GetCategory(BuiltInCategory.OST_Rebar) });
        }

        public static ElementId CreateDefaultRebarBarType(Document document) => Create(document).Id;

        public void SetBarTypeDiameters(BarTypeDiameterOptions options)
        {
            if (options.BarModelDiameter <= 0 || options.BarNominalDiameter <= 0)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The diameters must be positive.", nameof(options));
            BarModelDiameter = options.BarModelDiameter; BarNominalDiameter = options.BarNominalDiameter;
            StandardBendDiameter = options.StandardBendDiameter; StandardHookBendDiameter = options.StandardHookBendDiameter; StirrupTieBendDiameter = options.StirrupTieBendDiameter;
            Document?.NoteModified(Id);
        }
    }

    public class BarTypeDiameterOptions
    {
        public BarTypeDiameterOptions() { }
        public BarTypeDiameterOptions(double barModelDiameter, double barNominalDiameter) { BarModelDiameter = barModelDiameter; BarNominalDiameter = barNominalDiameter; }
        public double BarModelDiameter { get; set; }
        public double BarNominalDiameter { get; set; }
        public double StandardBendDiameter { get; set; }
        public double StandardHookBendDiameter { get; set; }
        public double StirrupTieBendDiameter { get; set; }
    }

    public class RebarShape : ElementType
    {
        public RebarStyle RebarStyle { get; internal set; } = RebarStyle.Standard;
        /// <summary>The shape's bar in its own coordinates (x along the bar); a straight bar of one foot unless the model gives one.</summary>
        internal List<Curve> Curves { get; set; } = new List<Curve> { Line.CreateBound(XYZ.Zero, XYZ.BasisX) };
    }

    public class RebarCoverType : ElementType
    {
        public double CoverDistance { get; set; }
    }

    public class BarTerminationsData
    {
        public BarTerminationsData(Document document) { Document = document; }
        internal Document Document { get; }
        public RebarTerminationOrientation TerminationOrientationAtStart { get; set; } = RebarTerminationOrientation.Left;
        public RebarTerminationOrientation TerminationOrientationAtEnd { get; set; } = RebarTerminationOrientation.Left;
    }

    public class RebarFreeFormCreationResult
    {
        internal RebarFreeFormCreationResult(Rebar rebar, RebarFreeFormValidationResult error) { Rebar = rebar; Error = error; }
        public Rebar Rebar { get; }
        public RebarFreeFormValidationResult Error { get; }
    }

    public partial class Rebar : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        internal ElementId RebarShapeId { get; set; } = ElementId.InvalidElementId;
        public int NumberOfBarPositions { get; internal set; } = 1;
        public int Quantity => Enumerable.Range(0, NumberOfBarPositions).Count(DoesBarExistAtPosition);
        public RebarLayoutRule LayoutRule { get; internal set; } = RebarLayoutRule.Single;
        /// <summary>The centerline of the first bar (set by the model or by code).</summary>
        internal List<Curve> CenterlineCurves { get; set; } = new List<Curve>();
        /// <summary>The normal of the bar plane: the bars of a set are spread along it.</summary>
        internal XYZ Normal { get; set; } = XYZ.BasisZ;
        internal double ArrayLength { get; set; }
        internal bool BarsOnNormalSide { get; set; } = true;
        internal bool IncludeFirstBar { get; set; } = true;
        internal bool IncludeLastBar { get; set; } = true;
        internal bool FreeForm { get; set; }
        internal readonly HashSet<ElementId> UnobscuredViews = new HashSet<ElementId>();

        /// <summary>Each bar's own centerline in a free-form set (its bars are not copies of one).</summary>
        internal List<List<Curve>> FreeFormBars { get; set; }

        /// <summary>The centerline of the bar at the position as the host gives it: a shape-driven set's is its first bar's (GetBarPositionTransform places the others), a free-form set's is that bar's own.</summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, MultiplanarOption multiplanarOption, int barPositionIndex)
        {
            // This stub ignores adjustForSelfIntersection, suppressHooks, suppressBendRadius and
            // multiplanarOption and always returns the stored curves. Revit applies them; for
            // example, suppressHooks leaves out the hook segments.
            if (barPositionIndex < 0 || barPositionIndex >= NumberOfBarPositions)
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(barPositionIndex));
            return (FreeForm && FreeFormBars != null ? FreeFormBars[barPositionIndex] : CenterlineCurves).ToList();
        }

        /// <summary>The centerline where the bar at the position lies: moved to its position, then by its own move (the stand-in moves no single bar).</summary>
        public IList<Curve> GetTransformedCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, MultiplanarOption multiplanarOption, int barPositionIndex)
        {
            Transform t = GetMovedBarTransform(barPositionIndex) * GetBarPositionTransform(barPositionIndex);
            return GetCenterlineCurves(adjustForSelfIntersection, suppressHooks, suppressBendRadius, multiplanarOption, barPositionIndex).Select(c => c.CreateTransformed(t)).ToList();
        }

        public ElementId GetHostId() => HostId;
        public ElementId GetShapeId() => RebarShapeId;
        /// <summary>
        /// This stub always returns the invalid id, so no bar end reports a hook. Revit returns the
        /// hook type at that end when the bar has one.
        /// </summary>
        public ElementId GetHookTypeId(int end) => ElementId.InvalidElementId;
        /// <summary>
        /// This stub always returns the invalid id, so no bar end reports a coupler. Revit returns
        /// the coupler at that end when there is one.
        /// </summary>
        public ElementId GetCouplerId(int end) => ElementId.InvalidElementId;
        public bool IsRebarFreeForm() => FreeForm;
        public bool IsRebarShapeDriven() => !FreeForm;
        public RebarShapeDrivenAccessor GetShapeDrivenAccessor()
        {
            if (FreeForm)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The rebar is not shape driven.");
            return new RebarShapeDrivenAccessor(this);
        }

        public bool DoesBarExistAtPosition(int barPosition) =>
            barPosition >= 0 && barPosition < NumberOfBarPositions && (barPosition != 0 || IncludeFirstBar) && (barPosition != NumberOfBarPositions - 1 || IncludeLastBar || NumberOfBarPositions == 1);

        /// <summary>The bars are spread evenly over the array length along the normal (against it when not on the normal side).</summary>
        public Transform GetBarPositionTransform(int barPositionIndex)
        {
            if (barPositionIndex < 0 || barPositionIndex >= NumberOfBarPositions)
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(barPositionIndex));
            double step = NumberOfBarPositions > 1 ? ArrayLength / (NumberOfBarPositions - 1) : 0;
            return Transform.CreateTranslation(Normal.Normalize().Multiply((BarsOnNormalSide ? 1 : -1) * step * barPositionIndex));
        }

        public Transform GetMovedBarTransform(int barPositionIndex) => Transform.Identity;

        internal override GeometryElement Geometry(Options options) =>
            RebarChecks.Bars(options, Enumerable.Range(0, NumberOfBarPositions).Where(DoesBarExistAtPosition).Select(i => GetTransformedCenterlineCurves(false, false, false, MultiplanarOption.IncludeAllMultiplanarCurves, i)),
                (Document?.GetElement(TypeId) as RebarBarType)?.BarModelDiameter ?? 0);

        /// <summary>The box of the bars (their centerlines at every bar position, widened by the bar radius); null without curves.</summary>
        internal BoundingBoxXYZ GetBarsBox()
        {
            List<XYZ> points = Enumerable.Range(0, NumberOfBarPositions).Where(DoesBarExistAtPosition)
                .SelectMany(i => GetTransformedCenterlineCurves(false, false, false, MultiplanarOption.IncludeAllMultiplanarCurves, i)).SelectMany(c => c.Tessellate()).ToList();
            if (points.Count == 0) return null;
            double r = ((Document?.GetElement(TypeId) as RebarBarType)?.BarModelDiameter ?? 0) / 2;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X) - r, points.Min(p => p.Y) - r, points.Min(p => p.Z) - r),
                Max = new XYZ(points.Max(p => p.X) + r, points.Max(p => p.Y) + r, points.Max(p => p.Z) + r)
            };
        }

        public double Volume
        {
            get
            {
                double d = (Document?.GetElement(TypeId) as RebarBarType)?.BarModelDiameter ?? 0;
                return Math.PI * d * d / 4 * Enumerable.Range(0, NumberOfBarPositions).Where(DoesBarExistAtPosition)
                    .Sum(i => RebarChecks.Length(GetCenterlineCurves(false, false, false, MultiplanarOption.IncludeAllMultiplanarCurves, i)));
            }
        }

        public void SetUnobscuredInView(View view, bool unobscured)
        {
            if (unobscured) UnobscuredViews.Add(view.Id); else UnobscuredViews.Remove(view.Id);
        }

        public RebarConstraintsManager GetRebarConstraintsManager() => new RebarConstraintsManager(this);

        private static Rebar Add(Document document, RebarBarType barType, Element host, XYZ normal, IList<Curve> curves, ElementId shapeId, bool freeForm)
        {
            RebarChecks.Host(document, host);
            if (barType == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("barType");
            if (curves == null || curves.Count == 0)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The bar needs curves.", "curves");
            var rebar = new Rebar { TypeId = barType.Id, HostId = host.Id, Normal = normal, CenterlineCurves = curves.ToList(), RebarShapeId = shapeId, FreeForm = freeForm };
            rebar.Category = document.GetCategory(BuiltInCategory.OST_Rebar);
            rebar.Name = barType.Name;
            return document.AddElement(RebarChecks.Partitioned(rebar));
        }

        /// <summary>A bar along connected curves in a plane; the shape is the first one of its style (a new one when there is none and createNewShape).</summary>
        public static Rebar CreateFromCurves(Document document, RebarStyle style, RebarBarType barType, Element host, XYZ norm, IList<Curve> curves, BarTerminationsData terminationsData, bool useExistingShapeIfPossible, bool createNewShape)
        {
            for (int i = 1; i < (curves?.Count ?? 0); i++)
                if (!curves[i - 1].GetEndPoint(1).IsAlmostEqualTo(curves[i].GetEndPoint(0), 1e-6))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The curves are not connected.", nameof(curves));
            // This stub takes the first shape of the requested style, whatever its curves, and
            // never reads terminationsData. Revit searches for a shape whose geometry matches the
            // given curves.
            RebarShape shape = document.Elements.OfType<RebarShape>().FirstOrDefault(s => s.RebarStyle == style && useExistingShapeIfPossible);
            if (shape == null && createNewShape)
            {
                RebarChecks.Host(document, host);
                shape = document.AddElement(new RebarShape { RebarStyle = style, Name = "Shape " + (document.Elements.OfType<RebarShape>().Count() + 1) });
            }
            if (shape == null)
                return null;
            return Add(document, barType, host, norm, curves, shape.Id, false);
        }

        /// <summary>A bar of the shape placed at origin with the shape's x and y along xVec and yVec.</summary>
        public static Rebar CreateFromRebarShape(Document document, RebarShape rebarShape, RebarBarType barType, Element host, XYZ origin, XYZ xVec, XYZ yVec)
        {
            if (rebarShape == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(rebarShape));
            var place = Transform.Identity;
            place.Origin = origin; place.BasisX = xVec.Normalize(); place.BasisY = yVec.Normalize(); place.BasisZ = place.BasisX.CrossProduct(place.BasisY);
            return Add(document, barType, host, place.BasisZ, rebarShape.Curves.Select(c => c.CreateTransformed(place)).ToList(), rebarShape.Id, false);
        }

        /// <summary>A free-form bar set: one bar a curve list; fails validation when a bar lies outside the host's box.</summary>
        public static RebarFreeFormCreationResult CreateFreeForm(Document document, RebarBarType barType, Element host, IList<IList<Curve>> curves, RebarStyle style)
        {
            RebarChecks.Host(document, host);
            BoundingBoxXYZ box = host.get_BoundingBox(null);
            bool inside(XYZ p) => box == null || (p.X >= box.Min.X - 1e-6 && p.Y >= box.Min.Y - 1e-6 && p.Z >= box.Min.Z - 1e-6 && p.X <= box.Max.X + 1e-6 && p.Y <= box.Max.Y + 1e-6 && p.Z <= box.Max.Z + 1e-6);
            if (curves == null || curves.Count == 0 || curves.Any(l => l.Count == 0))
                return new RebarFreeFormCreationResult(null, RebarFreeFormValidationResult.Failed);
            if (curves.SelectMany(l => l).Any(c => !inside(c.GetEndPoint(0)) || !inside(c.GetEndPoint(1))))
                return new RebarFreeFormCreationResult(null, RebarFreeFormValidationResult.CurvesNotInsideHost);
            Rebar rebar = Add(document, barType, host, XYZ.BasisZ, curves[0], ElementId.InvalidElementId, true);
            rebar.NumberOfBarPositions = curves.Count;
            rebar.FreeFormBars = curves.Select(l => l.ToList()).ToList();
            return new RebarFreeFormCreationResult(rebar, RebarFreeFormValidationResult.Success);
        }
    }

    public class RebarHookType : ElementType { }

    public class RebarShapeDrivenAccessor
    {
        private readonly Rebar m_rebar;
        internal RebarShapeDrivenAccessor(Rebar rebar) { m_rebar = rebar; }

        public XYZ Normal => m_rebar.Normal;
        public Transform GetBarPositionTransform(int barPositionIndex) => m_rebar.GetBarPositionTransform(barPositionIndex);

        /// <summary>The line the bars are spread along: from the first bar's start along the normal over the array length.</summary>
        public Line GetDistributionPath()
        {
            XYZ start = m_rebar.CenterlineCurves.First().GetEndPoint(0);
            double length = Math.Max(m_rebar.ArrayLength, 0.01);
            return Line.CreateBound(start, start + m_rebar.Normal.Normalize() * ((m_rebar.BarsOnNormalSide ? 1 : -1) * length));
        }

        public void SetLayoutAsSingle()
        {
            m_rebar.Document.CheckModifiable();
            m_rebar.LayoutRule = RebarLayoutRule.Single; m_rebar.NumberOfBarPositions = 1; m_rebar.ArrayLength = 0;
            m_rebar.Document.NoteModified(m_rebar.Id);
        }

        public void SetLayoutAsFixedNumber(int numberOfBarPositions, double arrayLength, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar)
        {
            m_rebar.Document.CheckModifiable();
            if (numberOfBarPositions < 1 || arrayLength < 0)
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(numberOfBarPositions));
            m_rebar.LayoutRule = RebarLayoutRule.FixedNumber; m_rebar.NumberOfBarPositions = numberOfBarPositions; m_rebar.ArrayLength = arrayLength;
            m_rebar.BarsOnNormalSide = barsOnNormalSide; m_rebar.IncludeFirstBar = includeFirstBar; m_rebar.IncludeLastBar = includeLastBar;
            m_rebar.Document.NoteModified(m_rebar.Id);
        }
    }

    /// <summary>A handle of a bar that can be tied to a host face or another bar: its start, its end, or an edge (a straight segment).</summary>
    public class RebarConstrainedHandle
    {
        internal RebarConstrainedHandle(Rebar rebar, RebarHandleType type, XYZ point) { Rebar = rebar; HandleType = type; Point = point; }
        internal Rebar Rebar { get; }
        internal RebarHandleType HandleType { get; }
        internal XYZ Point { get; }
        public RebarHandleType GetHandleType() => HandleType;
        public bool IsEdgeHandle() => HandleType == RebarHandleType.Edge;
    }

    /// <summary>A handle tied at a distance to a face plane of a target element.</summary>
    public class RebarConstraint
    {
        internal RebarConstraint(RebarConstrainedHandle handle, ElementId target, double distance) { Handle = handle; TargetId = target; Distance = distance; }
        internal RebarConstrainedHandle Handle { get; }
        internal ElementId TargetId { get; }
        internal double Distance { get; }
        /// <summary>
        /// This stub always returns true. Revit returns false for a constraint that is not to the
        /// host's cover, such as one to another bar.
        /// </summary>
        public bool IsToCover() => true;
        public double GetDistanceToTargetCover() => Distance;
    }

    public class RebarConstraintsManager
    {
        private readonly Rebar m_rebar;
        internal RebarConstraintsManager(Rebar rebar) { m_rebar = rebar; }
        internal readonly List<RebarConstraint> Preferred = new List<RebarConstraint>();

        public IList<RebarConstrainedHandle> GetAllHandles()
        {
            List<Curve> curves = m_rebar.CenterlineCurves;
            var handles = new List<RebarConstrainedHandle>();
            if (curves.Count == 0) return handles;
            handles.Add(new RebarConstrainedHandle(m_rebar, RebarHandleType.StartOfBar, curves[0].GetEndPoint(0)));
            handles.AddRange(curves.OfType<Line>().Select(l => new RebarConstrainedHandle(m_rebar, RebarHandleType.Edge, l.Evaluate(0.5, true))));
            handles.Add(new RebarConstrainedHandle(m_rebar, RebarHandleType.EndOfBar, curves[curves.Count - 1].GetEndPoint(1)));
            return handles;
        }

        /// <summary>A constraint to each face plane of the target's solids, at the handle's distance from it.</summary>
        public IList<RebarConstraint> GetConstraintCandidatesForHandle(RebarConstrainedHandle handle, ElementId targetElement)
        {
            var result = new List<RebarConstraint>();
            Element target = m_rebar.Document.GetElement(targetElement);
            if (handle == null || target == null) return result;
            foreach (Solid solid in target.GeometryObjects.OfType<Solid>())
                foreach (PlanarFace face in solid.Faces)
                    result.Add(new RebarConstraint(handle, targetElement, face.FaceNormal.DotProduct(handle.Point - face.Origin)));
            return result;
        }

        public void SetPreferredConstraint(RebarConstraint constraint)
        {
            m_rebar.Document.CheckModifiable();
            Preferred.RemoveAll(c => c.Handle.HandleType == constraint.Handle.HandleType && c.Handle.Point.IsAlmostEqualTo(constraint.Handle.Point));
            Preferred.Add(constraint);
        }
    }

    /// <summary>The reinforcement data of a host: its bars and the elements touching it.</summary>
    public class RebarHostData
    {
        private readonly Element m_host;
        private RebarHostData(Element host) { m_host = host; }
        public static RebarHostData GetRebarHostData(Element host) => host == null ? null : new RebarHostData(host);
        public bool IsValidHost() => m_host is Part || m_host is HostObject || m_host is FamilyInstance;
        public static bool IsValidHost(Element element) => element != null && new RebarHostData(element).IsValidHost();
        public IList<Rebar> GetRebarsInHost() => m_host.Document.Elements.OfType<Rebar>().Where(r => r.HostId == m_host.Id).ToList();

        /// <summary>The hosts whose boxes touch the host's box.</summary>
        public static IList<ElementId> GetRebarHostDirectNeighbors(Element host)
        {
            BoundingBoxXYZ box = host?.get_BoundingBox(null);
            if (box == null) return new List<ElementId>();
            return host.Document.Elements.Where(e => e.Id != host.Id && GetRebarHostData(e).IsValidHost()).Where(e =>
            {
                BoundingBoxXYZ b = e.get_BoundingBox(null);
                return b != null && b.Min.X <= box.Max.X + 1e-6 && b.Max.X >= box.Min.X - 1e-6 && b.Min.Y <= box.Max.Y + 1e-6 && b.Max.Y >= box.Min.Y - 1e-6 && b.Min.Z <= box.Max.Z + 1e-6 && b.Max.Z >= box.Min.Z - 1e-6;
            }).Select(e => e.Id).ToList();
        }
    }

    public class RebarInSystem : Element
    {
        public ElementId SystemId { get; internal set; } = ElementId.InvalidElementId;
        public int Quantity => NumberOfBarPositions;
        public int NumberOfBarPositions { get; internal set; } = 1;
        public RebarLayoutRule LayoutRule { get; internal set; } = RebarLayoutRule.MaximumSpacing;
        /// <summary>The layer of its area reinforcement the bars stand for (the index of its parameters there).</summary>
        internal int Layer { get; set; }
        /// <summary>The centerline of the first bar and the path along which the bars are spread.</summary>
        internal List<Curve> CenterlineCurves { get; set; } = new List<Curve>();
        internal Line DistributionPath { get; set; }
        /// <summary>The normal of the bar plane: the direction the bars are spread along.</summary>
        public XYZ Normal => DistributionPath?.Direction ?? XYZ.BasisZ;
        internal ElementId HostId { get; set; } = ElementId.InvalidElementId;
        /// <summary>
        /// This stub ignores all three options and returns the stored curves. Revit applies them,
        /// so hooks and bend radii can be suppressed.
        /// </summary>
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius) => new List<Curve>(CenterlineCurves);
        public Line GetDistributionPath() => DistributionPath;
        public ElementId GetHostId() => HostId;
        public bool DoesBarExistAtPosition(int barPosition) => barPosition >= 0 && barPosition < NumberOfBarPositions;
        internal readonly HashSet<ElementId> UnobscuredViews = new HashSet<ElementId>();
        public void SetUnobscuredInView(View view, bool unobscured)
        {
            if (unobscured) UnobscuredViews.Add(view.Id); else UnobscuredViews.Remove(view.Id);
        }

        public RebarBendData GetBendData()
        {
            var type = Document?.GetElement(TypeId) as RebarBarType;
            return new RebarBendData { BarModelDiameter = type?.BarModelDiameter ?? 0, BendRadius = (type?.StandardBendDiameter ?? 0) / 2, HookBendRadius = (type?.StandardHookBendDiameter ?? 0) / 2 };
        }

        public Transform GetBarPositionTransform(int barPositionIndex)
        {
            if (!DoesBarExistAtPosition(barPositionIndex))
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(barPositionIndex));
            if (DistributionPath == null || NumberOfBarPositions < 2) return Transform.Identity;
            return Transform.CreateTranslation(DistributionPath.Direction.Multiply(DistributionPath.Length * barPositionIndex / (NumberOfBarPositions - 1)));
        }

        internal override GeometryElement Geometry(Options options) =>
            RebarChecks.Bars(options, Enumerable.Range(0, NumberOfBarPositions).Select(i => (IList<Curve>)CenterlineCurves.Select(c => c.CreateTransformed(GetBarPositionTransform(i))).ToList()),
                (Document?.GetElement(TypeId) as RebarBarType)?.BarModelDiameter ?? 0);

        public double Volume
        {
            get
            {
                double d = (Document?.GetElement(TypeId) as RebarBarType)?.BarModelDiameter ?? 0;
                return Math.PI * d * d / 4 * RebarChecks.Length(CenterlineCurves) * NumberOfBarPositions;
            }
        }
    }

    public class AreaReinforcementType : ElementType
    {
        public static ElementId CreateDefaultAreaReinforcementType(Document document)
        {
            document.CheckModifiable();
            return document.AddElement(new AreaReinforcementType { Name = "Area Reinforcement " + (document.Elements.OfType<AreaReinforcementType>().Count() + 1) }).Id;
        }
    }

    public class AreaReinforcement : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId GetHostId() => HostId;
        public double AdditionalTopCoverOffset { get; set; }
        public double AdditionalBottomCoverOffset { get; set; }
        /// <summary>The spacing a new area gives the bars of its layers.</summary>
        internal double Spacing { get; set; } = 0.2 / 0.3048;
        /// <summary>The boundary's points and the directions the bars of the major and minor layers run in.</summary>
        internal List<XYZ> Boundary { get; set; } = new List<XYZ>();
        internal XYZ Major { get; set; } = XYZ.BasisX;
        internal XYZ Minor { get; set; } = XYZ.BasisY;

        /// <summary>The host's four layers (exterior or top before interior or bottom, each major before minor): their active, bar type, number of lines and spacing parameters.</summary>
        private static readonly BuiltInParameter[][] s_layers =
        {
            new[] { BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_SPACING_TOP_DIR_1 },
            new[] { BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_2, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_TOP_DIR_2, BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_TOP_DIR_2, BuiltInParameter.REBAR_SYSTEM_SPACING_TOP_DIR_2 },
            new[] { BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_SPACING_BOTTOM_DIR_1 },
            new[] { BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_2, BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_BOTTOM_DIR_2, BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_BOTTOM_DIR_2, BuiltInParameter.REBAR_SYSTEM_SPACING_BOTTOM_DIR_2 },
        };

        public IList<ElementId> GetRebarInSystemIds() => Document.Elements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).Select(r => r.Id).ToList();

        /// <summary>
        /// Area reinforcement over the boundary in the host, with its parameters as the host gives a
        /// new one: the maximum-spacing layout, no additional cover offsets, all four layers active with
        /// the bar type at the spacing.
        /// </summary>
        public static AreaReinforcement Create(Document document, Element hostElement, IList<Curve> curveArray, XYZ majorDirection, ElementId areaReinforcementTypeId, ElementId rebarBarTypeId, ElementId rebarHookTypeId)
        {
            // This stub never reads rebarHookTypeId. Revit applies that hook type to the bars of
            // the area's layers.
            RebarChecks.Host(document, hostElement);
            if (curveArray == null || curveArray.Count < 3)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The boundary must be closed.", nameof(curveArray));
            XYZ major = majorDirection.Normalize();
            XYZ normal = (curveArray[0].GetEndPoint(1) - curveArray[0].GetEndPoint(0)).CrossProduct(curveArray[1].GetEndPoint(1) - curveArray[1].GetEndPoint(0));
            var area = new AreaReinforcement
            {
                HostId = hostElement.Id, TypeId = areaReinforcementTypeId, Category = document.GetCategory(BuiltInCategory.OST_AreaRein),
                Boundary = curveArray.SelectMany(c => c.Tessellate()).ToList(), Major = major,
                Minor = normal.IsZeroLength() ? XYZ.BasisZ.CrossProduct(major) : normal.Normalize().CrossProduct(major).Normalize(),
            };
            document.AddElement(RebarChecks.Partitioned(area));
            area.AddParameter(BuiltInParameter.REBAR_SYSTEM_LAYOUT_RULE.ToString(), StorageType.Integer).Init((int)RebarLayoutRule.MaximumSpacing);
            area.AddParameter(BuiltInParameter.REBAR_SYSTEM_ADDL_EXTERIOR_OFFSET.ToString(), StorageType.Double).Init(0.0);
            area.AddParameter(BuiltInParameter.REBAR_SYSTEM_ADDL_INTERIOR_OFFSET.ToString(), StorageType.Double).Init(0.0);
            foreach (BuiltInParameter[] layer in s_layers)
            {
                area.AddParameter(layer[0].ToString(), StorageType.Integer).Init(1);
                area.AddParameter(layer[1].ToString(), StorageType.ElementId).Init(rebarBarTypeId);
                area.AddParameter(layer[2].ToString(), StorageType.Integer).Init(0);
                area.AddParameter(layer[3].ToString(), StorageType.Double).Init(area.Spacing);
            }
            area.Regenerate();
            return area;
        }

        internal override void ParameterSet(Parameter parameter)
        {
            if (parameter.Definition.Name.StartsWith("REBAR_SYSTEM_"))
                Regenerate();
        }

        /// <summary>
        /// The bars in system made anew from the parameters, as the host regenerates the area: a bar
        /// set for each active layer, of its bar type, its bars along the layer's direction over the
        /// boundary's extent and spread across it, at most the spacing apart (maximum spacing) or as
        /// many as the number of lines (fixed number); the value the layout does not give is derived.
        /// The bars lie in the boundary's plane (the stand-in measures no cover from the host's faces;
        /// the caller draws the boundary where the bars go).
        /// </summary>
        private void Regenerate()
        {
            if (Boundary.Count == 0)
                return;
            bool fixedNumber = get_Parameter(BuiltInParameter.REBAR_SYSTEM_LAYOUT_RULE).AsInteger() == (int)RebarLayoutRule.FixedNumber;
            List<RebarInSystem> existing = Document.Elements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).ToList();
            for (int layer = 0; layer < s_layers.Length; layer++)
            {
                RebarInSystem bars = existing.FirstOrDefault(r => r.Layer == layer);
                XYZ along = layer % 2 == 0 ? Major : Minor, across = layer % 2 == 0 ? Minor : Major;
                double a0 = Boundary.Min(p => p.DotProduct(along)), a1 = Boundary.Max(p => p.DotProduct(along));
                double c0 = Boundary.Min(p => p.DotProduct(across)), c1 = Boundary.Max(p => p.DotProduct(across));
                if (get_Parameter(s_layers[layer][0]).AsInteger() == 0 || a1 - a0 < 1e-6)
                {
                    if (bars != null) Document.Delete(bars.Id);
                    continue;
                }
                XYZ start = Boundary[0] + along * (a0 - Boundary[0].DotProduct(along)) + across * (c0 - Boundary[0].DotProduct(across));
                Parameter number = get_Parameter(s_layers[layer][2]), spacing = get_Parameter(s_layers[layer][3]);
                int n = fixedNumber ? Math.Max(1, number.AsInteger()) : (int)Math.Ceiling((c1 - c0) / spacing.AsDouble() - 1e-9) + 1;
                if (fixedNumber) spacing.Init(n > 1 ? (c1 - c0) / (n - 1) : 0.0); else number.Init(n);
                bars = bars ?? Document.AddElement(new RebarInSystem { SystemId = Id, HostId = HostId, Category = Category, Layer = layer });
                bars.TypeId = get_Parameter(s_layers[layer][1]).AsElementId();
                bars.CenterlineCurves = new List<Curve> { Line.CreateBound(start, start + along * (a1 - a0)) };
                bars.NumberOfBarPositions = n;
                bars.LayoutRule = fixedNumber ? RebarLayoutRule.FixedNumber : RebarLayoutRule.MaximumSpacing;
                bars.DistributionPath = c1 - c0 > 1e-6 ? Line.CreateBound(start, start + across * (c1 - c0)) : null;
                Document.NoteModified(bars.Id);
            }
        }

        /// <summary>Replaces the area's bars in system by rebar sets and deletes the area; the ids of the new rebar.</summary>
        public static IList<ElementId> RemoveAreaReinforcementSystem(Document document, AreaReinforcement areaReinforcement)
        {
            document.CheckModifiable();
            var created = new List<ElementId>();
            foreach (RebarInSystem ris in areaReinforcement.GetRebarInSystemIds().Select(document.GetElement).OfType<RebarInSystem>().ToList())
            {
                var rebar = new Rebar { TypeId = ris.TypeId, HostId = ris.HostId, CenterlineCurves = ris.CenterlineCurves.ToList(), Category = document.GetCategory(BuiltInCategory.OST_Rebar), NumberOfBarPositions = ris.NumberOfBarPositions };
                if (ris.DistributionPath != null) { rebar.Normal = ris.DistributionPath.Direction; rebar.ArrayLength = ris.DistributionPath.Length; rebar.LayoutRule = RebarLayoutRule.FixedNumber; }
                created.Add(document.AddElement(RebarChecks.Partitioned(rebar)).Id);
            }
            document.Delete(areaReinforcement.GetRebarInSystemIds());
            document.Delete(areaReinforcement.Id);
            return created;
        }
    }

    public class PathReinforcement : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public IList<ElementId> GetRebarInSystemIds() => Document.Elements.OfType<RebarInSystem>().Where(r => r.SystemId == Id).Select(r => r.Id).ToList();
    }

    public class FabricWireType : ElementType
    {
        public double WireDiameter { get; set; } = 0.008 / 0.3048;

        public static ElementId CreateDefaultFabricWireType(Document document)
        {
            document.CheckModifiable();
            return document.AddElement(new FabricWireType { Name = "Wire " + (document.Elements.OfType<FabricWireType>().Count() + 1) }).Id;
        }
    }

    public class FabricWireItem
    {
        public double Distance { get; set; }
        public double WireLength { get; set; }
        public ElementId WireType { get; set; } = ElementId.InvalidElementId;
        public double OffsetAlongWire { get; set; }

        public static FabricWireItem Create(double distance, double wireLength, ElementId wireType, double wireOffset) =>
            new FabricWireItem { Distance = distance, WireLength = wireLength, WireType = wireType, OffsetAlongWire = wireOffset };
    }

    /// <summary>
    /// A fabric sheet type: major wires run along the sheet's length (its x), spread across its
    /// width (y); minor wires the other way. A direction's start overhang is how far its wires run
    /// past the first wire across them: the first major wire lies at the minor start overhang, the
    /// first minor wire at the major start overhang. Standard types spread wires at a spacing,
    /// custom ones list each wire (distance to the next one, length and offset along it).
    /// </summary>
    public class FabricSheetType : ElementType
    {
        private List<FabricWireItem> m_major = new List<FabricWireItem>(), m_minor = new List<FabricWireItem>();
        private bool m_custom;

        public ElementId MajorDirectionWireType { get; set; } = ElementId.InvalidElementId;
        public ElementId MinorDirectionWireType { get; set; } = ElementId.InvalidElementId;
        public double MajorSpacing { get; set; } = 0.15 / 0.3048;
        public double MinorSpacing { get; set; } = 0.15 / 0.3048;
        public double MajorStartOverhang { get; set; }
        public double MinorStartOverhang { get; set; }
        internal double MajorEndOverhang { get; set; }
        internal double MinorEndOverhang { get; set; }
        public ElementId Material { get; set; } = ElementId.InvalidElementId;
        internal double Length { get; set; } = 6.0 / 0.3048;
        internal double Width { get; set; } = 2.3 / 0.3048;

        public bool IsCustom() => m_custom;
        public int MajorNumberOfWires => m_custom ? m_major.Count : (int)Math.Floor((Width - MinorStartOverhang - MinorEndOverhang) / MajorSpacing + 1e-9) + 1;
        public int MinorNumberOfWires => m_custom ? m_minor.Count : (int)Math.Floor((Length - MajorStartOverhang - MajorEndOverhang) / MinorSpacing + 1e-9) + 1;
        public double OverallLength => m_custom ? Math.Max(m_major.Select(w => w.OffsetAlongWire + w.WireLength).DefaultIfEmpty(0).Max(), MajorStartOverhang + m_minor.Take(m_minor.Count - 1).Sum(w => w.Distance)) : Length;
        public double OverallWidth => m_custom ? Math.Max(m_minor.Select(w => w.OffsetAlongWire + w.WireLength).DefaultIfEmpty(0).Max(), MinorStartOverhang + m_major.Take(m_major.Count - 1).Sum(w => w.Distance)) : Width;

        public FabricWireItem GetWireItem(int wireIndex, WireDistributionDirection direction)
        {
            if (!m_custom)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The fabric sheet type has no custom wire pattern.");
            List<FabricWireItem> wires = direction == WireDistributionDirection.Major ? m_major : m_minor;
            if (wireIndex < 0 || wireIndex >= wires.Count)
                throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException(nameof(wireIndex));
            return wires[wireIndex];
        }

        public void SetLayoutAsCustomPattern(double minorStartOverhang, double majorStartOverhang, IList<FabricWireItem> minorWireItems, IList<FabricWireItem> majorWireItems)
        {
            Document?.CheckModifiable();
            MinorStartOverhang = minorStartOverhang; MajorStartOverhang = majorStartOverhang;
            m_minor = minorWireItems.ToList(); m_major = majorWireItems.ToList(); m_custom = true;
            Document?.NoteModified(Id);
        }

        /// <summary>The wire lines in the sheet's own coordinates: major wires along x, minor along y.</summary>
        internal IList<Curve> WireLines(WireDistributionDirection direction)
        {
            var lines = new List<Curve>();
            bool major = direction == WireDistributionDirection.Major;
            if (m_custom)
            {
                double at = major ? MinorStartOverhang : MajorStartOverhang;
                foreach (FabricWireItem w in major ? m_major : m_minor)
                {
                    XYZ s = major ? new XYZ(w.OffsetAlongWire, at, 0) : new XYZ(at, w.OffsetAlongWire, 0);
                    lines.Add(Line.CreateBound(s, s + (major ? XYZ.BasisX : XYZ.BasisY) * w.WireLength));
                    at += w.Distance;
                }
                return lines;
            }
            int n = major ? MajorNumberOfWires : MinorNumberOfWires;
            for (int i = 0; i < n; i++)
            {
                double at = (major ? MinorStartOverhang : MajorStartOverhang) + i * (major ? MajorSpacing : MinorSpacing);
                lines.Add(major ? Line.CreateBound(new XYZ(0, at, 0), new XYZ(Length, at, 0)) : Line.CreateBound(new XYZ(at, 0, 0), new XYZ(at, Width, 0)));
            }
            return lines;
        }

        public static ElementId CreateDefaultFabricSheetType(Document document)
        {
            document.CheckModifiable();
            ElementId wire = document.Elements.OfType<FabricWireType>().FirstOrDefault()?.Id ?? FabricWireType.CreateDefaultFabricWireType(document);
            return document.AddElement(new FabricSheetType { Name = "Fabric Sheet " + (document.Elements.OfType<FabricSheetType>().Count() + 1), MajorDirectionWireType = wire, MinorDirectionWireType = wire }).Id;
        }
    }

    public class FabricAreaType : ElementType
    {
        public static ElementId CreateDefaultFabricAreaType(Document document)
        {
            document.CheckModifiable();
            return document.AddElement(new FabricAreaType { Name = "Fabric Area " + (document.Elements.OfType<FabricAreaType>().Count() + 1) }).Id;
        }
    }

    public class FabricSheet : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId FabricAreaOwnerId { get; internal set; } = ElementId.InvalidElementId;
        public FabricLocation FabricLocation { get; set; }
        public double CoverOffset { get; set; }
        public WireDistributionDirection DistributionOfWiresAtCover { get; set; } = WireDistributionDirection.Major;
        public bool IsBent { get; internal set; }
        public BentFabricBendDirection BentFabricBendDirection { get; set; } = BentFabricBendDirection.Major;
        /// <summary>Where the sheet lies: its origin and axes (x along the major wires).</summary>
        internal Transform Placement { get; set; } = Transform.Identity;
        private FabricSheetType SheetType => Document?.GetElement(TypeId) as FabricSheetType;

        public Transform GetSheetLocation() => Placement;
        /// <summary>The wires of both directions, major first.</summary>
        public IList<Curve> GetWireCenterlines() => GetWireCenterlines(WireDistributionDirection.Major).Concat(GetWireCenterlines(WireDistributionDirection.Minor)).ToList();
        public IList<Curve> GetWireCenterlines(WireDistributionDirection direction) => (SheetType?.WireLines(direction) ?? new List<Curve>()).Select(c => c.CreateTransformed(Placement)).ToList();

        /// <summary>The steel mass of the cut sheet: the wires' volume at 7850 kg/m³ (kilograms).</summary>
        public double CutSheetMass =>
            new[] { WireDistributionDirection.Major, WireDistributionDirection.Minor }.Sum(dir =>
            {
                double d = (Document?.GetElement(dir == WireDistributionDirection.Major ? SheetType?.MajorDirectionWireType : SheetType?.MinorDirectionWireType) as FabricWireType)?.WireDiameter ?? 0;
                return GetWireCenterlines(dir).Sum(c => c.Length) * Math.PI * d * d / 4;
            }) * 7850 * Math.Pow(0.3048, 3);

        public static FabricSheet Create(Document document, Element hostElement, ElementId fabricSheetTypeId)
        {
            RebarChecks.Host(document, hostElement);
            if (!(document.GetElement(fabricSheetTypeId) is FabricSheetType))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The id is no fabric sheet type.", nameof(fabricSheetTypeId));
            return document.AddElement(RebarChecks.Partitioned(new FabricSheet { HostId = hostElement.Id, TypeId = fabricSheetTypeId, Category = document.GetCategory(BuiltInCategory.OST_FabricReinforcement) }));
        }

        /// <summary>Whether the sheet placed by the transform lies in the host's box.</summary>
        public bool IsSingleFabricSheetWithinHost(Element hostElement, Transform transform)
        {
            BoundingBoxXYZ box = hostElement.get_BoundingBox(null);
            if (box == null) return false;
            FabricSheetType type = SheetType;
            var corners = new[] { XYZ.Zero, new XYZ(type.OverallLength, 0, 0), new XYZ(0, type.OverallWidth, 0), new XYZ(type.OverallLength, type.OverallWidth, 0) };
            return corners.Select(transform.OfPoint).All(p => p.X >= box.Min.X - 1e-6 && p.Y >= box.Min.Y - 1e-6 && p.Z >= box.Min.Z - 1e-6 && p.X <= box.Max.X + 1e-6 && p.Y <= box.Max.Y + 1e-6 && p.Z <= box.Max.Z + 1e-6);
        }

        public void PlaceInHost(Element hostElement, Transform transform)
        {
            Document.CheckModifiable();
            HostId = hostElement.Id; Placement = transform;
            Document.NoteModified(Id);
        }
    }

    public class FabricArea : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId FabricSheetTypeId { get; set; } = ElementId.InvalidElementId;
        public FabricLocation FabricLocation { get; set; }
        public double CoverOffset { get; set; }

        public IList<ElementId> GetFabricSheetElementIds() => Document.Elements.OfType<FabricSheet>().Where(s => s.FabricAreaOwnerId == Id).Select(s => s.Id).ToList();

        /// <summary>A fabric area over the loops, tiled with sheets of the type from the major direction origin along the major direction.</summary>
        public static FabricArea Create(Document document, Element hostElement, IList<CurveLoop> curveLoops, XYZ majorDirection, XYZ majorDirectionOrigin, ElementId fabricAreaTypeId, ElementId fabricSheetTypeId)
        {
            RebarChecks.Host(document, hostElement);
            if (!(document.GetElement(fabricSheetTypeId) is FabricSheetType sheetType))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The id is no fabric sheet type.", nameof(fabricSheetTypeId));
            if (curveLoops == null || curveLoops.Count == 0)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The area needs a boundary.", nameof(curveLoops));
            var area = document.AddElement(RebarChecks.Partitioned(new FabricArea { HostId = hostElement.Id, TypeId = fabricAreaTypeId, FabricSheetTypeId = fabricSheetTypeId, Category = document.GetCategory(BuiltInCategory.OST_FabricAreas) }));
            List<XYZ> points = curveLoops.SelectMany(l => l).SelectMany(c => c.Tessellate()).ToList();
            XYZ x = majorDirection.Normalize();
            XYZ normal = curveLoops[0].HasPlane() ? curveLoops[0].GetPlane().Normal : XYZ.BasisZ;
            XYZ y = normal.CrossProduct(x).Normalize();
            double x0 = points.Min(p => (p - majorDirectionOrigin).DotProduct(x)), x1 = points.Max(p => (p - majorDirectionOrigin).DotProduct(x));
            double y0 = points.Min(p => (p - majorDirectionOrigin).DotProduct(y)), y1 = points.Max(p => (p - majorDirectionOrigin).DotProduct(y));
            double z = (points[0] - majorDirectionOrigin).DotProduct(normal);
            double length = Math.Max(sheetType.OverallLength, 1e-3), width = Math.Max(sheetType.OverallWidth, 1e-3);
            // This stub places whole sheets on a grid over the rectangle that bounds the loops,
            // and cuts none of them to the boundary. Revit lays out sheets within the boundary and
            // cuts the sheets at its edge.
            for (double u = x0; u < x1 - 1e-6; u += length)
                for (double v = y0; v < y1 - 1e-6; v += width)
                {
                    Transform t = Transform.Identity;
                    t.Origin = majorDirectionOrigin + x * u + y * v + normal * z; t.BasisX = x; t.BasisY = y; t.BasisZ = normal;
                    document.AddElement(RebarChecks.Partitioned(new FabricSheet { HostId = hostElement.Id, TypeId = fabricSheetTypeId, FabricAreaOwnerId = area.Id, Placement = t, Category = document.GetCategory(BuiltInCategory.OST_FabricReinforcement) }));
                }
            return area;
        }
    }
}
