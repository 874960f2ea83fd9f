using System.Collections.Generic;

namespace JointDesignUtils
{
    /// <summary>A list of distances indexed like an array that grows when a value is set past its end.</summary>
    public class DistanceList
    {
        private readonly List<double> m_values = new List<double>();

        public DistanceList(int count = 0)
        {
            for (int i = 0; i < count; i++)
                m_values.Add(0);
        }

        public int Length => m_values.Count;

        public double this[int index]
        {
            get { return index < m_values.Count ? m_values[index] : 0; }
            set
            {
                while (m_values.Count <= index)
                    m_values.Add(0);
                m_values[index] = value;
            }
        }

        public double Sum(int from, int count)
        {
            double sum = 0;
            for (int i = from; i < from + count; i++)
                sum += this[i];
            return sum;
        }
    }

    /// <summary>The hole of each connected part of a bolt pattern: slot lengths and offsets (0 = round hole).</summary>
    public class BoltHoles
    {
        public DistanceList HorizLength = new DistanceList(2);
        public DistanceList HorizOffset = new DistanceList(2);
        public DistanceList VertLength = new DistanceList(2);
        public DistanceList VertOffset = new DistanceList(2);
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
        /// <summary>Vertical edge distances (top, bottom) and horizontal ones (left, right).</summary>
        public double evT, evB, ehL, ehR;
        public double MinSpacing, MaxSpacing;
        public DistanceList IntermedDistRows;
        public DistanceList IntermedDistCols;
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
            IntermedDistRows = new DistanceList(rows);
            IntermedDistCols = new DistanceList(columns);
        }

        /// <summary>The distance between the first and last rows.</summary>
        public double VertLength => nv > 1 ? IntermedDistRows.Sum(0, nv - 1) : 0;
        /// <summary>The distance between the first and last columns.</summary>
        public double HorizLength => nh > 1 ? IntermedDistCols.Sum(0, nh - 1) : 0;
        /// <summary>The mean row spacing.</summary>
        public double sv => nv > 1 ? VertLength / (nv - 1) : 0;
        /// <summary>The mean column spacing.</summary>
        public double sh => nh > 1 ? HorizLength / (nh - 1) : 0;
        /// <summary>The pattern's height with its vertical edge distances.</summary>
        public double TotalVerticalLength => VertLength + evT + evB;
        /// <summary>The pattern's width with its horizontal edge distances.</summary>
        public double TotalHorizontalLength => HorizLength + ehL + ehR;
        public int BoltCount => nv * nh;
    }
}
