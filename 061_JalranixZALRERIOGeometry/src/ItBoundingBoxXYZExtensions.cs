/*
 * Extension methods that set, move, grow, test, clip, merge, copy and draw Revit BoundingBoxXYZ
 * objects. Most of them change box.Min and box.Max in place and leave box.Transform alone, so
 * coordinates are read and written as stored, without applying the box's transform. combine and
 * Copy instead build a new box and carry a Transform over. Every method except Copy first checks
 * isNull and then does nothing, or returns false, XYZ.Zero or a new box.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    public static class ItBoundingBoxXYZExtensions
    {
        /// <summary>
        /// Arguments come in min/max pairs per axis, not as two corners; the values are stored as
        /// given, so callers must pass each min below its max.
        /// </summary>
        public static void set(this BoundingBoxXYZ box, double dMinX, double dMaxX, double dMinY, double dMaxY, double dMinZ, double dMaxZ)
        {
            if (box.isNull())
            {
                return;
            }
            box.Min = new XYZ(dMinX, dMinY, dMinZ);
            box.Max = new XYZ(dMaxX, dMaxY, dMaxZ);
        }

        public static void transformBy(this BoundingBoxXYZ box, Transform transform)
        {
            if (box.isNull())
            {
                return;
            }
            // Only the two stored corners are transformed, then re-sorted per axis so Min stays
            // component-wise below Max. For example, a 180° rotation about Z turns Min (0,0,0),
            // Max (1,1,1) into (0,0,0) and (-1,-1,1), which become Min (-1,-1,0), Max (0,0,1).
            XYZ ltMin = transform.OfPoint(box.Min);
            XYZ ltMax = transform.OfPoint(box.Max);
            box.Min = new XYZ(Math.Min(ltMin.X, ltMax.X), Math.Min(ltMin.Y, ltMax.Y), Math.Min(ltMin.Z, ltMax.Z));
            box.Max = new XYZ(Math.Max(ltMin.X, ltMax.X), Math.Max(ltMin.Y, ltMax.Y), Math.Max(ltMin.Z, ltMax.Z));
        }

        public static void extend(this BoundingBoxXYZ box, double d_X, double dX, double d_Y, double dY, double d_Z, double dZ)
        {
            if (box.isNull())
            {
                return;
            }
            // d_X, d_Y and d_Z push Min down while dX, dY and dZ push Max up, and negative values
            // shrink the box. Example: Min (0,0,0), Max (1,1,1) extended by 1 on every side gives
            // Min (-1,-1,-1), Max (2,2,2).
            box.Min = new XYZ(box.Min.X - d_X, box.Min.Y - d_Y, box.Min.Z - d_Z);
            box.Max = new XYZ(box.Max.X + dX, box.Max.Y + dY, box.Max.Z + dZ);
        }

        public static void extend(this BoundingBoxXYZ box, double dX, double dY, double dZ)
        {
            if (box.isNull())
            {
                return;
            }
            // In this symmetric form each value is applied to both sides of its axis, so the box
            // grows by twice that value along the axis.
            box.extend(dX, dX, dY, dY, dZ, dZ);
        }

        public static void draw(this BoundingBoxXYZ box, Document doc)
        {
            if (box.isNull())
            {
                return;
            }
            var creator = new ItCreator(doc);
            // The first four corners lie in the plane Y = Min.Y and the next four in Y = Max.Y,
            // listed in the same X/Z order, so corner i of one list matches corner i of the other.
            var lowerSidePointsIndeces = new List<XYZ>();
            lowerSidePointsIndeces.Add(box.Min);
            lowerSidePointsIndeces.Add(new XYZ(box.Min.X, box.Min.Y, box.Max.Z));
            lowerSidePointsIndeces.Add(new XYZ(box.Max.X, box.Min.Y, box.Max.Z));
            lowerSidePointsIndeces.Add(new XYZ(box.Max.X, box.Min.Y, box.Min.Z));

            creator.DrawPoly(lowerSidePointsIndeces);

            var upperSidePointsIndeces = new List<XYZ>();
            upperSidePointsIndeces.Add(new XYZ(box.Min.X, box.Max.Y, box.Min.Z));
            upperSidePointsIndeces.Add(new XYZ(box.Min.X, box.Max.Y, box.Max.Z));
            upperSidePointsIndeces.Add(box.Max);
            upperSidePointsIndeces.Add(new XYZ(box.Max.X, box.Max.Y, box.Min.Z));

            creator.DrawPoly(upperSidePointsIndeces);

            // Joins each pair of matching corners, giving the four edges parallel to Y that
            // connect the two drawn faces.
            for (int iPointIndex = 0; iPointIndex < 4; iPointIndex++)
            {
                creator.DrawLine(lowerSidePointsIndeces[iPointIndex], upperSidePointsIndeces[iPointIndex]);
            }
        }

        public static bool contains(this BoundingBoxXYZ box, XYZ point, bool bWithEdges)
        {
            if (box.isNull())
            {
                return false;
            }

            // With bWithEdges, a point on a face, edge or corner counts as inside; without it,
            // only strictly interior points do, so a point with X equal to Min.X returns true in
            // one mode and false in the other.
            if (bWithEdges)
            {
                if (point.X.Ge(box.Min.X) && point.X.Le(box.Max.X) &&
                    point.Y.Ge(box.Min.Y) && point.Y.Le(box.Max.Y) &&
                    point.Z.Ge(box.Min.Z) && point.Z.Le(box.Max.Z))
                {
                    return true;
                }
            }
            else
            {
                if (point.X.Gt(box.Min.X) && point.X.Lt(box.Max.X) &&
                    point.Y.Gt(box.Min.Y) && point.Y.Lt(box.Max.Y) &&
                    point.Z.Gt(box.Min.Z) && point.Z.Lt(box.Max.Z))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool clip(this BoundingBoxXYZ box, ref XYZ pntStart, ref XYZ pntEnd)
        {
            if (box.isNull())
            {
                return false;
            }
            // Returns false only when both endpoints lie beyond the same face of the box;
            // otherwise each endpoint is clamped into the box axis by axis, independently of the
            // other endpoint.
            if ((pntStart.X.Lt(box.Min.X) && pntEnd.X.Lt(box.Min.X)) ||
                (pntStart.X.Gt(box.Max.X) && pntEnd.X.Gt(box.Max.X)) ||
                (pntStart.Y.Lt(box.Min.Y) && pntEnd.Y.Lt(box.Min.Y)) ||
                (pntStart.Y.Gt(box.Max.Y) && pntEnd.Y.Gt(box.Max.Y)) ||
                (pntStart.Z.Lt(box.Min.Z) && pntEnd.Z.Lt(box.Min.Z)) ||
                (pntStart.Z.Gt(box.Max.Z) && pntEnd.Z.Gt(box.Max.Z)))
            {
                return false;
            }
            // Example with Min (0,0,0), Max (1,1,1): start (-2,0.5,0.5) becomes (0,0.5,0.5), while
            // an end already inside is left unchanged.
            if (pntStart.X.Lt(box.Min.X))
            {
                pntStart = new XYZ(box.Min.X, pntStart.Y, pntStart.Z);
            }
            if (pntStart.X.Gt(box.Max.X))
            {
                pntStart = new XYZ(box.Max.X, pntStart.Y, pntStart.Z);
            }
            if (pntStart.Y.Lt(box.Min.Y))
            {
                pntStart = new XYZ(pntStart.X, box.Min.Y, pntStart.Z);
            }
            if (pntStart.Y.Gt(box.Max.Y))
            {
                pntStart = new XYZ(pntStart.X, box.Max.Y, pntStart.Z);
            }
            if (pntStart.Z.Lt(box.Min.Z))
            {
                pntStart = new XYZ(pntStart.X, pntStart.Y, box.Min.Z);
            }
            if (pntStart.Z.Gt(box.Max.Z))
            {
                pntStart = new XYZ(pntStart.X, pntStart.Y, box.Max.Z);
            }
            if (pntEnd.X.Lt(box.Min.X))
            {
                pntEnd = new XYZ(box.Min.X, pntEnd.Y, pntEnd.Z);
            }
            if (pntEnd.X.Gt(box.Max.X))
            {
                pntEnd = new XYZ(box.Max.X, pntEnd.Y, pntEnd.Z);
            }
            if (pntEnd.Y.Lt(box.Min.Y))
            {
                pntEnd = new XYZ(pntEnd.X, box.Min.Y, pntEnd.Z);
            }
            if (pntEnd.Y.Gt(box.Max.Y))
            {
                pntEnd = new XYZ(pntEnd.X, box.Max.Y, pntEnd.Z);
            }
            if (pntEnd.Z.Lt(box.Min.Z))
            {
                pntEnd = new XYZ(pntEnd.X, pntEnd.Y, box.Min.Z);
            }
            if (pntEnd.Z.Gt(box.Max.Z))
            {
                pntEnd = new XYZ(pntEnd.X, pntEnd.Y, box.Max.Z);
            }
            return true;
        }

        public static XYZ midPoint(this BoundingBoxXYZ box)
        {
            if (box.isNull())
            {
                // A null box yields the origin, which callers cannot tell apart from a box centred
                // there.
                return XYZ.Zero;
            }

            var ret = new XYZ((box.Min.X + box.Max.X) / 2, (box.Min.Y + box.Max.Y) / 2, (box.Min.Z + box.Max.Z) / 2);
            return ret;
        }

        public static void swell(this BoundingBoxXYZ box, XYZ pnt)
        {
            if (box.isNull())
            {
                return;
            }
            // Grows the box just enough to include pnt; a point already inside leaves the box
            // unchanged.
            box.Min = new XYZ(Math.Min(box.Min.X, pnt.X), Math.Min(box.Min.Y, pnt.Y), Math.Min(box.Min.Z, pnt.Z));
            box.Max = new XYZ(Math.Max(box.Max.X, pnt.X), Math.Max(box.Max.Y, pnt.Y), Math.Max(box.Max.Z, pnt.Z));
        }

        public static void swell(this BoundingBoxXYZ box, BoundingBoxXYZ box1)
        {
            if (box.isNull() || box1.isNull())
            {
                return;
            }
            // Swelling by both corners of box1 covers all of box1, because its other corners only
            // mix the same coordinates.
            swell(box, box1.Min);
            swell(box, box1.Max);
        }

        public static BoundingBoxXYZ combine(this BoundingBoxXYZ box1, BoundingBoxXYZ box2)
        {
            var box = new BoundingBoxXYZ();
            if (box1.isNull() || box2.isNull())
            {
                return box;
            }
            // The result starts as a copy of box1, including its Transform, and then box2's
            // corners are merged in; box1 and box2 themselves are not modified.
            box.Min = box1.Min;
            box.Max = box1.Max;
            box.Transform = box1.Transform;
            box.swell(box2);
            return box;
        }

        public static BoundingBoxXYZ Copy(this BoundingBoxXYZ box)
        {
            var copy = new BoundingBoxXYZ();
            // Only Min, Max and Transform are assigned to the new box; its other properties keep
            // the values a new BoundingBoxXYZ has.
            copy.Min = box.Min;
            copy.Max = box.Max;
            copy.Transform = box.Transform;
            return copy;
        }
    }
}
