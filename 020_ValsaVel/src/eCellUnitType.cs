/*
 * Enumerates eight unit categories, numbered 0 to 7 in declaration order, including a separate GUI
 * distance.
 */
namespace ValsaVel
{
    public enum eCellUnitType
    {
        kUnitDistance,
        kUnitAngle,
        kUnitWeight,
        kUnitDistanceGUI,
        kUnitArea,
        kUnitVolume,
        kUnitForce,
        kUnitMoment
    }
}
