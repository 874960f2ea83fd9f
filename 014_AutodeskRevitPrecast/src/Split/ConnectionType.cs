namespace Autodesk.RevitPrecast.Split;

/// <summary>
/// Describes the type of a connection. Must be synchronized with the enum in CreateTeklaReinforcement.
/// </summary>
public enum ConnectionType
{
    /// <summary>
    /// The standard long connection.
    /// </summary>
    Standard = 0,

    /// <summary>
    /// The standard one-sided long connection.
    /// </summary>
    StandardOneSided = Standard + 1,

    /// <summary>
    /// The standard short connection at the start wall.
    /// </summary>
    CornerAtStart = StandardOneSided + 1,

    /// <summary>
    /// The standard short connection at the end wall.
    /// </summary>
    CornerAtEnd = CornerAtStart + 1,
}
