using System;
using System.Linq;

namespace JointDesignUtils
{
    /// <summary>The hole of each connected part (at most three layers) of a bolt pattern: slot lengths and offsets (0 = round hole).</summary>
    public class BoltHoles
    {
        public double[] HorizLength = new double[3];
        public double[] HorizOffset = new double[3];
        public double[] VertLength = new double[3];
        public double[] VertOffset = new double[3];
    }

    /// <summary>
    /// A rectangular bolt pattern: nv rows by nh columns, the distances between rows and columns, the
    /// edge distances (top, bottom, left, right), the bolt diameter and the holes.
    /// </summary>
    public class RectangularBoltPattern
    {
        public DesignSystem DesignSystem;
        public int nv;
        public int nh;
        public double BoltDiameter;
        public int BoltShape;
        public bool WasherUnderHead;
        public bool WasherUnderNut;
        public double MinSpacing, MaxSpacing;
        /// <summary>
        /// The distances along the rows (columns): slot 0 the first edge distance, slots 1 to n-1
        /// the spacings, slot n the last edge distance.
        /// </summary>
        public double[] IntermedDistRows;
        /// <summary>The vertical edge distances, top and bottom: the first and last row slots, which the callers set under either name.</summary>
        public double evT { get => IntermedDistRows[0]; set => IntermedDistRows[0] = value; }
        public double evB { get => IntermedDistRows[IntermedDistRows.Length - 1]; set => IntermedDistRows[IntermedDistRows.Length - 1] = value; }
        public double[] IntermedDistCols;
        /// <summary>The horizontal edge distances, left and right: the first and last column slots, which the callers set under either name.</summary>
        public double ehL { get => IntermedDistCols[0]; set => IntermedDistCols[0] = value; }
        public double ehR { get => IntermedDistCols[IntermedDistCols.Length - 1]; set => IntermedDistCols[IntermedDistCols.Length - 1] = value; }
        public BoltHoles Hole = new BoltHoles();

        public RectangularBoltPattern(DesignSystem designSystem, int rows, int columns, double boltDiameter, int boltShape)
            : this(designSystem, rows, columns, boltDiameter, boltShape, false, false)
        {
        }

        public RectangularBoltPattern(DesignSystem designSystem, int rows, int columns, double boltDiameter, int boltShape, bool washerUnderHead, bool washerUnderNut)
        {
            DesignSystem = designSystem;
            nv = rows;
            nh = columns;
            BoltDiameter = boltDiameter;
            BoltShape = boltShape;
            WasherUnderHead = washerUnderHead;
            WasherUnderNut = washerUnderNut;
            IntermedDistRows = new double[Math.Max(rows, 0) + 1];
            IntermedDistCols = new double[Math.Max(columns, 0) + 1];
        }

        /// <summary>The distance between the first and last rows.</summary>
        public double VertLength => Spacings(IntermedDistRows, nv);
        /// <summary>The distance between the first and last columns.</summary>
        public double HorizLength => Spacings(IntermedDistCols, nh);

        private static double Spacings(double[] distances, int count)
        {
            double sum = 0;
            for (int i = 1; i < count && i < distances.Length; i++)
                sum += distances[i];
            return sum;
        }
        /// <summary>The mean row spacing.</summary>
        public double sv => nv > 1 ? VertLength / (nv - 1) : 0;
        /// <summary>The mean column spacing.</summary>
        public double sh => nh > 1 ? HorizLength / (nh - 1) : 0;
        /// <summary>The pattern's height with its vertical edge distances: all the row slots, which a welded leg's pattern keeps when its rows are set to 0.</summary>
        public double TotalVerticalLength => IntermedDistRows.Sum();
        /// <summary>The pattern's width with its horizontal edge distances.</summary>
        public double TotalHorizontalLength => HorizLength + ehL + ehR;
        public int BoltCount => nv * nh;
    }
}
