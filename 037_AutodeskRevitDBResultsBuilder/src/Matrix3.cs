/*
 * A 3×3 matrix stored as row arrays. It builds rotation matrices, transposes them, and multiplies
 * them with each other and with Vector3 column vectors. Rows filled by RotationByZX form an
 * orthonormal frame, so multiplying a vector by that matrix expresses the vector in the frame, and
 * multiplying by its Transpose maps it back.
 */
using System;
using System.Diagnostics;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    [DebuggerDisplay("[{m_matrix[0][0]}, {m_matrix[0][1]}, {m_matrix[0][2]}] / [{m_matrix[1][0]}, {m_matrix[1][1]}, {m_matrix[1][2]}] / [{m_matrix[2][0]}, {m_matrix[2][1]}, {m_matrix[2][2]}]")]
    class Matrix3
    {
        const int dim = 3;

        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }

        /// <summary>
        /// A new matrix starts all zero. The indexer and every method read and write this array
        /// directly.
        /// </summary>
        public double[][] m_matrix = new double[dim][] { new double[dim], new double[dim], new double[dim] };

        public Matrix3()
        {
        }

        public Matrix3(Matrix3 other)
        {
            for (int iIndexA = 0; iIndexA < dim; iIndexA++)
            {
                for (int iIndexB = 0; iIndexB < dim; iIndexB++)
                {
                    m_matrix[iIndexA][iIndexB] = other.m_matrix[iIndexA][iIndexB];
                }
            }
        }

        public static Matrix3 Identity()
        {
            Matrix3 res = new Matrix3();
            for (int i = 0; i < dim; i++)
            {
                res.m_matrix[i][i] = 1.0;
            }
            return res;
        }

        /// <summary>
        /// Multiplying a vector by this matrix gives x' = cos·x + sin·y and y' = −sin·x + cos·y.
        /// For example, angle π/2 sends (1, 0, 0) to (0, −1, 0), so vectors turn by −angle.
        /// </summary>
        public static Matrix3 RotateZ(double angle)
        {
            Matrix3 mat = Identity();
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            mat.m_matrix[0][0] = cos;
            mat.m_matrix[1][1] = cos;
            mat.m_matrix[0][1] = sin;
            mat.m_matrix[1][0] = -sin;
            return mat;
        }

        /// <summary>
        /// When normal and directionX are parallel or near zero (cross length below 1e-7), the
        /// identity is returned. Otherwise directionX is rebuilt as vecZ × normal, so it ends up
        /// perpendicular to normal even if the input was not. The rows then hold directionX, vecZ
        /// and normal in that order.
        /// </summary>
        public static Matrix3 RotationByZX(Vector3 normal, Vector3 directionX)
        {
            Matrix3 mat = Identity();
            Vector3 vecZ = normal.CrossProduct(directionX);
            double norm = vecZ.Length;
            if (norm >= 1.0E-7)
            {
                normal = normal.Normalize();
                vecZ = vecZ.Normalize();
                directionX = vecZ.CrossProduct(normal);
                mat.m_matrix[0][0] = directionX.X;
                mat.m_matrix[0][1] = directionX.Y;
                mat.m_matrix[0][2] = directionX.Z;
                mat.m_matrix[1][0] = vecZ.X;
                mat.m_matrix[1][1] = vecZ.Y;
                mat.m_matrix[1][2] = vecZ.Z;
                mat.m_matrix[2][0] = normal.X;
                mat.m_matrix[2][1] = normal.Y;
                mat.m_matrix[2][2] = normal.Z;
            }
            return mat;
        }

        /// <summary>
        /// Copies the matrix, then swaps each pair above the diagonal with its mirror. For the
        /// orthonormal matrices built above, the result is the inverse.
        /// </summary>
        public Matrix3 Transpose()
        {
            var res = new Matrix3(this);
            for (int i = 0; i < dim; i++)
            {
                for (int j = i + 1; j < dim; j++)
                {
                    Swap(ref res.m_matrix[i][j], ref res.m_matrix[j][i]);
                }
            }
            return res;
        }

        public double this[int x, int y]
        {
            get
            {
                return m_matrix[x][y];
            }
            set
            {
                m_matrix[x][y] = value;
            }
        }

        /// <summary>
        /// Row i of m1 times column j of m2. The order of the operands changes the result.
        /// </summary>
        public static Matrix3 operator *(Matrix3 m1, Matrix3 m2)
        {
            Matrix3 m = new Matrix3();
            m.m_matrix[0][0] = m1.m_matrix[0][0] * m2.m_matrix[0][0] + m1.m_matrix[0][1] * m2.m_matrix[1][0] + m1.m_matrix[0][2] * m2.m_matrix[2][0];
            m.m_matrix[0][1] = m1.m_matrix[0][0] * m2.m_matrix[0][1] + m1.m_matrix[0][1] * m2.m_matrix[1][1] + m1.m_matrix[0][2] * m2.m_matrix[2][1];
            m.m_matrix[0][2] = m1.m_matrix[0][0] * m2.m_matrix[0][2] + m1.m_matrix[0][1] * m2.m_matrix[1][2] + m1.m_matrix[0][2] * m2.m_matrix[2][2];
            m.m_matrix[1][0] = m1.m_matrix[1][0] * m2.m_matrix[0][0] + m1.m_matrix[1][1] * m2.m_matrix[1][0] + m1.m_matrix[1][2] * m2.m_matrix[2][0];
            m.m_matrix[1][1] = m1.m_matrix[1][0] * m2.m_matrix[0][1] + m1.m_matrix[1][1] * m2.m_matrix[1][1] + m1.m_matrix[1][2] * m2.m_matrix[2][1];
            m.m_matrix[1][2] = m1.m_matrix[1][0] * m2.m_matrix[0][2] + m1.m_matrix[1][1] * m2.m_matrix[1][2] + m1.m_matrix[1][2] * m2.m_matrix[2][2];
            m.m_matrix[2][0] = m1.m_matrix[2][0] * m2.m_matrix[0][0] + m1.m_matrix[2][1] * m2.m_matrix[1][0] + m1.m_matrix[2][2] * m2.m_matrix[2][0];
            m.m_matrix[2][1] = m1.m_matrix[2][0] * m2.m_matrix[0][1] + m1.m_matrix[2][1] * m2.m_matrix[1][1] + m1.m_matrix[2][2] * m2.m_matrix[2][1];
            m.m_matrix[2][2] = m1.m_matrix[2][0] * m2.m_matrix[0][2] + m1.m_matrix[2][1] * m2.m_matrix[1][2] + m1.m_matrix[2][2] * m2.m_matrix[2][2];
            return m;
        }

        /// <summary>
        /// Treats v as a column vector, so each result component is one matrix row dotted with v.
        /// </summary>
        public static Vector3 operator *(Matrix3 m, Vector3 v)
        {
            Vector3 r = new Vector3()
            {
                X = m.m_matrix[0][0] * v.X + m.m_matrix[0][1] * v.Y + m.m_matrix[0][2] * v.Z,
                Y = m.m_matrix[1][0] * v.X + m.m_matrix[1][1] * v.Y + m.m_matrix[1][2] * v.Z,
                Z = m.m_matrix[2][0] * v.X + m.m_matrix[2][1] * v.Y + m.m_matrix[2][2] * v.Z,
            };
            return r;
        }
    }
}
