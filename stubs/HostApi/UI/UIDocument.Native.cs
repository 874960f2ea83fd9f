// Stand-in for the host API's UIDocument, the half that the part 042 lacks: the document behind
// it, its active view, its application, the native MFC document constructor, and view changes.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        internal unsafe UIDocument(MFCDoc* pMFCDoc)
        {
            m_proxy = Module1.createUIDocumentProxy(pMFCDoc);
        }

        public Document Document => getProxyAsUIDocumentProxy().Document;

        public View ActiveView
        {
            get => Document.ActiveView;
            set => ViewChangeImpl(value, true);
        }

        public UIApplication Application => getProxyAsUIDocumentProxy().UIApplication;

        /// <summary>Makes the view active; the view must belong to this document.</summary>
        private void ViewChangeImpl(View view, bool immediate)
        {
            if (view == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("view");
            if (view.Document != Document)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view does not belong to this document.", "view");
            Document.ActiveView = view;
        }

        /// <summary>Placing an instance waits for the user's clicks; the stand-in has no user, so the placement is cancelled.</summary>
        private void PromptForFamilyInstancePlacementInternal(FamilySymbol familySymbol, object options)
        {
            if (familySymbol == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("familySymbol");
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the placement.");
        }
    }
}
