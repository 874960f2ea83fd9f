using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// A 4x4 affine transformation in 3d; columns 0..2 are the images of the axes, column 3 the
    /// translation. A point p maps to M * p.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGeMatrix3d : ItGeBase
    {
        /// <summary>
        /// Stored row-major: entry (row, column) is at row*4+column.
        /// </summary>
        [DataMember]
        private double[] m_entry = new double[16];

        public ItGeMatrix3d()
        {
            setToIdentity();
        }

        public ItGeMatrix3d(ItGeMatrix3d mat)
        {
            if (mat == null)
                throw new ArgumentNullException("mat", "Source Matrix is not initialized");
            Array.Copy(mat.m_entry, m_entry, 16);
        }

        [IgnoreDataMember]
        public double this[int row, int column]
        {
            get { return m_entry[row * 4 + column]; }
            set { m_entry[row * 4 + column] = value; }
        }

        public static ItGeMatrix3d kIdentity
        {
            // A fresh instance on each call, so a caller that changes it affects no one else.
            get { return new ItGeMatrix3d(); }
        }

        public ItGeMatrix3d setToIdentity()
        {
            for (int i = 0; i < 16; i++)
                m_entry[i] = i % 5 == 0 ? 1.0 : 0.0;
            return this;
        }

        public bool isIdentity(ItGeTol tol = null)
        {
            // All 16 entries are compared, translation included.
            return isEqualTo(kIdentity, tol);
        }

        #region Builders

        public static ItGeMatrix3d translation(ItGeVector3d vec)
        {
            return new ItGeMatrix3d().setToTranslation(vec);
        }

        public ItGeMatrix3d setToTranslation(ItGeVector3d vec)
        {
            setToIdentity();
            return setTranslation(vec);
        }

        /// <summary>
        /// Only column 3 is written; the linear part is kept.
        /// </summary>
        public ItGeMatrix3d setTranslation(ItGeVector3d vec)
        {
            this[0, 3] = vec.x;
            this[1, 3] = vec.y;
            this[2, 3] = vec.z;
            return this;
        }

        public ItGeVector3d translation()
        {
            return new ItGeVector3d(this[0, 3], this[1, 3], this[2, 3]);
        }

        /// <summary>
        /// Rotation by angle (counterclockwise, right hand around axis) about the line through
        /// center along axis.
        /// </summary>
        public static ItGeMatrix3d rotation(double angle, ItGeVector3d axis, ItGePoint3d center)
        {
            return new ItGeMatrix3d().setToRotation(angle, axis, center);
        }

        public ItGeMatrix3d setToRotation(double angle, ItGeVector3d axis, ItGePoint3d center)
        {
            setToIdentity();
            ItGeVector3d u = axis.normal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            // Rodrigues' rotation matrix for the unit axis u. Example: angle pi/2 about z gives
            // rows (0,-1,0), (1,0,0), (0,0,1).
            this[0, 0] = t * u.x * u.x + c; this[0, 1] = t * u.x * u.y - s * u.z; this[0, 2] = t * u.x * u.z + s * u.y;
            this[1, 0] = t * u.x * u.y + s * u.z; this[1, 1] = t * u.y * u.y + c; this[1, 2] = t * u.y * u.z - s * u.x;
            this[2, 0] = t * u.x * u.z - s * u.y; this[2, 1] = t * u.y * u.z + s * u.x; this[2, 2] = t * u.z * u.z + c;
            // The center stays where it is: translation = center - R * center.
            ItGeVector3d rc = this * center.asVector();
            return setTranslation(center.asVector() - rc);
        }

        /// <summary>
        /// Reflection in a plane.
        /// </summary>
        public static ItGeMatrix3d mirroring(ItGePlane plane)
        {
            ItGeMatrix3d mat = new ItGeMatrix3d();
            // The linear part is I - 2*n*n^T, and the translation is 2*d*n with d = p.n. Example:
            // the plane z=5 with n=(0,0,1) maps (x,y,z) to (x,y,10-z).
            ItGeVector3d n = plane.normal.normal();
            ItGePoint3d p = plane.pointOnPlane();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    mat[i, j] = (i == j ? 1.0 : 0.0) - 2 * n[i] * n[j];
            double d = p.asVector().dotProduct(n);
            for (int i = 0; i < 3; i++)
                mat[i, 3] = 2 * d * n[i];
            return mat;
        }

        /// <summary>
        /// Reflection in a line (a half turn around it).
        /// </summary>
        public static ItGeMatrix3d mirroring(ItGeLine3d line)
        {
            // A half turn about the line sends each point to its mirror image across that line.
            return rotation(Math.PI, line.direction(), line.pointOnLine());
        }

        /// <summary>
        /// Reflection in a point.
        /// </summary>
        public static ItGeMatrix3d mirroring(ItGePoint3d pnt)
        {
            ItGeMatrix3d mat = new ItGeMatrix3d();
            for (int i = 0; i < 3; i++)
            {
                mat[i, i] = -1.0;
                // Each point p maps to 2*pnt - p.
                mat[i, 3] = 2 * pnt[i];
            }
            return mat;
        }

        /// <summary>
        /// Parallel projection along projectDir onto the plane.
        /// </summary>
        public static ItGeMatrix3d projection(ItGePlane projectionPlane, ItGeVector3d projectDir)
        {
            return new ItGeMatrix3d().setToProjection(projectionPlane, projectDir);
        }

        public ItGeMatrix3d setToProjection(ItGePlane projectionPlane, ItGeVector3d projectDir)
        {
            setToIdentity();
            ItGeVector3d n = projectionPlane.normal.normal();
            double denom = projectDir.dotProduct(n);
            // The zero test uses the tolerant Eq, so a direction almost parallel to the plane also
            // throws.
            if (denom.Eq(0))
                throw new ArgumentException("The projection direction is parallel to the plane", "projectDir");
            // p' = p - dir * ((p - o).n / dir.n)
            double d = projectionPlane.pointOnPlane().asVector().dotProduct(n);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    this[i, j] = (i == j ? 1.0 : 0.0) - projectDir[i] * n[j] / denom;
                this[i, 3] = projectDir[i] * d / denom;
            }
            return this;
        }

        /// <summary>
        /// The matrix that maps the world axes to the given coordinate system.
        /// </summary>
        public ItGeMatrix3d setCoordSystem(ItGePoint3d origin, ItGeVector3d xAxis, ItGeVector3d yAxis, ItGeVector3d zAxis)
        {
            // Columns 0..2 take the axes and column 3 the origin. Local coordinates map to world
            // coordinates.
            setToIdentity();
            for (int i = 0; i < 3; i++)
            {
                this[i, 0] = xAxis[i];
                this[i, 1] = yAxis[i];
                this[i, 2] = zAxis[i];
                this[i, 3] = origin[i];
            }
            return this;
        }

        public void getCoordSystem(out ItGePoint3d origin, out ItGeVector3d xAxis, out ItGeVector3d yAxis, out ItGeVector3d zAxis)
        {
            origin = new ItGePoint3d(this[0, 3], this[1, 3], this[2, 3]);
            xAxis = new ItGeVector3d(this[0, 0], this[1, 0], this[2, 0]);
            yAxis = new ItGeVector3d(this[0, 1], this[1, 1], this[2, 1]);
            zAxis = new ItGeVector3d(this[0, 2], this[1, 2], this[2, 2]);
        }

        /// <summary>
        /// The 2d matrix acting in the plane with the given normal at the given elevation (its
        /// arbitrary-axis coordinate system); normal and elevation become those of the image of
        /// the plane.
        /// </summary>
        public ItGeMatrix2d convertToLocal(ItGeVector3d normal, double elev)
        {
            ItGePlane plane = new ItGePlane(ItGePoint3d.kOrigin + normal.normal() * elev, normal);
            ItGePoint3d origin;
            ItGeVector3d u, v;
            plane.getCoordSystem(out origin, out u, out v);
            ItGeMatrix3d ecs = new ItGeMatrix3d().setCoordSystem(origin, u, v, normal.normal());
            // Conjugating by ecs expresses this transform in the plane's coordinates. Only the x
            // and y rows and columns 0, 1 and 3 are kept, so the z entries are dropped.
            ItGeMatrix3d local = ecs.inverse() * this * ecs;
            ItGeMatrix2d mat2d = new ItGeMatrix2d();
            mat2d[0, 0] = local[0, 0]; mat2d[0, 1] = local[0, 1]; mat2d[0, 2] = local[0, 3];
            mat2d[1, 0] = local[1, 0]; mat2d[1, 1] = local[1, 1]; mat2d[1, 2] = local[1, 3];
            return mat2d;
        }

        #endregion

        #region Algebra

        public double det()
        {
            // The determinant of the 3x3 linear block; the translation column does not affect it.
            return this[0, 0] * (this[1, 1] * this[2, 2] - this[1, 2] * this[2, 1])
                 - this[0, 1] * (this[1, 0] * this[2, 2] - this[1, 2] * this[2, 0])
                 + this[0, 2] * (this[1, 0] * this[2, 1] - this[1, 1] * this[2, 0]);
        }

        public bool isSingular(ItGeTol tol = null)
        {
            // The threshold is equalVector * 1e-6. Example: equalVector 1e-10 treats |det| <=
            // 1e-16 as singular.
            return Math.Abs(det()) <= (tol ?? ItGeContext.Tol).equalVector * 1e-6;
        }

        public ItGeMatrix3d inverse()
        {
            // Works on a copy, so this matrix stays unchanged.
            return new ItGeMatrix3d(this).invert();
        }

        /// <summary>
        /// Inverts in place (Gauss-Jordan with partial pivoting); a singular matrix throws.
        /// </summary>
        public ItGeMatrix3d invert()
        {
            // The augmented matrix [M | I]; once the left half becomes I, the right half holds the
            // inverse.
            double[,] a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                    a[i, j] = this[i, j];
                a[i, 4 + i] = 1.0;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                // Pivoting on the largest magnitude in the column limits rounding growth.
                for (int r = col + 1; r < 4; r++)
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                        pivot = r;
                // Uses a fixed 1e-300 and not isSingular's tolerance, so only nearly exact zero
                // pivots throw.
                if (Math.Abs(a[pivot, col]) < 1e-300)
                    throw new InvalidOperationException("The matrix is singular");
                if (pivot != col)
                    for (int j = 0; j < 8; j++)
                    {
                        double t = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = t;
                    }
                double div = a[col, col];
                for (int j = 0; j < 8; j++)
                    a[col, j] /= div;
                for (int r = 0; r < 4; r++)
                {
                    // Rows that already have zero in this column need no elimination.
                    if (r == col || a[r, col] == 0.0)
                        continue;
                    double f = a[r, col];
                    for (int j = 0; j < 8; j++)
                        a[r, j] -= f * a[col, j];
                }
            }
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    this[i, j] = a[i, 4 + j];
            return this;
        }

        public ItGeMatrix3d transpose()
        {
            ItGeMatrix3d res = new ItGeMatrix3d();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    res[i, j] = this[j, i];
            return res;
        }

        /// <summary>
        /// this = left * this.
        /// </summary>
        public ItGeMatrix3d preMultBy(ItGeMatrix3d leftSide)
        {
            ItGeMatrix3d res = leftSide * this;
            // The product goes into a new matrix first because operator * reads both operands
            // while it fills the result; this also holds when leftSide is this.
            Array.Copy(res.m_entry, m_entry, 16);
            return this;
        }

        /// <summary>
        /// this = this * right.
        /// </summary>
        public ItGeMatrix3d postMultBy(ItGeMatrix3d rightSide)
        {
            ItGeMatrix3d res = this * rightSide;
            Array.Copy(res.m_entry, m_entry, 16);
            return this;
        }

        public bool isEqualTo(ItGeMatrix3d mat, ItGeTol tol = null)
        {
            if (ReferenceEquals(mat, null))
                return false;
            tol = tol ?? ItGeContext.Tol;
            for (int i = 0; i < 16; i++)
                if (!m_entry[i].Eq(mat.m_entry[i], tol.equalVector))
                    return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            return isEqualTo(obj as ItGeMatrix3d);
        }

        public override int GetHashCode()
        {
            // Equality allows a tolerance, so equal matrices can differ in their entries; a
            // constant hash is the only one consistent with that.
            return 0;
        }

        public override string ToString()
        {
            string s = "M(";
            for (int i = 0; i < 4; i++)
                s += (i > 0 ? "; " : "") + Math.Round(this[i, 0], 5) + " " + Math.Round(this[i, 1], 5) + " " + Math.Round(this[i, 2], 5) + " " + Math.Round(this[i, 3], 5);
            return s + ")";
        }

        public static bool operator ==(ItGeMatrix3d mat1, ItGeMatrix3d mat2)
        {
            if (ReferenceEquals(mat1, null) && ReferenceEquals(mat2, null))
                return true;
            if (ReferenceEquals(mat1, null) || ReferenceEquals(mat2, null))
                return false;
            return mat1.isEqualTo(mat2);
        }

        public static bool operator !=(ItGeMatrix3d mat1, ItGeMatrix3d mat2)
        {
            return !(mat1 == mat2);
        }

        public static ItGeMatrix3d operator *(ItGeMatrix3d left, ItGeMatrix3d right)
        {
            ItGeMatrix3d res = new ItGeMatrix3d();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < 4; k++)
                        sum += left[i, k] * right[k, j];
                    res[i, j] = sum;
                }
            return res;
        }

        public static ItGePoint3d operator *(ItGeMatrix3d mat, ItGePoint3d pnt)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
                r[i] = mat[i, 0] * pnt.x + mat[i, 1] * pnt.y + mat[i, 2] * pnt.z + mat[i, 3];
            return new ItGePoint3d(r[0], r[1], r[2]) { reference = pnt.reference };
        }

        public static ItGeVector3d operator *(ItGeMatrix3d mat, ItGeVector3d vec)
        {
            double[] r = new double[3];
            for (int i = 0; i < 3; i++)
                r[i] = mat[i, 0] * vec.x + mat[i, 1] * vec.y + mat[i, 2] * vec.z;
            return new ItGeVector3d(r[0], r[1], r[2]);
        }

        #endregion
    }
}
