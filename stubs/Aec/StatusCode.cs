// Stand-in for the alignment engine's result codes and horizontal curve kinds
// (Aec.AlignmentCLR.StatusCode, HCurveType). Codes below eWarning are successes, codes from
// eWarning to eError are successes with a warning, codes from eError on are failures.
namespace Aec.AlignmentCLR
{
    public enum StatusCode
    {
        eOk = 0,
        eWarning = 100,
        eProjectedBeyondEnd = 101,
        eError = 200,
        eOutOfRange = 201,
        eInvalidInput = 202,
        eNoCurve = 203,
    }

    public enum HCurveType
    {
        empNone = 0,
        empLine = 1,
        empArc = 2,
        empSpiral = 3,
    }
}
