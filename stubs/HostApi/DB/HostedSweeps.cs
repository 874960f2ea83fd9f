// Stand-in for the host API's sweeps along host edges: wall sweeps/reveals and slab edges.
namespace Autodesk.Revit.DB
{
    public class WallSweep : Element
    {
    }

    public class SlabEdge : Element
    {
    }
}
