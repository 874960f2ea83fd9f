using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace MivoVel
{
    /// <summary>
    /// A document as the user sees it: what is selected in it, the picks the commands ask for and
    /// its active view. Selections go through <see cref="Selection"/>.
    /// </summary>
    public class CanvasDocument
    {
        private readonly UIDocument mUIDocument;

        private CanvasDocument(UIDocument uiDocument)
        {
            mUIDocument = uiDocument;
        }

        /// <summary>
        /// The canvas of the document; null without a document.
        /// </summary>
        public static CanvasDocument GetInstance(Document document)
        {
            return document == null ? null : new CanvasDocument(new UIDocument(document));
        }

        public static CanvasDocument GetInstance(CommandData commandData)
        {
            return GetInstance(commandData?.ActiveDocument);
        }

        public Document Document => mUIDocument.Document;

        /// <summary>
        /// The selected elements that pass the filter.
        /// </summary>
        public IList<Element> RequestSelection(ElementFilter filter)
        {
            return new Selection(mUIDocument).getSelectedElements(filter).ToList();
        }

        /// <summary>
        /// The selected elements of type <typeparamref name="T"/>, assemblies and parts counted
        /// as <paramref name="checkFor"/> says.
        /// </summary>
        public IList<Element> RequestSelection<T>(CheckFor checkFor) where T : Element
        {
            return new Selection(mUIDocument).getSelectedElements<T>(checkFor).ToList();
        }

        /// <summary>
        /// Lets the user pick elements of the allowed types; empty when the pick is cancelled.
        /// </summary>
        public List<Element> RequestSelection(string message, IEnumerable<Type> allowedElements, CheckFor checkFor = CheckFor.kElementsOnly)
        {
            new Selection(mUIDocument).getElements(message, allowedElements, out List<Element> selected, checkFor);
            return selected;
        }

        /// <summary>
        /// Lets the user pick one element that the filter allows; null when the pick is cancelled.
        /// </summary>
        public Reference RequestElementPick(IFilterSelection filter, string message)
        {
            try
            {
                return mUIDocument.Selection.PickObject(ObjectType.Element, filter, message);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        public void SelectElementIds(ICollection<ElementId> elementIds)
        {
            mUIDocument.Selection.SetElementIds(elementIds);
        }

        public void ClearSelection()
        {
            mUIDocument.Selection.SetElementIds(new List<ElementId>());
        }

        public void SetActiveView(View view)
        {
            mUIDocument.ActiveView = view;
        }

        public void RefreshActiveView()
        {
            mUIDocument.RefreshActiveView();
        }

        public void ShowElements(Element element)
        {
            mUIDocument.ShowElements(element);
        }
    }
}
