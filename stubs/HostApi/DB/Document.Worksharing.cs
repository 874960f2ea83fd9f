// Stand-in for the host API's Document: whether the document is workshared (set by the model file).
namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public bool IsWorkshared { get; internal set; }
    }
}
