// Stand-in for the host API's structural connection handler types and the faces and extrusions of
// family geometry that the steel profile families are built from.
namespace Autodesk.Revit.DB.Structure
{
    public partial class StructuralConnectionHandlerType : Autodesk.Revit.DB.ElementType { }
}
namespace Autodesk.Revit.DB
{
}
namespace Autodesk.Revit.DB
{
    /// <summary>A part of an element that can be selected on its own (an element and the part's id within it).</summary>
    public class Subelement
    {
        public Subelement(Element element, int subelementId) { Element = element; SubelementId = subelementId; }
        public Element Element { get; }
        public int SubelementId { get; }
    }
}
