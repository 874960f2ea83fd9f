/*
 * Builds IComparer instances for sorting points by one coordinate or by their position along a
 * direction. Every comparer comes from handing a lambda to ItComparerFactory.getComparer; the
 * lambdas return -1, 0 or 1 from the Lt and Eq helpers rather than from raw double comparison, and
 * pairs for which Eq holds return 0. The MinMax members sort ascending and the MaxMin members
 * descending, for ItGePoint3d on x, y and z and for ItGePoint2d on x and y. The two OnVector
 * methods order points by the projection of their position vector onto a normalized direction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class GeometryComparer
    {
        /// <summary>
        /// Each read of this expression-bodied property calls getComparer again with a new lambda.
        /// It sorts ascending by x, e.g. x values 1, 3, 2 sort to 1, 2, 3; pairs that return 0 keep
        /// no fixed relative order after List.Sort.
        /// </summary>
        public static IComparer<ItGePoint3d> cmpPoint3dXMinMax => ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                                    leftSide.x.Lt(rightSide.x)
                                                        ? -1
                                                        : leftSide.x.Eq(rightSide.x)
                                                            ? 0
                                                            : 1);

        /// <summary>
        /// The same test with the sides swapped reverses the order, so x values 1, 3, 2 sort to 3,
        /// 2, 1.
        /// </summary>
        public static IComparer<ItGePoint3d> cmpPoint3dXMaxMin => ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                                    rightSide.x.Lt(leftSide.x)
                                                        ? -1
                                                        : rightSide.x.Eq(leftSide.x)
                                                            ? 0
                                                            : 1);

        /// <summary>
        /// This is the 2D counterpart of cmpPoint3dXMinMax; the same MinMax/MaxMin pattern repeats
        /// below for y and, on 3D points only, for z.
        /// </summary>
        public static IComparer<ItGePoint2d> cmpPoint2dXMinMax => ItComparerFactory.getComparer<ItGePoint2d>((leftSide, rightSide) =>
                                                    leftSide.x.Lt(rightSide.x)
                                                        ? -1
                                                        : leftSide.x.Eq(rightSide.x)
                                                            ? 0
                                                            : 1);

        public static IComparer<ItGePoint2d> cmpPoint2dXMaxMin => ItComparerFactory.getComparer<ItGePoint2d>((leftSide, rightSide) =>
                                                    rightSide.x.Lt(leftSide.x)
                                                        ? -1
                                                        : rightSide.x.Eq(leftSide.x)
                                                            ? 0
                                                            : 1);

        /// <summary>
        /// Only y is compared, so points that differ only in x or z return 0 and count as ties.
        /// </summary>
        public static IComparer<ItGePoint3d> cmpPoint3dYMinMax => ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                                    leftSide.y.Lt(rightSide.y)
                                                        ? -1
                                                        : leftSide.y.Eq(rightSide.y)
                                                            ? 0
                                                            : 1);

        public static IComparer<ItGePoint3d> cmpPoint3dYMaxMin => ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                                    rightSide.y.Lt(leftSide.y)
                                                        ? -1
                                                        : rightSide.y.Eq(leftSide.y)
                                                            ? 0
                                                            : 1);

        public static IComparer<ItGePoint2d> cmpPoint2dYMinMax => ItComparerFactory.getComparer<ItGePoint2d>((leftSide, rightSide) =>
                                                    leftSide.y.Lt(rightSide.y)
                                                        ? -1
                                                        : leftSide.y.Eq(rightSide.y)
                                                            ? 0
                                                            : 1);

        public static IComparer<ItGePoint2d> cmpPoint2dYMaxMin => ItComparerFactory.getComparer<ItGePoint2d>((leftSide, rightSide) =>
                                                    rightSide.y.Lt(leftSide.y)
                                                        ? -1
                                                        : rightSide.y.Eq(leftSide.y)
                                                            ? 0
                                                            : 1);

        /// <summary>
        /// Only z is compared, so this orders 3D points by height with x and y ignored.
        /// </summary>
        public static IComparer<ItGePoint3d> cmpPoint3dZMinMax => ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                                    leftSide.z.Lt(rightSide.z)
                                                        ? -1
                                                        : leftSide.z.Eq(rightSide.z)
                                                            ? 0
                                                            : 1);

        public static IComparer<ItGePoint3d> cmpPoint3dZMaxMin => ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                                    rightSide.z.Lt(leftSide.z)
                                                        ? -1
                                                        : rightSide.z.Eq(leftSide.z)
                                                            ? 0
                                                            : 1);

        /// <summary>
        /// Sorts points by their signed distance along direction. Example: direction (0,2,0)
        /// normalizes to (0,1,0), and points (5,1,0) and (0,3,0) project to 1 and 3, so the first
        /// sorts before the second; any point with y = 1 ties with the first whatever its x and z.
        /// </summary>
        public static IComparer<ItGePoint3d> cmpPoint3dOnVector(ItGeVector3d direction, double dEps = -1)
        {
            // Normalizing once, outside the lambda, keeps the projections in length units, so dEps
            // compares distances whatever the length of direction, and the work is not repeated on
            // every comparison.
            ItGeVector3d normalized = direction.normal();
            return ItComparerFactory.getComparer<ItGePoint3d>((leftSide, rightSide) =>
                                        {
                                            double ldRes = leftSide.asVector().dotProduct(normalized);
                                            double rdRes = rightSide.asVector().dotProduct(normalized);
                                            // dEps goes unchanged to the two-argument CompareTo,
                                            // including its default of -1.
                                            return ldRes.CompareTo(rdRes, dEps);
                                        }
                                    );
        }

        /// <summary>
        /// Comparer that helps to sort XYZ on line - line direction is given as parameter
        /// </summary>
        /// <param name="direction">direction line</param>
        /// <param name="dEps">double equality fuzz factor</param>
        /// <returns></returns>
        public static IComparer<XYZ> cmpXYZOnVector(XYZ direction, double dEps = -1)
        {
            // Same projection scheme as cmpPoint3dOnVector, but on Revit XYZ, using XYZ.Normalize
            // and XYZ.DotProduct directly instead of converting to a vector first.
            XYZ normalized = direction.Normalize();
            return ItComparerFactory.getComparer<XYZ>((leftSide, rightSide) =>
                                                                                                                        {
                                                                                                                            double ldRes = leftSide.DotProduct(normalized);
                                                                                                                            double rdRes = rightSide.DotProduct(normalized);
                                                                                                                            return ldRes.CompareTo(rdRes, dEps);
                                                                                                                        }
                                                                                                                        );
        }
    }
}
