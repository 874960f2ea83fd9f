using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A 3d bounding block: the parallelepiped origin + a*xAxis + b*yAxis + c*zAxis (a, b, c in
    /// [0, 1]). As a box (isBox) its edges stay parallel to the world axes, and a transformation
    /// gives the box around the transformed corners; otherwise the block itself is transformed.
    /// minPoint and maxPoint are the world-aligned extents of its corners.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeBoundBlock3d : ItGeEntity3d
    {
        [DataMember]
        public ItGePoint3d origin { get; set; }
        [DataMember]
        public ItGeVector3d xAxis { get; set; }
        [DataMember]
        public ItGeVector3d yAxis { get; set; }
        [DataMember]
        public ItGeVector3d zAxis { get; set; }
        [DataMember]
        public bool isBox { get; set; }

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
            this.isBox = isBox;
            return this;
        }

        public ItGeBoundBlock3d set(ItGePoint3d point1, ItGePoint3d point2)
        {
            origin = new ItGePoint3d(Math.Min(point1.x, point2.x), Math.Min(point1.y, point2.y), Math.Min(point1.z, point2.z));
            xAxis = new ItGeVector3d(Math.Abs(point2.x - point1.x), 0, 0);
            yAxis = new ItGeVector3d(0, Math.Abs(point2.y - point1.y), 0);
            zAxis = new ItGeVector3d(0, 0, Math.Abs(point2.z - point1.z));
            isBox = true;
            return this;
        }

        public ItGeBoundBlock3d set(ItGePoint3d origin, ItGeVector3d xAxis, ItGeVector3d yAxis, ItGeVector3d zAxis)
        {
            this.origin = new ItGePoint3d(origin);
            this.xAxis = new ItGeVector3d(xAxis);
            this.yAxis = new ItGeVector3d(yAxis);
            this.zAxis = new ItGeVector3d(zAxis);
            isBox = false;
            return this;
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
            for (int k = 0; k < 2; k++)
                for (int j = 0; j < 2; j++)
                    for (int i = 0; i < 2; i++)
                        points.Add(origin + xAxis * i + yAxis * j + zAxis * k);
        }

        [IgnoreDataMember]
        public ItGePoint3d minPoint
        {
            get
            {
                List<ItGePoint3d> pts;
                getBoxPoints(out pts);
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
                return new ItGePoint3d(-minOf(pts, 0, -1), -minOf(pts, 1, -1), -minOf(pts, 2, -1));
            }
        }

        private static double minOf(List<ItGePoint3d> pts, int index, double sign = 1)
        {
            double val = double.MaxValue;
            foreach (ItGePoint3d pnt in pts)
                val = Math.Min(val, sign * pnt[index]);
            return val;
        }

        [IgnoreDataMember]
        public ItGePoint3d midPoint
        {
            get { return origin + (xAxis + yAxis + zAxis) * 0.5; }
        }

        /// <summary>
        /// The extent along the block's x axis; setting it keeps the origin and the direction.
        /// </summary>
        [IgnoreDataMember]
        public double length
        {
            get { return xAxis.length(); }
            set { xAxis = (xAxis.isZeroLength() ? ItGeVector3d.kXAxis : xAxis.normal()) * value; }
        }

        [IgnoreDataMember]
        public double width
        {
            get { return yAxis.length(); }
        }

        [IgnoreDataMember]
        public double height
        {
            get { return zAxis.length(); }
        }

        /// <summary>
        /// As a box (true) the block becomes the world-aligned box around its corners; otherwise
        /// it is kept as a block that transformations carry exactly.
        /// </summary>
        public ItGeBoundBlock3d setToBox(bool includeWidth = true)
        {
            if (includeWidth && !isBox)
                set(minPoint, maxPoint);
            isBox = includeWidth;
            return this;
        }

        public ItGeBoundBlock3d extend(ItGePoint3d point)
        {
            ItGePoint3d min = minPoint, max = maxPoint;
            return set(new ItGePoint3d(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z)),
                new ItGePoint3d(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z)));
        }

        public ItGeBoundBlock3d extend(ItGeBoundBlock3d block)
        {
            extend(block.minPoint);
            return extend(block.maxPoint);
        }

        /// <summary>
        /// Grows the block by distance on every side.
        /// </summary>
        public ItGeBoundBlock3d swell(double distance)
        {
            ItGeVector3d[] axes = { xAxis, yAxis, zAxis };
            ItGeVector3d shift = new ItGeVector3d();
            for (int i = 0; i < 3; i++)
            {
                ItGeVector3d unit = axes[i].isZeroLength() ? (i == 0 ? ItGeVector3d.kXAxis : i == 1 ? ItGeVector3d.kYAxis : ItGeVector3d.kZAxis) : axes[i].normal();
                shift = shift + unit * distance;
                axes[i] = axes[i] + unit * (2 * distance);
            }
            origin = origin - shift;
            xAxis = axes[0];
            yAxis = axes[1];
            zAxis = axes[2];
            return this;
        }

        public bool contains(ItGePoint3d point, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            ItGeVector3d v = point - origin;
            foreach (ItGeVector3d axis in new[] { xAxis, yAxis, zAxis })
            {
                double len = axis.length();
                double proj = len > 0 ? v.dotProduct(axis) / len : v.dotProduct(axis);
                if (proj < -tol.equalPoint || proj > len + tol.equalPoint)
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
            ItGePoint3d min1 = minPoint, max1 = maxPoint, min2 = block.minPoint, max2 = block.maxPoint;
            for (int i = 0; i < 3; i++)
                if (min1[i] > max2[i] + tol.equalPoint || min2[i] > max1[i] + tol.equalPoint)
                    return true;
            return false;
        }

        public new ItGeBoundBlock3d transformBy(ItGeMatrix3d xfm)
        {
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
                origin = xfm * origin;
                xAxis = xfm * xAxis;
                yAxis = xfm * yAxis;
                zAxis = xfm * zAxis;
            }
            return this;
        }

        public ItGeBoundBlock3d GetTransformed(ItGeMatrix3d xfm)
        {
            ItGeBoundBlock3d block = new ItGeBoundBlock3d(this);
            block.transformBy(xfm);
            return block;
        }

        public override bool copyFrom(ItGeEntity3d ent)
        {
            ItGeBoundBlock3d block = ent as ItGeBoundBlock3d;
            if (block == null)
                return false;
            origin = new ItGePoint3d(block.origin);
            xAxis = new ItGeVector3d(block.xAxis);
            yAxis = new ItGeVector3d(block.yAxis);
            zAxis = new ItGeVector3d(block.zAxis);
            isBox = block.isBox;
            return true;
        }

        public override ItGeEntity3d copy()
        {
            return new ItGeBoundBlock3d(this);
        }

        public override ItGeBoundBlock3d boundBlock()
        {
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
            point1 = new ItGePoint2d(minPoint);
            point2 = new ItGePoint2d(maxPoint);
        }

        public ItGeBoundBlock2d extend(ItGePoint2d point)
        {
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
            return set(minPoint - new ItGeVector2d(distance, distance), maxPoint + new ItGeVector2d(distance, distance));
        }

        public bool contains(ItGePoint2d point, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            return point.x >= minPoint.x - tol.equalPoint && point.x <= maxPoint.x + tol.equalPoint
                && point.y >= minPoint.y - tol.equalPoint && point.y <= maxPoint.y + tol.equalPoint;
        }

        public bool isDisjoint(ItGeBoundBlock2d block, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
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
            if (block == null)
                return false;
            set(block.minPoint, block.maxPoint);
            return true;
        }
    }
}
