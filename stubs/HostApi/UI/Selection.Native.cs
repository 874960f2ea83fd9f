// Stand-in for the host API's Selection, the half that the part 042 lacks: the selection of a
// UIDocument (the ids selected in its document), read and set, and the picks that the other half
// forwards to. Picks wait for the user; the stand-in has none: element picks take the elements
// handed to ModScope.Picks, the other picks are cancelled.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI.Selection;

namespace Autodesk.Revit.UI.Selection
{
    public partial class Selection
    {
        internal Selection(UIDocument document)
        {
            m_proxy = new SelectionProxy(document.Document);
        }

        public ICollection<ElementId> GetElementIds() => new List<ElementId>(getProxyAsSelectionProxy().Document.SelectedIds);

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("elementIds");
            Document document = getProxyAsSelectionProxy().Document;
            foreach (ElementId id in elementIds)
                if (document.GetElement(id) == null)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The element " + id + " is not in the document.", "elementIds");
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(elementIds.Distinct());
        }

        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt, bool useSnapSettings) =>
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");

        public PickedBox PickBox(PickBoxStyle style, string statusPrompt) =>
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
    }
}
