using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Represents a 2d vector.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeVector2d: ItGeBase
    {
        #region "Constructors"
        /// <remarks>initializes a new Vector2d to 0, 0</remarks>
        public ItGeVector2d()
        {
            x = 0;
            y = 0;
        }
        /// <remarks>initializes a new Vector2d to x, y</remarks>
        public ItGeVector2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
        /// <remarks>initializes a new Vector2d from a pointer</remarks>
        internal ItGeVector2d(IntPtr intPtr)
        {
            // Components are copied out, so this vector does not keep a reference to the native
            // data.
            ItGeVector2dAlt pt2d = new ItGeVector2dAlt(intPtr);
            x = pt2d.x;
            y = pt2d.y;
        }
        /// <remarks>initializes a new Vector2d from another Vector2d</remarks>
        public ItGeVector2d(ItGeVector2d vec)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            x = vec.x;
            y = vec.y;
        }
        /// <remarks>initializes a new Vector2d from another Vector2dAlt</remarks>
        public ItGeVector2d(ItGeVector2dAlt vec)
        {
            // An Alt value whose Ok is false is rejected before its components are read.
            if (!vec.Ok)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            x = vec.x;
            y = vec.y;
        }
        #endregion
        #region "Properties"
        /// <remarks>gets or sets indexed elements in the Vector2d instance</remarks>
        [IgnoreDataMember]
        public double this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return x;
                    case 1:
                        return y;
                    default:
                        throw new NullReferenceException("Invalid Index");
                }
            }
            set
            {
                switch (index)
                {
                    case 0:
                        x = value;
                        break;
                    case 1:
                        y = value;
                        break;
                    default:
                        throw new NullReferenceException("Invalid Index");
                }
            }
        }
        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        #endregion
        #region "Methods"
        /// <remarks>repositions an existing Vector2d and returns a new Vector2d initialized at the specified location</remarks>
        public ItGeVector2d set(double x, double y)
        {
            this.x = x;
            this.y = y;
            // Mutates this instance but returns a separate copy, so changes to the result do not
            // reach this vector.
            return new(this);
        }
        /// <remarks>repositions an existing Vector2d and returns a new Vector2d initialized at the specified location</remarks>
        public ItGeVector2d set(ItGeVector2d vec)
        {
            set(vec.x, vec.y);
            return new(this);
        }
        #endregion
        #region "Public Static Fields"
        /// <summary>
        /// A new instance is built on each access, so a caller that mutates the result cannot alter
        /// later reads.
        /// </summary>
        public static ItGeVector2d kIdentity
        {
            get
            {
                return new ItGeVector2d(0.0, 0.0);
            }
        }
        public static ItGeVector2d kXAxis
        {
            get
            {
                return new ItGeVector2d(1.0, 0.0);
            }
        }
        public static ItGeVector2d kYAxis
        {
            get
            {
                return new ItGeVector2d(0.0, 1.0);
            }
        }
        #endregion
        #region "Overriden Methods"
        public override bool Equals(object obj)
        {
            if (obj is ItGeVector2d objAsVector2d)
            {
                // Uses the context tolerance. Comparison within a tolerance is not transitive: a
                // can equal b and b can equal c while a does not equal c.
                return Equals(objAsVector2d, ItGeContext.Tol);
            }
            return false;
        }
        /// <returns>boolean</returns>
        /// <remarks>checks if two Vector2d instances are equal and returns true or false</remarks>
        public bool Equals(ItGeVector2d vec, ItGeTol tol = null)
        {
            if (vec == null) return false;

            tol = tol ?? ItGeContext.Tol;

            return x.Eq(vec.x, tol.equalPoint) && y.Eq(vec.y, tol.equalPoint);
        }
        public override string ToString()
        {
            // Components are rounded to five decimals for display only, so two vectors that print
            // the same may still compare unequal.
            return "V(" + Math.Round(x, 5).ToString() + "/" + Math.Round(y, 5).ToString() + ")";
        }
        public override int GetHashCode()
        {
            // Equality is tolerance-based, so two vectors that count as equal can differ slightly
            // in x and y. A constant hash is the only value that stays the same for every pair of
            // equal vectors, at the cost of putting all vectors in one hash bucket.
            return 0;
        }
        #endregion
        #region "Public Static Operators"
        /// <remarks>transforms a Vector2d using a Matrix2d without modifying the vector and returns a new transformed Vector2d</remarks>
        public static ItGeVector2d operator *(ItGeMatrix2d mat, ItGeVector2d vec)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            if (!mat.Ok)
                throw new ArgumentNullException("mat", "Source Matrix is not initialized");

            // Applies only the linear part of the matrix; the third column (translation) does not
            // affect a vector. For example, a 90° rotation maps (1, 0) to (0, 1).
            double x = (mat[0, 0] * vec.x) + (mat[0, 1] * vec.y);
            double y = (mat[1, 0] * vec.x) + (mat[1, 1] * vec.y);
            return new ItGeVector2d(x, y);
        }
        #endregion
        #region "Overloaded Methods"
        /// <remarks>transforms a Vector2d into a new position using a given Matrix2d and returns the object</remarks>
        public ItGeVector2d transformBy(ItGeMatrix2d mat)
        {
            if (!mat.Ok)
                throw new ArgumentNullException("mat", "Source Matrix is not initialized");

            set(mat * this);
            return this;
        }
        /// <remarks>rotates a vector around the WCS origin and returns the vector instance</remarks>
        public ItGeVector2d rotateBy(double angle)
        {
            var matrix = ItGeMatrix2d.rotation(angle);
            set(matrix * this);
            return this;
        }
        /// <remarks>mirrors a vector around an axis through the WCS origin with the given direction and returns the vector instance</remarks>
        public ItGeVector2d mirror(ItGeVector2d dir)
        {
            // The mirror axis always passes through the origin, so only the direction of dir
            // matters.
            var line = new ItGeLine2d(ItGePoint2d.kOrigin, dir);
            var matrix = ItGeMatrix2d.mirroring(line);
            set(matrix * this);
            return this;
        }
        #endregion
        #region "Public Operators"
        /// <remarks>scales a Vector2d by a user-specified value and returns a new scaled Vector2d</remarks>
        public static ItGeVector2d operator *(ItGeVector2d vec, double scl)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            var res = new ItGeVector2d(vec.x * scl, vec.y * scl);
            return res;
        }
        /// <remarks>scales a Vector2d by a user specified real number and returns a new scaled Vector2d</remarks>
        public static ItGeVector2d operator *(double scl, ItGeVector2d vec)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            var res = new ItGeVector2d(vec.x * scl, vec.y * scl);
            return res;
        }
        /// <remarks>scales a Vector2d by a user specified real number and returns a new scaled Vector2d</remarks>
        public static ItGeVector2d operator /(ItGeVector2d vec, double scl)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            if (scl.Eq(0, -1))
                return null;

            var res = new ItGeVector2d(vec.x / scl, vec.y / scl);
            return res;
        }
        /// <remarks>adds two Vector2d instances and returns a new Vector2d</remarks>
        public static ItGeVector2d operator +(ItGeVector2d vec1, ItGeVector2d vec2)
        {
            if (vec1 == null || vec2 == null)
                throw new ArgumentNullException("vec1 or vec2", "Source Vector is not initialized");

            return new ItGeVector2d(vec1.x + vec2.x, vec1.y + vec2.y);
        }
        /// <remarks>subtracts one Vector2d from another and returns a new Vector2d</remarks>
        public static ItGeVector2d operator -(ItGeVector2d vec1, ItGeVector2d vec2)
        {
            if (vec1 == null || vec2 == null)
                throw new ArgumentNullException("vec1 or vec2", "Source Vector is not initialized");

            return new ItGeVector2d(vec1.x - vec2.x, vec1.y - vec2.y);
        }
        /// <remarks>adds an extra negation operation to a Vector2d and returns a new negated Vector2d</remarks>
        public static ItGeVector2d operator -(ItGeVector2d vec)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            return new ItGeVector2d(-vec.x, -vec.y);
        }
        #endregion
        #region "Public Methods"
        /// <remarks>negates a Vector2d</remarks>
        public ItGeVector2d negate()
        {
            // Negates in place and returns this. The unary minus operator returns a new vector
            // instead.
            x = -x;
            y = -y;
            return this;
        }
        /// <remarks>returns a perpendicular Vector to the passed in Vector</remarks>
        public ItGeVector2d perpVector()
        {
            // Rotates 90° counterclockwise without changing the length. For example, (1, 0)
            // becomes (0, 1) and (2, 3) becomes (−3, 2).
            var vec = new ItGeVector2d(-y, x);
            return vec;
        }
        /// <remarks>returns the angle, in radians, of a vector in the XY plane with respect to the positive X+ direction</remarks>
        public double angle()
        {
            double ang = 0.0;
            double lngth = length();
            if (y >= 0.0)
            {
                if (lngth.Gt(0.0))
                    ang = Math.Acos(x / lngth);
            }
            else
            {
                if (lngth.Gt(0.0))
                    ang = (2 * Math.PI) - Math.Acos(x / lngth);
            }
            return ang;
        }
        /// <remarks>returns the angle between the two vector; always positive</remarks>
        public double angleTo(ItGeVector2d vec)
        {
            double ang = 0.0;
            // A null argument is treated like a zero length, so the method returns 0 instead of
            // throwing.
            double lngth = ReferenceEquals(vec, null) ? 0.0 : length() * vec.length();
            if (lngth.Gt(0.0))
                ang = Math.Acos(Math.Max(-1.0, Math.Min(1.0, dotProduct(vec) / lngth)));
            return ang;
        }
        /// <remarks>returns a Vector2d instance that has a length = 1.0</remarks>
        public ItGeVector2d normal()
        {
            return normal(ItGeContext.Tol);
        }
        /// <remarks>returns a Vector2d instance that has a length = 1.0</remarks>
        public ItGeVector2d normal(ItGeTol tol)
        {
            if (!tol.Ok)
                throw new ArgumentNullException("tol", "Source Tolerance is not initialized");

            var vec = new ItGeVector2d(x, y); vec.normalize(tol);
            return vec;
        }
        /// <remarks>normalizes a Vector2d to determine the direction independent of the magntitude</remarks>
        public ItGeVector2d normalize()
        {
            return normalize(ItGeContext.Tol);
        }
        /// <remarks>normalizes a Vector2d to determine the direction independent of the magntitude</remarks>
        public ItGeVector2d normalize(ItGeTol tol)
        {
            if (!tol.Ok)
                throw new ArgumentNullException("tol", "Source Tolerance is not initialized");

            double lngth = length();

            // At or below the tolerance the vector is left as it is, so a zero vector stays zero
            // and no division by zero happens.
            if (lngth > tol.equalVector)
            {
                x /= lngth;
                y /= lngth;
            }
            return this;
        }
        /// <remarks>returns the length of a Vector2d</remarks>
        public double length()
        {
            return Math.Sqrt((x * x) + (y * y));
        }
        /// <remarks>checks if vector is parallel to another vector within a default or specified tolerance</remarks>
        public bool isParallelTo(ItGeVector2d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;

            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            if (!tol.Ok)
                throw new ArgumentNullException("tol", "Source Tolerance is not initialized");

            // Copies are normalised so the dot product equals the cosine of the angle and can be
            // compared with ±1. The copies keep this vector and vec unmodified.
            var vec1 = new ItGeVector2d(this);
            var vec2 = new ItGeVector2d(vec);
            // A zero vector stays zero, so its dot product is 0. Such a vector is therefore never
            // parallel or codirectional, but it does count as perpendicular to anything.
            vec1.normalize();
            vec2.normalize();
            var dot = vec1.dotProduct(vec2);
            // Accepts both same and opposite directions. For example, (1, 0) and (-2, 0) give −1.
            if (dot.Eq(1, tol.equalVector) || dot.Eq(-1, tol.equalVector))
                return true;
            return false;
        }
        /// <remarks>checks if vector is codirectional with another vector within a default or specified tolerance</remarks>
        public bool isCodirectionalTo(ItGeVector2d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;

            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            if (!tol.Ok)
                throw new ArgumentNullException("tol", "Source Tolerance is not initialized");

            var vec1 = new ItGeVector2d(this);
            var vec2 = new ItGeVector2d(vec);
            vec1.normalize();
            vec2.normalize();
            var dot = vec1.dotProduct(vec2);
            // Only the same direction counts. For example, (1, 0) and (-2, 0) give −1 and return
            // false.
            if (dot.Eq(1, tol.equalVector))
                return true;
            return false;

        }
        /// <remarks>checks if vector is perpendicular to another vector within a default or specified tolerance</remarks>
        public bool isPerpendicularTo(ItGeVector2d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;

            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            if (!tol.Ok)
                throw new ArgumentNullException("tol", "Source Tolerance is not initialized");

            var vec1 = new ItGeVector2d(this);
            var vec2 = new ItGeVector2d(vec);
            vec1.normalize();
            vec2.normalize();
            var dot = vec1.dotProduct(vec2);
            // A dot product near 0 means the vectors are at about 90°. For example, (1, 0) and (0,
            // 5) give 0.
            if (dot.Eq(0, tol.equalVector))
                return true;
            return false;
        }
        ///<remarks>checks if vector is oblique, i.e., not parallel to either of the x and y axes</remarks>
        public bool isOblique(ItGeTol tol = null)
        {
            // A zero vector is not parallel to either axis, so it reports as oblique.
            return !isParaxial(tol);
        }
        /// <remarks>checks if vector is parallel to either of the x and y axes</remarks>
        public bool isParaxial(ItGeTol tol = null)
        {
            // Tests against both axes; a vector along −X or −Y also counts as paraxial.
            return isParallelTo(kXAxis, tol) || isParallelTo(kYAxis, tol);
        }
        /// <remarks>IPerforms the standard dot product calculations on a Vector2d and returns the product as a double value</remarks>
        public double dotProduct(ItGeVector2d vec)
        {
            if (vec == null)
                throw new ArgumentNullException("vec", "Source Vector is not initialized");

            return (x * vec.x) + (y * vec.y);
        }
        /// <remarks>checks if two Vector2d instances are equal and returns true or false</remarks>
        public static bool operator ==(ItGeVector2d vec1, ItGeVector2d vec2)
        {
            // Reference checks are used because writing == here would call this operator again and
            // recurse.
            if (ReferenceEquals(vec1, null) && ReferenceEquals(vec2, null))
                return true;

            if (ReferenceEquals(vec1, null) || ReferenceEquals(vec2, null))
                return false;

            // Passing null selects the context tolerance inside Equals.
            return vec1.Equals(vec2, null);
        }
        /// <remarks>checks if two Vector2d instances are unequal and returns true or false</remarks>
        public static bool operator !=(ItGeVector2d vec1, ItGeVector2d vec2)
        {
            return !(vec1 == vec2);
        }
        /// <remarks>checks if two Vector2d instances are equal within a tolerance and returns true or false</remarks>
        public bool isEqualTo(ItGeVector2d vec, ItGeTol tol = null)
        {
            tol = tol ?? ItGeContext.Tol;
            // Same as Equals, except that null selects the context tolerance.
            return Equals(vec, tol);
        }
        #endregion
    }
}
