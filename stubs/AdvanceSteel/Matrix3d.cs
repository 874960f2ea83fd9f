// Stand-in for the steel engine's 3D transformation (Autodesk.AdvanceSteel.Geometry.Matrix3d): an
// affine 4x4 matrix with coordinate-system alignment, doing real math.
using System;

namespace Autodesk.AdvanceSteel.Geometry
{
    [Serializable]
    public class Matrix3d
    {
        internal readonly double[,] m = new double[4, 4];

        public Matrix3d() { for (int i = 0; i < 4; i++) m[i, i] = 1; }

        /// <summary>The matrix from the system (origin, x, y, z) to world coordinates.</summary>
        public Matrix3d SetCoordSystem(Point3d origin, Vector3d x, Vector3d y, Vector3d z)
        {
            double[][] cols = { new[] { x.x, x.y, x.z }, new[] { y.x, y.y, y.z }, new[] { z.x, z.y, z.z }, new[] { origin.x, origin.y, origin.z } };
            for (int c = 0; c < 4; c++)
            {
                for (int i = 0; i < 3; i++)
                    m[i, c] = cols[c][i];
                m[3, c] = c == 3 ? 1 : 0;
            }
            return this;
        }

        /// <summary>Reads the system this matrix maps to world coordinates.</summary>
        public void GetCoordSystem(out Point3d origin, out Vector3d x, out Vector3d y, out Vector3d z)
        {
            origin = new Point3d(m[0, 3], m[1, 3], m[2, 3]);
            x = new Vector3d(m[0, 0], m[1, 0], m[2, 0]);
            y = new Vector3d(m[0, 1], m[1, 1], m[2, 1]);
            z = new Vector3d(m[0, 2], m[1, 2], m[2, 2]);
        }

        /// <summary>The matrix that takes the first system onto the second.</summary>
        public Matrix3d SetToAlignCoordSys(Point3d fromOrigin, Vector3d fromX, Vector3d fromY, Vector3d fromZ, Point3d toOrigin, Vector3d toX, Vector3d toY, Vector3d toZ)
        {
            Matrix3d from = new Matrix3d().SetCoordSystem(fromOrigin, fromX, fromY, fromZ);
            Matrix3d to = new Matrix3d().SetCoordSystem(toOrigin, toX, toY, toZ);
            // The from-system is orthonormal: its inverse is the transpose of the rotation with the moved origin.
            Matrix3d inv = new Matrix3d();
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    inv.m[i, j] = from.m[j, i];
            for (int i = 0; i < 3; i++)
                inv.m[i, 3] = -(inv.m[i, 0] * from.m[0, 3] + inv.m[i, 1] * from.m[1, 3] + inv.m[i, 2] * from.m[2, 3]);
            return to.Multiply(inv);
        }

        public Matrix3d Multiply(Matrix3d other)
        {
            var r = new Matrix3d();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++)
                        s += m[i, k] * other.m[k, j];
                    r.m[i, j] = s;
                }
            return r;
        }

        public Point3d Transform(Point3d p) => new Point3d(
            m[0, 0] * p.x + m[0, 1] * p.y + m[0, 2] * p.z + m[0, 3],
            m[1, 0] * p.x + m[1, 1] * p.y + m[1, 2] * p.z + m[1, 3],
            m[2, 0] * p.x + m[2, 1] * p.y + m[2, 2] * p.z + m[2, 3]);
    }
}
