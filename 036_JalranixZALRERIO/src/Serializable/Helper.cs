/*
 * Compares two lists of outer contour polylines without regard to their order. Each left polyline
 * must find a right polyline with the same curve count whose curves cover it, either as stored or
 * after reverseParam is called on the right-hand curves.
 */
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Serializable
{
	public static class Helper
	{
		public static bool ContourPolylinesAreEqual(this List<ItGePolyline2d> ListOfContourCurves,
			List<ItGePolyline2d> otherContourWithoutHoles)
		{
			// Different polyline counts fail at once; for example, 2 outer contours against 1
			// returns false.
			if (ListOfContourCurves.Count != otherContourWithoutHoles.Count)
			{
				return false;
			}
			bool endfor = false;
			foreach (ItGePolyline2d firstPolyline in ListOfContourCurves)
			{
				List<ItGeCurve2d> firstCurveList = firstPolyline.curves;

				foreach (ItGePolyline2d secondPolyline in otherContourWithoutHoles)
				{
					List<ItGeCurve2d> secondCurveList = secondPolyline.curves;
					if (firstCurveList.Count == secondCurveList.Count)
					{
						// Except uses set semantics with the curves' own equality, so this checks
						// that every left curve appears among the right ones.
						endfor = firstCurveList.Except(secondCurveList).none();
						if (!endfor)
						{
							foreach (ItGeCurve2d secondCurve in secondCurveList)
							{
								// A loop traced in the other direction can hold its curves with
								// reversed parameterization, so the comparison is repeated after
								// reverseParam on each right-hand curve.
								secondCurve.reverseParam();
							}

							endfor = firstCurveList.Except(secondCurveList).none();
						}

						if (endfor)
						{
							break;
						}
					}
				}

				// No right-hand polyline matched this left one, so the lists differ.
				if (!endfor)
				{
					return false;
				}
			}

			return true;
		}
	}
}
