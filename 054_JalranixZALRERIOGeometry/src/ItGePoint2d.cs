using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Represents a 2d point; reference names the model object the point comes from.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGePoint2d : ItGeBase
    {
        public ItGePoint2d()
        {
        }

        public ItGePoint2d(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public ItGePoint2d(double x, double y, string reference)
            : this(x, y)
        {
            this.reference = reference;
        }

        public ItGePoint2d(ItGePoint2d pnt)
        {
            if (pnt == null)
                throw new ArgumentNullException("pnt", "Source Point is not initialized");
            x = pnt.x;
            y = pnt.y;
            reference = pnt.reference;
        }

        /// <summary>
        /// Reads the coordinates through ItGePoint2dAlt; reference stays null.
        /// </summary>
        internal ItGePoint2d(IntPtr intPtr)
        {
            ItGePoint2dAlt pt = new ItGePoint2dAlt(intPtr);
            x = pt.x;
            y = pt.y;
        }

        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        /// <summary>
        /// The reference is ignored by Equals and ==; only isEqualTo with checkReference compares
        /// it.
        /// </summary>
        [DataMember]
        public string reference { get; set; }

        [IgnoreDataMember]
        public double this[int index]
        {
            // Only indexes 0 and 1 are valid; any other index throws.
            get { return index == 0 ? x : index == 1 ? y : throw new NullReferenceException("Invalid Index"); }
            set { if (index == 0) x = value; else if (index == 1) y = value; else throw new NullReferenceException("Invalid Index"); }
        }

        public static ItGePoint2d kOrigin
        {
            // A fresh instance on each call, so callers may modify it.
            get { return new ItGePoint2d(0.0, 0.0); }
        }

        public ItGePoint2d set(double x, double y)
        {
            this.x = x;
            this.y = y;
            return this;
        }

        /// <summary>
        /// Unlike set(x, y), this also takes the reference.
        /// </summary>
        public ItGePoint2d set(ItGePoint2d pnt)
        {
            x = pnt.x;
            y = pnt.y;
            reference = pnt.reference;
            return this;
        }

        public ItGeVector2d asVector()
        {
            return new ItGeVector2d(x, y);
        }

        public ItGePoint3d convert3d(double z = 0.0)
        {
            return new ItGePoint3d(x, y, z) { reference = reference };
        }

        public double distanceTo(ItGePoint2d pnt)
        {
            return (this - pnt).length();
        }

        public ItGePoint2d transformBy(ItGeMatrix2d mat)
        {
            set(mat * this);
            return this;
        }

        public ItGePoint2d rotateBy(double angle, ItGePoint2d wrtPoint = null)
        {
            // A null wrtPoint rotates about the origin.
            return transformBy(ItGeMatrix2d.rotation(angle, wrtPoint ?? kOrigin));
        }

        public ItGePoint2d translateBy(ItGeVector2d vec)
        {
            x += vec.x;
            y += vec.y;
            return this;
        }

        public override bool Equals(object obj)
        {
            if (obj is ItGePoint2d pnt)
                return Equals(pnt, ItGeContext.Tol);
            return false;
        }

        public bool Equals(ItGePoint2d pnt, ItGeTol tol = null)
        {
            if (ReferenceEquals(pnt, null))
                return false;
            tol = tol ?? ItGeContext.Tol;
            // Euclidean distance within equalPoint. This is not transitive: a~b and b~c do not
            // imply a~c.
            return distanceTo(pnt) <= tol.equalPoint;
        }

        /// <summary>
        /// Equal within the tolerance (the context's when null); with checkReference the
        /// references must match as well.
        /// </summary>
        public bool isEqualTo(ItGePoint2d pnt, ItGeTol tol = null, bool checkReference = false)
        {
            if (!Equals(pnt, tol))
                return false;
            // The references are compared with ordinal string equality, and two null references
            // match.
            return !checkReference || reference == pnt.reference;
        }

        public override int GetHashCode()
        {
            // Equality is tolerance-based, so no coordinate-based hash is consistent with it.
            return 0;
        }

        public override string ToString()
        {
            return "P(" + Math.Round(x, 5).ToString() + "/" + Math.Round(y, 5).ToString() + ")";
        }

        public static bool operator ==(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            if (ReferenceEquals(pnt1, null) && ReferenceEquals(pnt2, null))
                return true;
            if (ReferenceEquals(pnt1, null) || ReferenceEquals(pnt2, null))
                return false;
            return pnt1.Equals(pnt2, null);
        }

        public static bool operator !=(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            return !(pnt1 == pnt2);
        }

        public static ItGePoint2d operator +(ItGePoint2d pnt, ItGeVector2d vec)
        {
            // The arithmetic operators return points without a reference; only matrix * point
            // keeps it.
            return new ItGePoint2d(pnt.x + vec.x, pnt.y + vec.y);
        }

        public static ItGePoint2d operator -(ItGePoint2d pnt, ItGeVector2d vec)
        {
            return new ItGePoint2d(pnt.x - vec.x, pnt.y - vec.y);
        }

        public static ItGeVector2d operator -(ItGePoint2d pnt1, ItGePoint2d pnt2)
        {
            return new ItGeVector2d(pnt1.x - pnt2.x, pnt1.y - pnt2.y);
        }

        public static ItGePoint2d operator *(ItGePoint2d pnt, double scl)
        {
            return new ItGePoint2d(pnt.x * scl, pnt.y * scl);
        }

        public static ItGePoint2d operator /(ItGePoint2d pnt, double scl)
        {
            // A zero scl gives infinite or NaN coordinates under double arithmetic.
            return new ItGePoint2d(pnt.x / scl, pnt.y / scl);
        }

        public static ItGePoint2d operator *(ItGeMatrix2d mat, ItGePoint2d pnt)
        {
            double x = mat[0, 0] * pnt.x + mat[0, 1] * pnt.y + mat[0, 2];
            double y = mat[1, 0] * pnt.x + mat[1, 1] * pnt.y + mat[1, 2];
            return new ItGePoint2d(x, y) { reference = pnt.reference };
        }
    }
}
