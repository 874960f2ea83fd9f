/*
 * Supplies the default size, spacing and diameter limits for one CFS mesh type as a CFSConstraints
 * object, with every length given in metres and converted through MeterToFeet.
 */
using System.Collections.Generic;
using RalraNia;

namespace Jalranix.ZALRERIO.Config
{
  /// <summary>
  ///  Default values of CFS  - CFS meshes default reinforcement.
  /// </summary>
  public static class ItConfigCFSDefaults
  {
    /// <summary>
    ///  Cfs Type1 default reinforcement
    /// </summary>
    /// <returns></returns>
    public static Reinforcement.CFSConstraints GetCFSType1()
    {
      // These are five allowed bar diameters from 6 mm to 16 mm. A new list is built on each call,
      // so editing one result's Diameters leaves other results unchanged.
      var diameters = new List<double>
                      {
                        0.006.MeterToFeet(),
                        0.008.MeterToFeet(),
                        0.01.MeterToFeet(),
                        0.012.MeterToFeet(),
                        0.016.MeterToFeet()
                      };

      // The limits are width 0.5 to 3.6 m, length 1 to 10 m and wire length 0.365 to 13 m, with a
      // spacing of 0.05 m in both directions.
      Reinforcement.CFSConstraints mtOut = new Reinforcement.CFSConstraints
                           {
                             Name = _lclCFSType1,
                             WidthMax = 3.6.MeterToFeet(),
                             WidthMin = 0.5.MeterToFeet(),
                             LengthMax = 10.0.MeterToFeet(),
                             LengthMin = 1.0.MeterToFeet(),
                             LengthWiresMax = 13.0.MeterToFeet(),
                             LengthWiresMin = 0.365.MeterToFeet(),
                             Diameters = diameters,
                             SpacingXDir = 0.05.MeterToFeet(),
                             SpacingYDir = 0.05.MeterToFeet(),
                             WPointDiameter = 0.026.MeterToFeet(),
                             OverlappingBar = 0.025.MeterToFeet(),
                             TwoWPointsPerWire = true
                           };
      return mtOut;
    }

    /// <summary>
    /// The localised name is looked up once, when the class's static fields are initialised, and is
    /// then reused by every GetCFSType1 call.
    /// </summary>
    private static readonly string _lclCFSType1 = Localisation.Localise("cfgCFSTypeName1");
  }
}
