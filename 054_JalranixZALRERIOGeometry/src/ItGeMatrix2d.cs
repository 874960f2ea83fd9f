using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A 3x3 affine transformation in 2d; column 2 is the translation.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeMatrix2d : ItGeBase
    {
        [DataMember]
        private double[] m_entry = new double[9];

        public ItGeMatrix2d()
        {
            setToIdentity();
        }

        public ItGeMatrix2d(ItGeMatrix2d mat)
        {
            Array.Copy(mat.m_entry, m_entry, 9);
        }

        [IgnoreDataMember]
        public double this[int row, int column]
        {
            get { return m_entry[row * 3 + column]; }
            set { m_entry[row * 3 + column] = value; }
        }

        public static ItGeMatrix2d kIdentity
        {
            get { return new ItGeMatrix2d(); }
        }

        public ItGeMatrix2d setToIdentity()
        {
            for (int i = 0; i < 9; i++)
                m_entry[i] = i % 4 == 0 ? 1.0 : 0.0;
            return this;
        }

        /// <summary>
        /// The vector goes into the translation column, so the result maps a point p to p + vec.
        /// </summary>
        public static ItGeMatrix2d translation(ItGeVector2d vec)
        {
            ItGeMatrix2d mat = new ItGeMatrix2d();
            mat[0, 2] = vec.x;
            mat[1, 2] = vec.y;
            return mat;
        }

        /// <summary>
        /// Counterclockwise rotation by angle about center (the origin when not given).
        /// </summary>
        public static ItGeMatrix2d rotation(double angle, ItGePoint2d center = null)
        {
            ItGeMatrix2d mat = new ItGeMatrix2d();
            double c = Math.Cos(angle), s = Math.Sin(angle);
            mat[0, 0] = c; mat[0, 1] = -s;
            mat[1, 0] = s; mat[1, 1] = c;
            if (center != null)
            {
                // The translation is center - R * center, so center maps to itself. Example: angle
                // pi/2 and center (1,0) give c=0, s=1, translation (1,-1); (1,0) rotates to (0,1),
                // then moves to (1,0).
                mat[0, 2] = center.x - (c * center.x - s * center.y);
                mat[1, 2] = center.y - (s * center.x + c * center.y);
            }
            return mat;
        }

        /// <summary>
        /// Reflection in a line.
        /// </summary>
        public static ItGeMatrix2d mirroring(ItGeLine2d line)
        {
            ItGeVector2d d = line.direction.normal();
            ItGePoint2d p = line.pointOnLine();
            ItGeMatrix2d mat = new ItGeMatrix2d();
            mat[0, 0] = d.x * d.x - d.y * d.y; mat[0, 1] = 2 * d.x * d.y;
            mat[1, 0] = 2 * d.x * d.y; mat[1, 1] = d.y * d.y - d.x * d.x;
            // p - A*p keeps the point on the line fixed, so the reflection is about the line
            // itself and not a parallel line through the origin.
            mat[0, 2] = p.x - (mat[0, 0] * p.x + mat[0, 1] * p.y);
            mat[1, 2] = p.y - (mat[1, 0] * p.x + mat[1, 1] * p.y);
            return mat;
        }

        public ItGeMatrix2d setCoordSystem(ItGePoint2d origin, ItGeVector2d xAxis, ItGeVector2d yAxis)
        {
            setToIdentity();
            // The axes go in as columns and the origin as the translation, so the matrix maps
            // local coordinates to world coordinates.
            this[0, 0] = xAxis.x; this[1, 0] = xAxis.y;
            this[0, 1] = yAxis.x; this[1, 1] = yAxis.y;
            this[0, 2] = origin.x; this[1, 2] = origin.y;
            return this;
        }

        public void getCoordSystem(out ItGePoint2d origin, out ItGeVector2d xAxis, out ItGeVector2d yAxis)
        {
            origin = new ItGePoint2d(this[0, 2], this[1, 2]);
            xAxis = new ItGeVector2d(this[0, 0], this[1, 0]);
            yAxis = new ItGeVector2d(this[0, 1], this[1, 1]);
        }

        public double det()
        {
            // Only the 2x2 linear block counts, because the translation does not change the
            // determinant.
            return this[0, 0] * this[1, 1] - this[0, 1] * this[1, 0];
        }

        public ItGeMatrix2d inverse()
        {
            double d = det();
            // Only an exact zero throws; a nearly singular matrix still divides.
            if (d == 0.0)
                throw new InvalidOperationException("The matrix is singular");
            ItGeMatrix2d inv = new ItGeMatrix2d();
            inv[0, 0] = this[1, 1] / d; inv[0, 1] = -this[0, 1] / d;
            inv[1, 0] = -this[1, 0] / d; inv[1, 1] = this[0, 0] / d;
            // The inverse translation is -A^-1 * t, using the inverted block just written.
            inv[0, 2] = -(inv[0, 0] * this[0, 2] + inv[0, 1] * this[1, 2]);
            inv[1, 2] = -(inv[1, 0] * this[0, 2] + inv[1, 1] * this[1, 2]);
            return inv;
        }

        public static ItGeMatrix2d operator *(ItGeMatrix2d left, ItGeMatrix2d right)
        {
            // Every entry is overwritten. Row 2 stays (0,0,1) when both operands are affine.
            ItGeMatrix2d res = new ItGeMatrix2d();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < 3; k++)
                        sum += left[i, k] * right[k, j];
                    res[i, j] = sum;
                }
            return res;
        }
    }
}
