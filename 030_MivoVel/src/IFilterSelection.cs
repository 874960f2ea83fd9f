using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace MivoVel
{
    /// <summary>
    /// Declares the same two members as Revit's ISelectionFilter, with the same parameter types.
    /// </summary>
    public interface IFilterSelection : ISelectionFilter
    {
        /// <summary>
        /// Returns whether this element is going to participate in
        /// the selection process
        /// </summary>
        /// <param name="elem">Element to analyze</param>
        /// <returns></returns>
        bool AllowElement(Element elem);

        /// <summary>
        /// Returns whether this reference is allowed to participate in
        /// the selction process
        /// </summary>
        /// <param name="reference">Reference to analyze</param>
        /// <param name="position">Position of selection</param>
        /// <returns></returns>
        bool AllowReference(Reference reference, XYZ position);
    }
}
