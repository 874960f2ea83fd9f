using System;
using SystemUI = System.IO;
using Element = Autodesk.Revit.DB.Element;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

[Flags]
public enum ItResult {
    None = 0,
    Succeded = 1 << 0,
    Error = 1 << 1,
    /// <summary>
    /// NothingToDo and NoInsertionPointFound include the Error bit, so a test for Error also
    /// matches them.
    /// </summary>
    NothingToDo = (1 << 2) | (1 << 1),
    NoInsertionPointFound = (1 << 3) | (1 << 1),
}

// Define different rules for layouting bushings with a given distance range for each spot.
public enum ZalrerioLayoutRule {
    None,
    FixedNumber,
    MaxDistance,
    // The name the dowels-and-tubes dialog (062) uses.
    Number = FixedNumber
}
