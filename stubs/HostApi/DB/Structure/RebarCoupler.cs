// Stand-in for the host API's rebar couplers (Autodesk.Revit.DB.Structure.RebarCoupler) and the
// data of the bars they couple (ReinforcementData / RebarReinforcementData).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public class ReinforcementData
    {
    }

    public class RebarReinforcementData : ReinforcementData
    {
        public ElementId RebarId { get; set; } = ElementId.InvalidElementId;
    }

    public class RebarCoupler : Element
    {
        /// <summary>The bars the coupler joins and the points it sits at.</summary>
        internal List<ReinforcementData> CoupledData { get; set; } = new List<ReinforcementData>();
        internal List<XYZ> PlacementPoints { get; set; } = new List<XYZ>();

        public IList<ReinforcementData> GetCoupledReinforcementData() => CoupledData.ToList();
        public IList<XYZ> GetPointsForPlacement() => PlacementPoints.ToList();
    }
}
