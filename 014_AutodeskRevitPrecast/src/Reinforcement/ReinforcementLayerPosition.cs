namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Specifies the position of a reinforcement layer within the element.
/// </summary>
public enum ReinforcementLayerPosition
{
    /// <summary>
    /// Inside.
    /// </summary>
    Inside = 0,

    /// <summary>
    /// Outside.
    /// </summary>
    Outside = 1,

    /// <summary>
    /// Center.
    /// </summary>
    Center = 2,

    /// <summary>
    /// Bottom.
    /// </summary>
    Bottom = 3,

    /// <summary>
    /// Top.
    /// </summary>
    Top = 4
}
