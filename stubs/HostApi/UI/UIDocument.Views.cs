// Stand-in for the host API's UIDocument, its view requests: redrawing the active view and
// zooming to elements. The stand-in draws nothing, so both only check their input.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        public void RefreshActiveView() { }

        public void ShowElements(Element element)
        {
            if (element == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("element");
            if (element.Document != Document)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not belong to this document.", "element");
        }
    }
}
