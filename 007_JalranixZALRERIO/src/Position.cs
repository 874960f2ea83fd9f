namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// A side of an element or a place relative to it. The first six are the sides of an element's
  /// local box: the negative and positive ends of each axis (TOP is the positive Y side). A wall's
  /// exteriorSide() is Interior when its exterior face lies on the positive local Y side (Positive),
  /// else Exterior; the readers' other names of the exterior side on negative Y (External, Front,
  /// OutSide, TurnedInside, Negativ) stand for Exterior.
  /// </summary>
  public enum Position
  {
    XNeg,
    XPos,
    YNeg,
    TOP,
    ZNeg,
    ZPos,

    None,
    Undefined,
    Left,
    Right,
    Top,
    Bottom,
    Center,
    Start,
    End,
    Interior,
    Exterior,
    External = Exterior,
    Front = Exterior,
    OutSide = Exterior,
    TurnedInside = Exterior,
    Horizontal,
    Positive = Interior,
    Positiv,
    Negativ = Exterior,
  }
}
