// Stand-in for the host API's reinforcement elements (Autodesk.Revit.DB.Structure): rebar and its
// bar types and shapes, area reinforcement, fabric sheets and areas, with the enums they use.
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
    public enum RebarStyle { Standard, StirrupTie }
    public enum RebarLayoutRule { Single, FixedNumber, MaximumSpacing, NumberWithSpacing, MinimumClearSpacing }
    public enum MultiplanarOption { IncludeOnlyPlanarCurves, IncludeAllMultiplanarCurves }
    public enum WireDistributionDirection { Major, Minor }
    public enum FabricLocation { TopOrExterior, BottomOrInterior }

    public class RebarBarType : ElementType
    {
        public double BarModelDiameter { get; set; }
        public double BarNominalDiameter { get; set; }
    }

    public class RebarShape : ElementType { }

    public class Rebar : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId RebarShapeId { get; internal set; } = ElementId.InvalidElementId;
        public int NumberOfBarPositions { get; internal set; } = 1;
        public int Quantity => NumberOfBarPositions;
        /// <summary>The centerline of the first bar (set by the model or by code).</summary>
        internal List<Curve> CenterlineCurves { get; set; } = new List<Curve>();
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius, MultiplanarOption multiplanarOption, int barPositionIndex) => new List<Curve>(CenterlineCurves);
    }

    public class RebarInSystem : Element
    {
        public ElementId SystemId { get; internal set; } = ElementId.InvalidElementId;
        public int Quantity { get; internal set; } = 1;
        /// <summary>The centerline of the first bar and the path along which the bars are spread.</summary>
        internal List<Curve> CenterlineCurves { get; set; } = new List<Curve>();
        internal Line DistributionPath { get; set; }
        public IList<Curve> GetCenterlineCurves(bool adjustForSelfIntersection, bool suppressHooks, bool suppressBendRadius) => new List<Curve>(CenterlineCurves);
        public Line GetDistributionPath() => DistributionPath;
    }

    public class RebarShapeDrivenAccessor { }

    public class AreaReinforcementType : ElementType { }

    public class AreaReinforcement : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
    }

    public class FabricSheetType : ElementType { }
    public class FabricWireType : ElementType { }
    public class FabricAreaType : ElementType { }

    public class FabricWireItem
    {
        public double Distance { get; set; }
        public double WireLength { get; set; }
        public ElementId WireType { get; set; } = ElementId.InvalidElementId;
    }

    public class FabricSheet : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId FabricAreaOwnerId { get; internal set; } = ElementId.InvalidElementId;
    }

    public class FabricArea : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
    }
}
