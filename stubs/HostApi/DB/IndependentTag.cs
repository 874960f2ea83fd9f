// Stand-in for the host API's IndependentTag (a tag annotation of an element).
namespace Autodesk.Revit.DB
{
    public class IndependentTag : Element { }
}
