// Stand-in for the host API's selection filter interface (Autodesk.Revit.UI.Selection): decides
// which elements and references a pick in the user interface may take.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }
}
