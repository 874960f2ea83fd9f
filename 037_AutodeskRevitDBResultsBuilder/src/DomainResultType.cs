/*
 * Domain result components; X is 10000 and each later member adds one, so ZR is 10011.
 */
namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum DomainResultType : int
    {
        Unknown = 0,

        X= 10000,
        Y, 
        Z,

        XN,
        YN, 
        ZN,

        XL,
        YL, 
        ZL,

        XR,
        YR, 
        ZR
    }
}
