/*
 * Tests whether two ordered curve sequences match curve by curve, with overloads that take a Revit
 * CurveArray or an IList<Curve> on either side. Each overload compares the counts first, then
 * walks the index pairs through endpointsEqual and returns false at the first mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItCurveArrayExtensions
    {
        /// <summary>
        /// Order matters: the same curves in a different order, or a single curve reversed, compare
        /// unequal. Two empty sequences compare equal.
        /// </summary>
        public static bool pointsEqual(this CurveArray curves1, CurveArray curves2)
        {
            if (curves1.Size != curves2.Size)
                return false;
            for (int i = 0; i < curves1.Size; i++)
            {
                if (curves1[i].endpointsEqual(curves2[i]) == false)
                    return false;
            }
            return true;
        }

        public static bool pointsEqual(this CurveArray curves1, IList<Curve> curves2)
        {
            if (curves1.Size != curves2.Count)
                return false;
            for (int i = 0; i < curves1.Size; i++)
            {
                if (curves1[i].endpointsEqual(curves2[i]) == false)
                    return false;
            }
            return true;
        }

        public static bool pointsEqual(this IList<Curve> curves1, IList<Curve> curves2)
        {
            if (curves1.Count != curves2.Count)
                return false;
            for (int i = 0; i < curves1.Count; i++)
            {
                if (curves1[i].endpointsEqual(curves2[i]) == false)
                    return false;
            }
            return true;
        }
    }
}
