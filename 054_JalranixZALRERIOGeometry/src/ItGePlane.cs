using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// An unbounded plane through an origin, spanned by two unit axes; normal = uAxis x vAxis.
    /// The nine values (origin, uAxis, vAxis) live in an unmanaged block at This, so native calls
    /// can fill a plane.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGePlane : ItGeEntity3d
    {
        /// <summary>
        /// The layout is origin at 0..2, uAxis at 3..5 and vAxis at 6..8.
        /// </summary>
        private const int Count = 9;

        public ItGePlane()
        {
            alloc();
            set(ItGePoint3d.kOrigin, ItGeVector3d.kXAxis, ItGeVector3d.kYAxis);
        }

        public ItGePlane(ItGePoint3d origin, ItGeVector3d normal)
        {
            alloc();
            set(origin, normal);
        }

        public ItGePlane(ItGePoint3d origin, ItGeVector3d uAxis, ItGeVector3d vAxis)
        {
            alloc();
            set(origin, uAxis, vAxis);
        }

        public ItGePlane(ItGePlane plane)
        {
            alloc();
            copyFrom(plane);
        }

        /// <summary>
        /// Frees the unmanaged block when Dispose was not called. Dispose zeroes This, so a second
        /// call does nothing.
        /// </summary>
        ~ItGePlane()
        {
            Dispose();
        }

        public override void Dispose()
        {
            if (This == IntPtr.Zero)
                return;
            Marshal.FreeHGlobal(This);
            This = IntPtr.Zero;
        }

        private void alloc()
        {
            // AllocHGlobal does not zero the block; the constructors write all nine values right
            // after this call.
            This = Marshal.AllocHGlobal(sizeof(double) * Count);
        }

        private double[] values
        {
            get
            {
                // A snapshot copy. Changes to it reach the plane only when the array is assigned
                // back, as the origin setter does.
                double[] vals = new double[Count];
                Marshal.Copy(This, vals, 0, Count);
                return vals;
            }
            set { Marshal.Copy(value, 0, This, Count); }
        }

        public static ItGePlane kXYPlane
        {
            get { return new ItGePlane(); }
        }

        /// <summary>
        /// The plane through origin with the given normal; its axes follow the arbitrary-axis
        /// rule.
        /// </summary>
        public ItGePlane set(ItGePoint3d origin, ItGeVector3d normal)
        {
            ItGeVector3d n = normal.normal();
            // The arbitrary-axis rule: when |n.x| and |n.y| are both below 1/64, u = Y x n,
            // otherwise u = Z x n. Example: n=(0,0,1) gives u=(1,0,0) and v=(0,1,0), so the XY
            // plane keeps its axes.
            ItGeVector3d u = (Math.Abs(n.x) < 1.0 / 64 && Math.Abs(n.y) < 1.0 / 64 ? ItGeVector3d.kYAxis : ItGeVector3d.kZAxis).crossProduct(n).normalize();
            return set(origin, u, n.crossProduct(u));
        }

        public ItGePlane set(ItGePoint3d origin, ItGeVector3d uAxis, ItGeVector3d vAxis)
        {
            ItGeVector3d u = uAxis.normal();
            // vAxis is made perpendicular to uAxis inside the same plane.
            ItGeVector3d n = uAxis.crossProduct(vAxis).normalize();
            // v = n x u is a unit vector perpendicular to u, on the same side as vAxis.
            ItGeVector3d v = n.crossProduct(u);
            values = new[] { origin.x, origin.y, origin.z, u.x, u.y, u.z, v.x, v.y, v.z };
            return this;
        }

        public ItGePoint3d pointOnPlane()
        {
            double[] v = values;
            return new ItGePoint3d(v[0], v[1], v[2]);
        }

        [DataMember]
        public ItGePoint3d origin
        {
            get { return pointOnPlane(); }
            set
            {
                if (This == IntPtr.Zero)
                    alloc();
                double[] v = values;
                v[0] = value.x; v[1] = value.y; v[2] = value.z;
                values = v;
            }
        }

        [DataMember]
        public ItGeVector3d normal
        {
            get
            {
                ItGePoint3d origin;
                ItGeVector3d u, v;
                getCoordSystem(out origin, out u, out v);
                // The normal is never stored; it is always derived from the two axes.
                return u.crossProduct(v).normalize();
            }
            set
            {
                if (This == IntPtr.Zero)
                {
                    alloc();
                    // set reads pointOnPlane first, so a new block is zeroed to give the origin
                    // (0,0,0). The setter keeps the origin and rebuilds the axes from the normal.
                    values = new double[Count];
                }
                set(pointOnPlane(), value);
            }
        }

        public void getCoordSystem(out ItGePoint3d origin, out ItGeVector3d uAxis, out ItGeVector3d vAxis)
        {
            double[] v = values;
            origin = new ItGePoint3d(v[0], v[1], v[2]);
            uAxis = new ItGeVector3d(v[3], v[4], v[5]);
            vAxis = new ItGeVector3d(v[6], v[7], v[8]);
        }

        public double signedDistanceTo(ItGePoint3d pnt)
        {
            // Positive on the side the normal points to.
            return (pnt - pointOnPlane()).dotProduct(normal);
        }

        public double distanceTo(ItGePoint3d pnt)
        {
            return Math.Abs(signedDistanceTo(pnt));
        }

        public ItGePoint3d closestPointTo(ItGePoint3d pnt)
        {
            return pnt.orthoProject(this);
        }

        public bool isOn(ItGePoint3d pnt, ItGeTol tol = null)
        {
            return distanceTo(pnt) <= (tol ?? ItGeContext.Tol).equalPoint;
        }

        public bool isParallelTo(ItGePlane plane, ItGeTol tol = null)
        {
            return normal.isParallelTo(plane.normal, tol);
        }

        public bool isCoplanarTo(ItGePlane plane, ItGeTol tol = null)
        {
            return isParallelTo(plane, tol) && isOn(plane.pointOnPlane(), tol);
        }

        public bool intersectWith(ItGeLinearEnt3d line, out ItGePoint3d pnt, ItGeTol tol = null)
        {
            return line.intersectWith(this, out pnt, tol);
        }

        /// <summary>
        /// The line two non-parallel planes share.
        /// </summary>
        public bool intersectWith(ItGePlane plane, out ItGeLine3d line, ItGeTol tol = null)
        {
            line = null;
            ItGeVector3d n1 = normal, n2 = plane.normal;
            ItGeVector3d dir = n1.crossProduct(n2);
            if (dir.isZeroLength(tol) || n1.isParallelTo(n2, tol))
                return false;
            double d1 = pointOnPlane().asVector().dotProduct(n1), d2 = plane.pointOnPlane().asVector().dotProduct(n2);
            // The point of the line closest to the world origin.
            ItGeVector3d p = (n2.crossProduct(dir) * d1 + dir.crossProduct(n1) * d2) / dir.lengthSqrd();
            line = new ItGeLine3d(p.asPoint(), dir.normalize());
            return true;
        }

        public override EntityId type()
        {
            return EntityId.kPlane;
        }

        public override bool copyFrom(ItGeEntity3d ent)
        {
            ItGePlane plane = ent as ItGePlane;
            if (plane == null)
                return false;
            values = plane.values;
            return true;
        }

        public override ItGeEntity3d copy()
        {
            return new ItGePlane(this);
        }

        public override ItGeEntity3d transformBy(ItGeMatrix3d xfm)
        {
            ItGePoint3d origin;
            ItGeVector3d u, v;
            getCoordSystem(out origin, out u, out v);
            set(xfm * origin, xfm * u, xfm * v);
            return this;
        }

        public override string ToString()
        {
            return "Plane: " + pointOnPlane() + " N" + normal;
        }

        [OnDeserializing]
        private void onDeserializing(StreamingContext context)
        {
            // Data contract deserialization runs no constructor, so the block is allocated here
            // before the origin and normal setters run; until then it holds the XY axes.
            alloc();
            values = new double[] { 0, 0, 0, 1, 0, 0, 0, 1, 0 };
        }
    }
}
