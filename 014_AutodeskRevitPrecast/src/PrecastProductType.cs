namespace Autodesk.RevitPrecast;

/// <summary>
/// Public API type corresponding to Jalranix.ZALRERIO.Base.PrecastProductType
/// </summary>
public enum PrecastProductType
{
    /// <summary>
    /// Underlying values follow declaration order: None is 0, DoubleWall is 5.
    /// </summary>
    None,
    NONE = None,
    SolidWall,
    SolidSlab,
    GirderSlab,
    HollowcoreSlab,
    DoubleWall
}
