/*
 * A plain holder for two offsets, A and B, with no logic.
 */
using System;

namespace Jalranix.ZALRERIO.Reinforcement
{
  public class OpeningOffset
  {
    public Double OffsetA { get; set; }
    public Double OffsetB { get; set; }
    public OpeningOffset()
    {
    }
  }
}
