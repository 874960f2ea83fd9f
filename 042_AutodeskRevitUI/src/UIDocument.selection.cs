namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.Exceptions;
    using Autodesk.Revit.UI.Selection;

    public partial class UIDocument
    {
        /// <summary>
        /// Contains members used to manipulate current selection of the document.
        /// </summary>
        public Autodesk.Revit.UI.Selection.Selection Selection
        {
            get
            {
                // Created on first access and then reused, so every call returns the same
                // Selection for this document.
                if (m_pSelection == null)
                {
                    m_pSelection = new Autodesk.Revit.UI.Selection.Selection(this);
                }
                return m_pSelection;
            }
        }

    }
}
