using RalraNia;
using Autodesk.Precast.Geometry;
using Autodesk.Precast.Geometry.Serialization;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Utils;
using Jalranix.ZALRERIO.Utils.Serialization;
using Jalranix.ZALRERIO.Warnings;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Element = Autodesk.Revit.DB.Element;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

/// <summary>
/// Unknown is the default when neither part is determined.
/// </summary>
public enum DowelOrTube {
    Unknown,
    TopPart,
    BottomPart
}
