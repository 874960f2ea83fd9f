/*
 * Tells which part of a dowel-or-tube pair an element is; Unknown is the zero value and so the
 * default.
 */
using RalraNia;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Element = Autodesk.Revit.DB.Element;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

public enum DowelOrTube {
    Unknown,
    TopPart,
    BottomPart
}
