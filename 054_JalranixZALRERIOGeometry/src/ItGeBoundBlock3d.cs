/*
 * Bounding volumes for the geometry kernel: a 3d block held as an origin, three unit axes and the
 * extents along them, and a 2d box held as ordered min and max corners. In 3d, the world-aligned
 * queries (minPoint, maxPoint, isDisjoint, extend, boundBlock) rebuild the eight corners through
 * getBoxPoints and reduce them, while contains and swell work in the block's own axes. The isBox
 * flag chooses how transformBy treats the block, and the two-point set without a flag, which
 * extend also uses, turns it back into a world-aligned box. The 2d box keeps its corners ordered
 * by routing every change through set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A 3d bounding block: the parallelepiped origin + a*xAxis + b*yAxis + c*zAxis with a in
    /// [0, length], b in [0, width], c in [0, height]. The axes are unit directions and the extents
    /// along them are kept apart. As a box (isBox) its edges stay parallel to the world axes, and a
    /// transformation gives the box around the transformed corners; otherwise the block itself is
    /// transformed. minPoint and maxPoint are the world-aligned extents of its corners.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeBoundBlock3d : ItGeEntity3d
    {
        /// <summary>
        /// The corner the three edges start from; for a block built by the two-point set it is the
        /// smallest x, y and z.
        /// </summary>
        [DataMember]
        public ItGePoint3d origin { get; set; }
        [DataMember]
        public ItGeVector3d xAxis { get; set; }
        [DataMember]
        public ItGeVector3d yAxis { get; set; }
        [DataMember]
        public ItGeVector3d zAxis { get; set; }
        /// <summary>
        /// Chooses the branch of transformBy; the two-point set turns it on, the edge form of set
        /// turns it off.
        /// </summary>
        [DataMember]
        public bool isBox { get; set; }

        /// <summary>
        /// The extent along the block's x axis; setting it keeps the origin and the direction.
        /// </summary>
        [DataMember]
        public double length { get; set; }

        /// <summary>
        /// The extent along the block's y axis.
        /// </summary>
        [DataMember]
        public double width { get; private set; }

        /// <summary>
        /// The extent along the block's z axis.
        /// </summary>
        [DataMember]
        public double height { get; private set; }

        /// <summary>
        /// An empty box at the world origin with all three extents zero; origin is set, so Ok is
        /// true.
        /// </summary>
        public ItGeBoundBlock3d()
        {
            set(ItGePoint3d.kOrigin, ItGePoint3d.kOrigin);
        }

        public ItGeBoundBlock3d(ItGePoint3d point1, ItGePoint3d point2)
        {
            set(point1, point2);
        }

        /// <summary>
        /// The box from the ranges along x, y and z.
        /// </summary>
        public ItGeBoundBlock3d(double x1, double x2, double y1, double y2, double z1, double z2)
        {
            set(new ItGePoint3d(x1, y1, z1), new ItGePoint3d(x2, y2, z2));
        }

        /// <summary>
        /// Deep copy through copyFrom; given null, copyFrom returns false and leaves origin null,
        /// which Ok reports as false.
        /// </summary>
        public ItGeBoundBlock3d(ItGeBoundBlock3d block)
        {
            copyFrom(block);
        }

        public override bool Ok
        {
            get { return origin != null; }
        }

        /// <summary>
        /// The world-aligned box spanned by the two points (kept as a box when isBox).
        /// </summary>
        public ItGeBoundBlock3d set(ItGePoint3d point1, ItGePoint3d point2, bool isBox)
        {
            set(point1, point2);
            // Overrides the true written by the two-point set, so false gives a world-aligned
            // block that transformBy then carries exactly instead of re-boxing.
            this.isBox = isBox;
            return this;
        }

        public ItGeBoundBlock3d set(ItGePoint3d point1, ItGePoint3d point2)
        {
            // Whatever order the points come in, the origin is the smallest corner and the extents
            // are absolute differences: (3,1,5) and (1,4,2) give origin (1,1,2), length 2, width
            // 3, height 3.
            origin = new ItGePoint3d(Math.Min(point1.x, point2.x), Math.Min(point1.y, point2.y), Math.Min(point1.z, point2.z));
            xAxis = ItGeVector3d.kXAxis;
            yAxis = ItGeVector3d.kYAxis;
            zAxis = ItGeVector3d.kZAxis;
            length = Math.Abs(point2.x - point1.x);
            width = Math.Abs(point2.y - point1.y);
            height = Math.Abs(point2.z - point1.z);
            isBox = true;
            return this;
        }

        /// <summary>
        /// The block with the three given edges from the origin; each edge gives an axis and the
        /// extent along it.
        /// </summary>
        public ItGeBoundBlock3d set(ItGePoint3d origin, ItGeVector3d xEdge, ItGeVector3d yEdge, ItGeVector3d zEdge)
        {
            // A new point is built from the argument, so the block does not hold the caller's
            // instance.
            this.origin = new ItGePoint3d(origin);
            setEdges(xEdge, yEdge, zEdge);
            isBox = false;
            return this;
        }

        private void setEdges(ItGeVector3d xEdge, ItGeVector3d yEdge, ItGeVector3d zEdge)
        {
            // Extents come from the edge lengths before the edges are normalized; a zero edge has
            // no direction to normalize, so it gets the matching world axis and an extent of zero.
            length = xEdge.length();
            width = yEdge.length();
            height = zEdge.length();
            xAxis = xEdge.isZeroLength() ? ItGeVector3d.kXAxis : xEdge.normal();
            yAxis = yEdge.isZeroLength() ? ItGeVector3d.kYAxis : yEdge.normal();
            zAxis = zEdge.isZeroLength() ? ItGeVector3d.kZAxis : zEdge.normal();
        }

        public void getMinMaxPoints(out ItGePoint3d point1, out ItGePoint3d point2)
        {
            point1 = minPoint;
            point2 = maxPoint;
        }

        /// <summary>
        /// The eight corners: 000, 100, 010, 110, 001, 101, 011, 111 in block coordinates.
        /// </summary>
        public void getBoxPoints(out List<ItGePoint3d> points)
        {
            points = new List<ItGePoint3d>();
            // i runs fastest, so index 1 is origin plus the x edge, index 2 origin plus the y edge
            // and index 7 the far corner.
            for (int k = 0; k < 2; k++)
                for (int j = 0; j < 2; j++)
                    for (int i = 0; i < 2; i++)
                        points.Add(origin + xAxis * (length * i) + yAxis * (width * j) + zAxis * (height * k));
        }

        [IgnoreDataMember]
        public ItGePoint3d minPoint
        {
            get
            {
                List<ItGePoint3d> pts;
                getBoxPoints(out pts);
                // Reduces the eight corners per coordinate, so a rotated block gives the
                // world-aligned corner below all of them.
                return new ItGePoint3d(minOf(pts, 0), minOf(pts, 1), minOf(pts, 2));
            }
        }

        [IgnoreDataMember]
        public ItGePoint3d maxPoint
        {
            get
            {
                List<ItGePoint3d> pts;
                getBoxPoints(out pts);
                // minOf with sign -1 returns the negated largest value, so negating again gives
                // the maximum: x values 2 and 5 give min(-2, -5) = -5, then 5.
                return new ItGePoint3d(-minOf(pts, 0, -1), -minOf(pts, 1, -1), -minOf(pts, 2, -1));
            }
        }

        private static double minOf(List<ItGePoint3d> pts, int index, double sign = 1)
        {
            // With no points double.MaxValue comes back; getBoxPoints always supplies eight.
            double val = double.MaxValue;
            foreach (ItGePoint3d pnt in pts)
                val = Math.Min(val, sign * pnt[index]);
            return val;
        }

        [IgnoreDataMember]
        public ItGePoint3d midPoint
        {
            // Half the sum of the three edges reaches the centre from the origin, also for a block
            // that is not world-aligned.
            get { return origin + (xAxis * length + yAxis * width + zAxis * height) * 0.5; }
        }

        /// <summary>
        /// As a box (true) the block becomes the world-aligned box around its corners; otherwise
        /// it is kept as a block that transformations carry exactly.
        /// </summary>
        public ItGeBoundBlock3d setToBox(bool includeWidth = true)
        {
            // A block that is already a box is left as is; a non-box block is replaced by the
            // world-aligned box of its corners before the flag is set. With false only the flag
            // changes, so the geometry stays and later transformations carry it exactly.
            if (includeWidth && !isBox)
                set(minPoint, maxPoint);
            isBox = includeWidth;
            return this;
        }

        public ItGeBoundBlock3d extend(ItGePoint3d point)
        {
            // Works on the world-aligned extents and ends in the two-point set, so extending a
            // non-box block turns it into a world-aligned box.
            ItGePoint3d min = minPoint, max = maxPoint;
            return set(new ItGePoint3d(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z)),
                new ItGePoint3d(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z)));
        }

        public ItGeBoundBlock3d extend(ItGeBoundBlock3d block)
        {
            // Adding both corners of the other block's world-aligned extents covers all of it.
            extend(block.minPoint);
            return extend(block.maxPoint);
        }

        /// <summary>
        /// Grows the block by distance on every side.
        /// </summary>
        public ItGeBoundBlock3d swell(double distance)
        {
            // Stepping back by distance along each unit axis and adding twice distance to each
            // extent moves every face outward by distance.
            origin = origin - (xAxis + yAxis + zAxis) * distance;
            length += 2 * distance;
            width += 2 * distance;
            height += 2 * distance;
            return this;
        }

        public bool contains(ItGePoint3d point, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            // Projects the offset from the origin onto each axis and checks it against [0, extent]
            // widened by tol.equalPoint; the projection gives distances only because set and
            // setEdges keep the axes of unit length.
            ItGeVector3d v = point - origin;
            double[] extents = { length, width, height };
            ItGeVector3d[] axes = { xAxis, yAxis, zAxis };
            for (int i = 0; i < 3; i++)
            {
                double proj = v.dotProduct(axes[i]);
                if (proj < -tol.equalPoint || proj > extents[i] + tol.equalPoint)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when the world-aligned extents of the two blocks do not meet.
        /// </summary>
        public bool isDisjoint(ItGeBoundBlock3d block, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            // Each world coordinate is tested on its own; a gap larger than tol.equalPoint on one
            // axis is enough.
            ItGePoint3d min1 = minPoint, max1 = maxPoint, min2 = block.minPoint, max2 = block.maxPoint;
            for (int i = 0; i < 3; i++)
                if (min1[i] > max2[i] + tol.equalPoint || min2[i] > max1[i] + tol.equalPoint)
                    return true;
            return false;
        }

        public new ItGeBoundBlock3d transformBy(ItGeMatrix3d xfm)
        {
            // A box is re-boxed: its eight corners are transformed, gathered into a new box and
            // this block reset to that box's extents. Rotating the box (0,0,0)-(1,1,0) by 45°
            // about z gives x in [-0.707, 0.707] and y in [0, 1.414], larger than the rotated
            // square.
            if (isBox)
            {
                List<ItGePoint3d> pts;
                getBoxPoints(out pts);
                ItGeBoundBlock3d box = null;
                foreach (ItGePoint3d pnt in pts)
                {
                    ItGePoint3d p = xfm * pnt;
                    if (box == null)
                        box = new ItGeBoundBlock3d(p, p);
                    else
                        box.extend(p);
                }
                set(box.minPoint, box.maxPoint);
            }
            else
            {
                // Each axis is carried as a direction and its extent scaled with it, so an axis
                // with no extent keeps its direction.
                double[] extents = { length, width, height };
                // setEdges takes the length of each transformed unit axis as its scale factor;
                // multiplying by the saved extent gives the new extent. A scale of 2 on a length
                // of 3 gives length 2 from setEdges, then 6.
                origin = xfm * origin;
                setEdges(xfm * xAxis, xfm * yAxis, xfm * zAxis);
                length *= extents[0];
                width *= extents[1];
                height *= extents[2];
            }
            return this;
        }

        public ItGeBoundBlock3d GetTransformed(ItGeMatrix3d xfm)
        {
            // Works on a copy so this block is left unchanged.
            ItGeBoundBlock3d block = new ItGeBoundBlock3d(this);
            block.transformBy(xfm);
            return block;
        }

        public override bool copyFrom(ItGeEntity3d ent)
        {
            // Any other entity type, and null, returns false without changing this block.
            ItGeBoundBlock3d block = ent as ItGeBoundBlock3d;
            if (block == null)
                return false;
            origin = new ItGePoint3d(block.origin);
            xAxis = new ItGeVector3d(block.xAxis);
            yAxis = new ItGeVector3d(block.yAxis);
            zAxis = new ItGeVector3d(block.zAxis);
            length = block.length;
            width = block.width;
            height = block.height;
            isBox = block.isBox;
            return true;
        }

        public override ItGeEntity3d copy()
        {
            return new ItGeBoundBlock3d(this);
        }

        public override ItGeBoundBlock3d boundBlock()
        {
            // The world-aligned box of the corners, built with the two-point set, so isBox is true
            // even when this block is not a box.
            return new ItGeBoundBlock3d(minPoint, maxPoint);
        }

        public override string ToString()
        {
            return "BoundBlock3d: " + minPoint + " - " + maxPoint;
        }
    }

    /// <summary>
    /// A 2d bounding box parallel to the axes.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeBoundBlock2d : ItGeEntity2d
    {
        /// <summary>
        /// Every assignment goes through set, which orders the coordinates per axis.
        /// </summary>
        [DataMember]
        public ItGePoint2d minPoint { get; private set; }
        [DataMember]
        public ItGePoint2d maxPoint { get; private set; }

        public ItGeBoundBlock2d()
        {
            set(ItGePoint2d.kOrigin, ItGePoint2d.kOrigin);
        }

        public ItGeBoundBlock2d(ItGePoint2d point1, ItGePoint2d point2)
        {
            set(point1, point2);
        }

        /// <summary>
        /// Copies the corners through set, which builds new points, so the two boxes share no point
        /// instances.
        /// </summary>
        public ItGeBoundBlock2d(ItGeBoundBlock2d block)
        {
            set(block.minPoint, block.maxPoint);
        }

        public override bool Ok
        {
            get { return minPoint != null; }
        }

        [IgnoreDataMember]
        public ItGePoint2d midPoint
        {
            get { return new ItGePoint2d((minPoint.x + maxPoint.x) / 2, (minPoint.y + maxPoint.y) / 2); }
        }

        public ItGeBoundBlock2d set(ItGePoint2d point1, ItGePoint2d point2)
        {
            minPoint = new ItGePoint2d(Math.Min(point1.x, point2.x), Math.Min(point1.y, point2.y));
            maxPoint = new ItGePoint2d(Math.Max(point1.x, point2.x), Math.Max(point1.y, point2.y));
            return this;
        }

        public void getMinMaxPoints(out ItGePoint2d point1, out ItGePoint2d point2)
        {
            // Returns new points, so changing them does not move the box.
            point1 = new ItGePoint2d(minPoint);
            point2 = new ItGePoint2d(maxPoint);
        }

        public ItGeBoundBlock2d extend(ItGePoint2d point)
        {
            // Taking the per-axis minimum and maximum with the point keeps the box ordered; a
            // point already inside leaves the extents as they are.
            return set(new ItGePoint2d(Math.Min(minPoint.x, point.x), Math.Min(minPoint.y, point.y)),
                new ItGePoint2d(Math.Max(maxPoint.x, point.x), Math.Max(maxPoint.y, point.y)));
        }

        public ItGeBoundBlock2d extend(ItGeBoundBlock2d block)
        {
            extend(block.minPoint);
            return extend(block.maxPoint);
        }

        public ItGeBoundBlock2d swell(double distance)
        {
            // Moves both corners outward by distance on each axis; set orders the result again.
            return set(minPoint - new ItGeVector2d(distance, distance), maxPoint + new ItGeVector2d(distance, distance));
        }

        public bool contains(ItGePoint2d point, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            // Inclusive test widened by tol.equalPoint on every side; ItGeContext.Tol is used when
            // tol is null.
            return point.x >= minPoint.x - tol.equalPoint && point.x <= maxPoint.x + tol.equalPoint
                && point.y >= minPoint.y - tol.equalPoint && point.y <= maxPoint.y + tol.equalPoint;
        }

        public bool isDisjoint(ItGeBoundBlock2d block, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            // Disjoint as soon as one axis shows a gap larger than tol.equalPoint; boxes that
            // touch or overlap within the tolerance are not disjoint.
            return minPoint.x > block.maxPoint.x + tol.equalPoint || block.minPoint.x > maxPoint.x + tol.equalPoint
                || minPoint.y > block.maxPoint.y + tol.equalPoint || block.minPoint.y > maxPoint.y + tol.equalPoint;
        }

        public override ItGeEntity2d copy()
        {
            return new ItGeBoundBlock2d(this);
        }

        public override bool copyFrom(ItGeEntity2d ent)
        {
            ItGeBoundBlock2d block = ent as ItGeBoundBlock2d;
            // Other entity types, and null, return false and leave the box unchanged.
            if (block == null)
                return false;
            set(block.minPoint, block.maxPoint);
            return true;
        }
    }
}
