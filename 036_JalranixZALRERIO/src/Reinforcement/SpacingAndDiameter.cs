/*
 * Pairs a bar spacing with a bar diameter, and both default to zero when omitted.
 */
using System;


namespace Jalranix.ZALRERIO.Reinforcement
{
  public class SpacingAndDiameter
  {
    public Double Spacing { get; set; }
    public Double Diameter { get; set; }

    public SpacingAndDiameter(double spacing = 0, double diam = 0)
    {
      Spacing = spacing;
      Diameter = diam;
    }
  }
}
