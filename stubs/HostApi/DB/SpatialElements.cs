// Stand-in for the host API's spatial elements: SpatialElement with the rooms and spaces built on it.
// Their geometry is the box solid the model file gives ("solidMin"/"solidMax").
namespace Autodesk.Revit.DB
{
    public class SpatialElement : Element
    {
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : Autodesk.Revit.DB.SpatialElement { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : Autodesk.Revit.DB.SpatialElement { }
}
