// Stand-in for the host API's Conduit (Autodesk.Revit.DB.Electrical): a run of conduit, an element
// whose geometry is its centre line.
namespace Autodesk.Revit.DB.Electrical
{
    public class Conduit : Element
    {
    }
}
