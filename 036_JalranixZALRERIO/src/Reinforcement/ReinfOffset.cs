/*
 * A plain holder for start, end, bottom, top and side offsets, all set through the constructor.
 * Its nested opening offsets begin as a new OpeningOffset, so they are non-null unless reassigned.
 */
using System;

namespace Jalranix.ZALRERIO.Reinforcement
{
  /// <summary>
  /// The Offsets around openings, start and end
  /// </summary>
  public class ReinfOffset
  {
    public OpeningOffset OpeningOffsets { get; set; } = new OpeningOffset();

    public Double Start { get; set; }
    public Double End { get; set; }
    public Double Bottom { get; set; }
    public Double Top { get; set; }
    public Double Side { get; set; }

    public ReinfOffset(double start, double end, double bottom, double top, double side)
    {
      Start = start;
      End = end;
      Bottom = bottom;
      Top = top;
      Side = side;
    }

  }
}
