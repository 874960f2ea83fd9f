using System;

namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// This file should contain all constants
  /// </summary>
  [Obsolete("Use ItConstants instead")]
  public static class ItDefinitions
  {
    /// <summary>
    /// Value 1e-05 differs from ItConstants.EpsilonForPoints (1e-06), so switching callers changes
    /// their tolerance.
    /// </summary>
    [Obsolete("Use ItConstants instead")]
    private static double epsForPoints = 0.00001;

    /// <summary>
    /// EpsilonForPoints for distance between points
    /// </summary>
    [Obsolete("Use ItConstants instead")]
    public static double EpsilonForPoints
    {
      get
      {
        return epsForPoints;
      }
      set
      {
        epsForPoints = value;
      }
    }
  }
}
