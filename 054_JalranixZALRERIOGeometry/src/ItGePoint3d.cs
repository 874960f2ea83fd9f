using System;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Represents a 3d point; reference names the model object the point comes from.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGePoint3d : ItGeBase
    {
        /// <summary>
        /// Coordinates default to 0 and reference stays null.
        /// </summary>
        public ItGePoint3d()
        {
        }

        public ItGePoint3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public ItGePoint3d(double x, double y)
            : this(x, y, 0.0)
        {
        }

        public ItGePoint3d(double x, double y, double z, string reference)
            : this(x, y, z)
        {
            this.reference = reference;
        }

        public ItGePoint3d(ItGePoint3d pnt)
        {
            if (pnt == null)
                throw new ArgumentNullException("pnt", "Source Point is not initialized");
            x = pnt.x;
            y = pnt.y;
            z = pnt.z;
            reference = pnt.reference;
        }

        public ItGePoint3d(XYZ pnt)
            : this(pnt.X, pnt.Y, pnt.Z)
        {
        }

        /// <summary>
        /// z is left at 0, so the point lies in the XY plane; reference is copied.
        /// </summary>
        public ItGePoint3d(ItGePoint2d pnt)
        {
            if (pnt == null)
                throw new ArgumentNullException("pnt", "Source Point is not initialized");
            x = pnt.x;
            y = pnt.y;
            reference = pnt.reference;
        }

        /// <summary>
        /// Only the coordinates are taken; reference stays null.
        /// </summary>
        internal ItGePoint3d(IntPtr intPtr)
        {
            ItGePoint3dAlt pt = new ItGePoint3dAlt(intPtr);
            x = pt.x;
            y = pt.y;
            z = pt.z;
        }

        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        [DataMember]
        public double z { get; set; }
        [DataMember]
        public string reference { get; set; }

        [IgnoreDataMember]
        public double this[int index]
        {
            // Index 0, 1 and 2 map to x, y and z; any other index throws.
            get { return index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new NullReferenceException("Invalid Index"); }
            set { if (index == 0) x = value; else if (index == 1) y = value; else if (index == 2) z = value; else throw new NullReferenceException("Invalid Index"); }
        }

        public static ItGePoint3d kOrigin
        {
            // A new instance on every call, so a caller that mutates it through set, translateBy
            // or transformBy changes no one else's origin.
            get { return new ItGePoint3d(0, 0, 0); }
        }

        /// <summary>
        /// set, transformBy, rotateBy and translateBy change this point and return it for chaining;
        /// the arithmetic operators always build new points.
        /// </summary>
        public ItGePoint3d set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            return this;
        }

        /// <summary>
        /// Copies reference as well as the coordinates.
        /// </summary>
        public ItGePoint3d set(ItGePoint3d pnt)
        {
            x = pnt.x;
            y = pnt.y;
            z = pnt.z;
            reference = pnt.reference;
            return this;
        }

        public ItGeVector3d asVector()
        {
            return new ItGeVector3d(x, y, z);
        }

        public double distanceTo(ItGePoint3d pnt)
        {
            return (this - pnt).length();
        }

        public double distanceTo(ItGePlane plane)
        {
            return plane.distanceTo(this);
        }

        public ItGePoint3d transformBy(ItGeMatrix3d mat)
        {
            // Only x, y and z are taken from the result, so reference is kept.
            ItGePoint3d res = mat * this;
            x = res.x;
            y = res.y;
            z = res.z;
            return this;
        }

        public ItGePoint3d rotateBy(double angle, ItGeVector3d axis, ItGePoint3d wrtPoint = null)
        {
            // With no wrtPoint the rotation is about the origin.
            return transformBy(ItGeMatrix3d.rotation(angle, axis, wrtPoint ?? kOrigin));
        }

        public ItGePoint3d translateBy(ItGeVector3d vec)
        {
            x += vec.x;
            y += vec.y;
            z += vec.z;
            return this;
        }

        /// <summary>
        /// The foot of the perpendicular from this point on the plane.
        /// </summary>
        public ItGePoint3d orthoProject(ItGePlane plane)
        {
            ItGeVector3d n = plane.normal;
            // Example: point (1,2,5) and the plane z = 0 with normal (0,0,1): dist = 5 and the
            // result is (1,2,0). The point's reference is carried over.
            double dist = (this - plane.pointOnPlane()).dotProduct(n);
            return new ItGePoint3d(this - n * dist) { reference = reference };
        }

        /// <summary>
        /// Projects this point along dir onto the plane; null when dir is parallel to it.
        /// </summary>
        public ItGePoint3d project(ItGePlane plane, ItGeVector3d dir)
        {
            ItGeVector3d n = plane.normal;
            double denom = dir.dotProduct(n);
            // A dir parallel to the plane never meets it.
            if (denom.Eq(0))
                return null;
            // Example: point (0,0,5), dir (0,0,-2), plane z = 0 with normal (0,0,1): denom = -2, t
            // = -5 / -2 = 2.5, result (0,0,0).
            double t = (plane.pointOnPlane() - this).dotProduct(n) / denom;
            return new ItGePoint3d(this + dir * t) { reference = reference };
        }

        /// <summary>
        /// 2d coordinates in the XY plane, or in the plane's own coordinate system.
        /// </summary>
        public ItGePoint2d convert2d(ItGePlane plane = null)
        {
            // Without a plane, z is dropped.
            if (plane == null)
                return new ItGePoint2d(x, y) { reference = reference };
            ItGePoint3d origin;
            ItGeVector3d axis1, axis2;
            plane.getCoordSystem(out origin, out axis1, out axis2);
            // The 2d coordinates are the components of the offset from the plane origin along
            // axis1 and axis2; the part along the normal is dropped.
            ItGeVector3d v = this - origin;
            return new ItGePoint2d(v.dotProduct(axis1), v.dotProduct(axis2)) { reference = reference };
        }

        public override bool Equals(object obj)
        {
            if (obj is ItGePoint3d pnt)
                return Equals(pnt, ItGeContext.Tol);
            return false;
        }

        public bool Equals(ItGePoint3d pnt, ItGeTol tol = null)
        {
            if (ReferenceEquals(pnt, null))
                return false;
            tol = tol ?? ItGeContext.Tol;
            // Equal within tolerance is not transitive: a may equal b and b equal c while a
            // differs from c.
            return distanceTo(pnt) <= tol.equalPoint;
        }

        public bool isEqualTo(ItGePoint3d pnt, ItGeTol tol = null)
        {
            return Equals(pnt, tol);
        }

        public override int GetHashCode()
        {
            // Equality is tolerance-based, so no coordinate-based hash is consistent with it.
            return 0;
        }

        public override string ToString()
        {
            // Rounded to 5 decimals, so distinct points may print alike; the decimal separator
            // follows the current culture.
            return "P(" + Math.Round(x, 5).ToString() + "/" + Math.Round(y, 5).ToString() + "/" + Math.Round(z, 5).ToString() + ")";
        }

        public static bool operator ==(ItGePoint3d pnt1, ItGePoint3d pnt2)
        {
            if (ReferenceEquals(pnt1, null) && ReferenceEquals(pnt2, null))
                return true;
            if (ReferenceEquals(pnt1, null) || ReferenceEquals(pnt2, null))
                return false;
            // A null tolerance makes Equals use ItGeContext.Tol.
            return pnt1.Equals(pnt2, null);
        }

        public static bool operator !=(ItGePoint3d pnt1, ItGePoint3d pnt2)
        {
            return !(pnt1 == pnt2);
        }

        public static ItGePoint3d operator +(ItGePoint3d pnt, ItGeVector3d vec)
        {
            return new ItGePoint3d(pnt.x + vec.x, pnt.y + vec.y, pnt.z + vec.z);
        }

        public static ItGePoint3d operator -(ItGePoint3d pnt, ItGeVector3d vec)
        {
            return new ItGePoint3d(pnt.x - vec.x, pnt.y - vec.y, pnt.z - vec.z);
        }

        public static ItGeVector3d operator -(ItGePoint3d pnt1, ItGePoint3d pnt2)
        {
            return new ItGeVector3d(pnt1.x - pnt2.x, pnt1.y - pnt2.y, pnt1.z - pnt2.z);
        }

        public static ItGePoint3d operator *(ItGePoint3d pnt, double scl)
        {
            return new ItGePoint3d(pnt.x * scl, pnt.y * scl, pnt.z * scl);
        }

        public static ItGePoint3d operator *(double scl, ItGePoint3d pnt)
        {
            return new ItGePoint3d(pnt.x * scl, pnt.y * scl, pnt.z * scl);
        }

        public static ItGePoint3d operator /(ItGePoint3d pnt, double scl)
        {
            // A zero scl gives infinite or NaN coordinates, not an exception.
            return new ItGePoint3d(pnt.x / scl, pnt.y / scl, pnt.z / scl);
        }

        /// <summary>
        /// The host's point type, in the same (internal) units.
        /// </summary>
        public static implicit operator XYZ(ItGePoint3d pnt)
        {
            // A null point converts to a null XYZ.
            return ReferenceEquals(pnt, null) ? null : new XYZ(pnt.x, pnt.y, pnt.z);
        }
    }
}
