// Stand-in for the geometry COM library (DSCGEOMCOMLib): its enums.
namespace DSCGEOMCOMLib
{
    public enum ePolyValidity { kVOk = 0, kVTooFewPoints, kVSelfIntersecting, kVNotPlanar }
}
