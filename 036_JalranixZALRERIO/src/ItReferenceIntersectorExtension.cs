/*
 * Lowercase-named extension that passes a ReferenceIntersector nearest-hit query through unchanged
 * and returns its result.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
	public static class ItReferenceIntersectorExtension
    {
		public static ReferenceWithContext findNearest(this ReferenceIntersector This, XYZ point, XYZ direction)
		{
			ReferenceWithContext re = This.FindNearest(point, direction);
			return re;
		}
	}
}
