// Stand-in for the host API's BoundaryConditions element (Autodesk.Revit.DB.Structure): a support
// condition placed on an analytical element.
namespace Autodesk.Revit.DB.Structure
{
    public enum BoundaryConditionsType { Point, Line, Area }

    public class BoundaryConditions : Element
    {
        public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
        public BoundaryConditionsType BoundaryConditionsType { get; internal set; }
    }
}
