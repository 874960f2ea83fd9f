/*
 * Unit systems; SI and SystemInternational are aliases of Metric (2), and US of Imperial (1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder
{
	public enum UnitsSystem
	{
		Unknown = 0,

		Imperial = 1,

		Metric = 2,

		SI = Metric,

		SystemInternational = Metric,

		US = Imperial
	}
}
