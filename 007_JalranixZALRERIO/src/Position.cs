namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// A side of an element or a place relative to it. The first six are the sides of an element's
  /// local box: the negative and positive ends of each axis (TOP is the positive Y side).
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
    Front,
    Start,
    End,
    Interior,
    Exterior,
    External,
    OutSide,
    TurnedInside,
    Horizontal,
    Positive,
    Positiv,
    Negativ,
  }
}
