// Stand-in for the host API's Element.IsModifiable: an element of a document that may be changed
// (not read-only) can be modified.
namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public bool IsModifiable => Document != null && !Document.IsReadOnly;
    }
}
