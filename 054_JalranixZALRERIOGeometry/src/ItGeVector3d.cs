using System;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Represents a 3d vector.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeVector3d : ItGeBase
    {
        public ItGeVector3d()
        {
        }

        public ItGeVector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public ItGeVector3d(ItGeVector3d vec)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");
            x = vec.x;
            y = vec.y;
            z = vec.z;
        }

        /// <summary>
        /// Reads the coordinates through ItGeVector3dAlt.
        /// </summary>
        internal ItGeVector3d(IntPtr intPtr)
        {
            ItGeVector3dAlt v = new ItGeVector3dAlt(intPtr);
            x = v.x;
            y = v.y;
            z = v.z;
        }

        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        [DataMember]
        public double z { get; set; }

        [IgnoreDataMember]
        public double this[int index]
        {
            // Index 0, 1 and 2 map to x, y and z; any other index throws.
            get { return index == 0 ? x : index == 1 ? y : index == 2 ? z : throw new NullReferenceException("Invalid Index"); }
            set { if (index == 0) x = value; else if (index == 1) y = value; else if (index == 2) z = value; else throw new NullReferenceException("Invalid Index"); }
        }

        /// <summary>
        /// Each getter returns a fresh vector, since normalize, negate and set change the vector
        /// they are called on.
        /// </summary>
        public static ItGeVector3d kXAxis { get { return new ItGeVector3d(1, 0, 0); } }
        public static ItGeVector3d kYAxis { get { return new ItGeVector3d(0, 1, 0); } }
        public static ItGeVector3d kZAxis { get { return new ItGeVector3d(0, 0, 1); } }
        public static ItGeVector3d kOrigin { get { return new ItGeVector3d(0, 0, 0); } }
        /// <summary>
        /// The same value as kOrigin: the zero vector.
        /// </summary>
        public static ItGeVector3d kIdentity { get { return new ItGeVector3d(0, 0, 0); } }

        public ItGeVector3d set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            return this;
        }

        public ItGeVector3d set(ItGeVector3d vec)
        {
            return set(vec.x, vec.y, vec.z);
        }

        public double length()
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// Avoids the square root; compare it with a squared length.
        /// </summary>
        public double lengthSqrd()
        {
            return x * x + y * y + z * z;
        }

        public bool isZeroLength(ItGeTol tol = null)
        {
            return length() <= (tol ?? ItGeContext.Tol).equalVector;
        }

        /// <summary>
        /// Changes this vector. Example: (3,0,4) has length 5 and becomes (0.6,0,0.8).
        /// </summary>
        public ItGeVector3d normalize(ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            double len = length();
            // A vector at or below the tolerance is left as it is, so no division by zero.
            if (len > tol.equalVector)
            {
                x /= len;
                y /= len;
                z /= len;
            }
            return this;
        }

        public ItGeVector3d normal(ItGeTol tol = null)
        {
            // Normalizes a copy; this vector is unchanged.
            return new ItGeVector3d(this).normalize(tol);
        }

        public double dotProduct(ItGeVector3d vec)
        {
            return x * vec.x + y * vec.y + z * vec.z;
        }

        public ItGeVector3d crossProduct(ItGeVector3d vec)
        {
            // Right-handed: kXAxis crossed with kYAxis gives (0,0,1).
            return new ItGeVector3d(y * vec.z - z * vec.y, z * vec.x - x * vec.z, x * vec.y - y * vec.x);
        }

        /// <summary>
        /// negate changes this vector; negative returns a new one.
        /// </summary>
        public ItGeVector3d negate()
        {
            x = -x;
            y = -y;
            z = -z;
            return this;
        }

        public ItGeVector3d negative()
        {
            return new ItGeVector3d(-x, -y, -z);
        }

        /// <summary>
        /// Angle between the two vectors in [0, PI].
        /// </summary>
        public double angleTo(ItGeVector3d vec)
        {
            double len = length() * vec.length();
            // A zero-length vector on either side gives 0 instead of dividing by zero.
            if (len <= 0.0)
                return 0.0;
            // Rounding can push the ratio just outside [-1, 1], where Acos returns NaN, so it is
            // clamped.
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, dotProduct(vec) / len)));
        }

        /// <summary>
        /// Angle from this vector to vec measured counterclockwise around refVec, in [0, 2 PI).
        /// </summary>
        public double angleTo(ItGeVector3d vec, ItGeVector3d refVec)
        {
            double ang = angleTo(vec);
            // Example with refVec = Z: X to Y gives PI/2, since the cross product is +Z; Y to X
            // gives 3 PI/2.
            if (crossProduct(vec).dotProduct(refVec) < 0.0)
                ang = 2 * Math.PI - ang;
            // A result of exactly 2 PI is mapped to 0 to keep the range half-open.
            return ang >= 2 * Math.PI ? 0.0 : ang;
        }

        public bool isParallelTo(ItGeVector3d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            // A zero-length vector stays unnormalized, so its dot is 0: it counts as parallel to
            // no vector and perpendicular to every one.
            double dot = normal(tol).dotProduct(vec.normal(tol));
            return dot.Eq(1, tol.equalVector) || dot.Eq(-1, tol.equalVector);
        }

        public bool isCodirectionalTo(ItGeVector3d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            return normal(tol).dotProduct(vec.normal(tol)).Eq(1, tol.equalVector);
        }

        public bool isPerpendicularTo(ItGeVector3d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            return normal(tol).dotProduct(vec.normal(tol)).Eq(0, tol.equalVector);
        }

        public bool isUnitLength(ItGeTol tol = null)
        {
            return length().Eq(1, (tol ?? ItGeContext.Tol).equalVector);
        }

        public ItGeVector3d transformBy(ItGeMatrix3d mat)
        {
            // mat * this is a new vector; set copies it into this one.
            return set(mat * this);
        }

        public ItGeVector3d rotateBy(double angle, ItGeVector3d axis)
        {
            return transformBy(ItGeMatrix3d.rotation(angle, axis, ItGePoint3d.kOrigin));
        }

        /// <summary>
        /// The part of this vector perpendicular to planeNormal.
        /// </summary>
        public ItGeVector3d orthoProject(ItGeVector3d planeNormal)
        {
            ItGeVector3d n = planeNormal.normal();
            // planeNormal is normalized first, so it need not be unit length. Example: (1,2,3)
            // with normal (0,0,5) gives (1,2,0).
            return this - n * dotProduct(n);
        }

        /// <summary>
        /// Projects this vector along projectDirection onto the plane with the given normal.
        /// </summary>
        public ItGeVector3d project(ItGeVector3d planeNormal, ItGeVector3d projectDirection)
        {
            double denom = projectDirection.dotProduct(planeNormal);
            if (denom.Eq(0))
                return null;
            // The scale of planeNormal cancels in the ratio. Example: (1,2,3), direction (0,0,1),
            // normal (0,0,1) gives (1,2,0).
            return this - projectDirection * (dotProduct(planeNormal) / denom);
        }

        /// <summary>
        /// Length of this vector along vec.
        /// </summary>
        public double projectLength(ItGeVector3d vec)
        {
            double len = vec.length();
            // A zero-length vec gives 0.
            return len <= 0.0 ? 0.0 : dotProduct(vec) / len;
        }

        public ItGeVector3d perpVector()
        {
            // The arbitrary-axis rule: cross with Z unless this vector is nearly along Z.
            ItGeVector3d axis = Math.Abs(x) < 1.0 / 64 && Math.Abs(y) < 1.0 / 64 ? kYAxis : kZAxis;
            // Example: (0,0,1) uses kYAxis and gives (1,0,0). A zero vector gives the zero vector,
            // because normalize leaves it as it is.
            return axis.crossProduct(this).normalize();
        }

        public ItGeVector2d convert2d()
        {
            // z is dropped.
            return new ItGeVector2d(x, y);
        }

        public ItGeVector2d convert2d(ItGePlane plane)
        {
            ItGePoint3d origin;
            ItGeVector3d axis1, axis2;
            plane.getCoordSystem(out origin, out axis1, out axis2);
            // Only the components along axis1 and axis2 count; a vector has no position, so the
            // plane origin plays no part.
            return new ItGeVector2d(dotProduct(axis1), dotProduct(axis2));
        }

        public ItGePoint3d asPoint()
        {
            return new ItGePoint3d(x, y, z);
        }

        public override bool Equals(object obj)
        {
            if (obj is ItGeVector3d vec)
                return Equals(vec, ItGeContext.Tol);
            return false;
        }

        public bool Equals(ItGeVector3d vec, ItGeTol tol = null)
        {
            if (ReferenceEquals(vec, null))
                return false;
            tol = tol ?? ItGeContext.Tol;
            // Compared coordinate by coordinate, unlike points, which compare by distance.
            return x.Eq(vec.x, tol.equalVector) && y.Eq(vec.y, tol.equalVector) && z.Eq(vec.z, tol.equalVector);
        }

        public bool isEqualTo(ItGeVector3d vec, ItGeTol tol = null)
        {
            return Equals(vec, tol);
        }

        public override int GetHashCode()
        {
            // Equality is tolerance-based, so no coordinate-based hash is consistent with it.
            return 0;
        }

        public override string ToString()
        {
            return "V(" + Math.Round(x, 5).ToString() + "/" + Math.Round(y, 5).ToString() + "/" + Math.Round(z, 5).ToString() + ")";
        }

        public static bool operator ==(ItGeVector3d vec1, ItGeVector3d vec2)
        {
            if (ReferenceEquals(vec1, null) && ReferenceEquals(vec2, null))
                return true;
            if (ReferenceEquals(vec1, null) || ReferenceEquals(vec2, null))
                return false;
            return vec1.Equals(vec2, null);
        }

        public static bool operator !=(ItGeVector3d vec1, ItGeVector3d vec2)
        {
            return !(vec1 == vec2);
        }

        public static ItGeVector3d operator +(ItGeVector3d vec1, ItGeVector3d vec2)
        {
            return new ItGeVector3d(vec1.x + vec2.x, vec1.y + vec2.y, vec1.z + vec2.z);
        }

        public static ItGeVector3d operator -(ItGeVector3d vec1, ItGeVector3d vec2)
        {
            return new ItGeVector3d(vec1.x - vec2.x, vec1.y - vec2.y, vec1.z - vec2.z);
        }

        public static ItGeVector3d operator -(ItGeVector3d vec)
        {
            return new ItGeVector3d(-vec.x, -vec.y, -vec.z);
        }

        public static ItGeVector3d operator *(ItGeVector3d vec, double scl)
        {
            return new ItGeVector3d(vec.x * scl, vec.y * scl, vec.z * scl);
        }

        public static ItGeVector3d operator *(double scl, ItGeVector3d vec)
        {
            return new ItGeVector3d(vec.x * scl, vec.y * scl, vec.z * scl);
        }

        public static ItGeVector3d operator /(ItGeVector3d vec, double scl)
        {
            return new ItGeVector3d(vec.x / scl, vec.y / scl, vec.z / scl);
        }

        /// <summary>
        /// The host's vector type.
        /// </summary>
        public static implicit operator XYZ(ItGeVector3d vec)
        {
            // A null vector converts to a null XYZ.
            return ReferenceEquals(vec, null) ? null : new XYZ(vec.x, vec.y, vec.z);
        }
    }
}
