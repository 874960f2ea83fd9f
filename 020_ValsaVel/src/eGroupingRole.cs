/*
 * Grouping roles start at 1, so zero is not a named role.
 */
namespace ValsaVel
{
    public enum eGroupingRole
    {
        kBeam = 1,
        kPlate = 2
    }
}
