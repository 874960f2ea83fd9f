// Stand-in for the host API's Grid (a datum line of the model's grid system): the precast wall
// splitting takes grids as split lines along a wall.
namespace Autodesk.Revit.DB
{
    public class Grid : Element
    {
        public Curve Curve { get; internal set; }
    }
}
