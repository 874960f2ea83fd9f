/*
 * Wraps line node results, copying the given sequence into its own list; a null sequence throws.
 */
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
	public class SurfaceLineResults
	{
        internal List<SurfaceLineNodeResults> lineNodeResults;

		public SurfaceLineResults(IEnumerable<SurfaceLineNodeResults> lineNodeResults)
		{
			this.lineNodeResults = new List<SurfaceLineNodeResults>(lineNodeResults);
		}
		
	}
}
