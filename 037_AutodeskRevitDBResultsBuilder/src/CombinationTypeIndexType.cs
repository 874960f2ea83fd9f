/*
 * Tells a load combination (0) apart from an envelope (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder
{
	internal enum CombinationTypeIndexType
	{
		CombinationTypeCombination = 0,
        CombinationTypeEnvelope = 1
	}
}
