using System;
using System.Runtime.InteropServices;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Marshalling helpers: a point or vector laid out as doubles in unmanaged memory, handed to
    /// the native calls as IntPtr. Built from a managed value they own (and free) their block;
    /// built from an IntPtr they only read the native value.
    /// </summary>
    public abstract class ItGeAltBase : IDisposable
    {
        private IntPtr m_ptr;
        private bool m_owned;
        private readonly int m_count;

        protected ItGeAltBase(int count, params double[] values)
        {
            m_count = count;
            m_ptr = Marshal.AllocHGlobal(sizeof(double) * count);
            m_owned = true;
            Marshal.Copy(values, 0, m_ptr, count);
        }

        protected ItGeAltBase(int count, IntPtr ptr)
        {
            m_count = count;
            m_ptr = ptr;
            m_owned = false;
        }

        ~ItGeAltBase()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (m_owned && m_ptr != IntPtr.Zero)
                Marshal.FreeHGlobal(m_ptr);
            m_ptr = IntPtr.Zero;
            m_owned = false;
        }

        public bool Ok
        {
            get { return m_ptr != IntPtr.Zero; }
        }

        protected double get(int index)
        {
            if (!Ok)
                throw new NullReferenceException("The value is not initialized");
            double[] vals = new double[1];
            Marshal.Copy(m_ptr + index * sizeof(double), vals, 0, 1);
            return vals[0];
        }

        protected void put(int index, double value)
        {
            if (!Ok)
                throw new NullReferenceException("The value is not initialized");
            Marshal.Copy(new[] { value }, 0, m_ptr + index * sizeof(double), 1);
        }

        public static implicit operator IntPtr(ItGeAltBase alt)
        {
            return ReferenceEquals(alt, null) ? IntPtr.Zero : alt.m_ptr;
        }
    }

    public class ItGePoint2dAlt : ItGeAltBase
    {
        public ItGePoint2dAlt(ItGePoint2d pnt) : base(2, pnt.x, pnt.y) { }
        public ItGePoint2dAlt(IntPtr ptr) : base(2, ptr) { }
        public double x { get { return get(0); } set { put(0, value); } }
        public double y { get { return get(1); } set { put(1, value); } }
    }

    public class ItGeVector2dAlt : ItGeAltBase
    {
        public ItGeVector2dAlt(ItGeVector2d vec) : base(2, vec.x, vec.y) { }
        public ItGeVector2dAlt(IntPtr ptr) : base(2, ptr) { }
        public double x { get { return get(0); } set { put(0, value); } }
        public double y { get { return get(1); } set { put(1, value); } }
    }

    public class ItGePoint3dAlt : ItGeAltBase
    {
        public ItGePoint3dAlt(ItGePoint3d pnt) : base(3, pnt.x, pnt.y, pnt.z) { }
        public ItGePoint3dAlt(IntPtr ptr) : base(3, ptr) { }
        public double x { get { return get(0); } set { put(0, value); } }
        public double y { get { return get(1); } set { put(1, value); } }
        public double z { get { return get(2); } set { put(2, value); } }
    }

    public class ItGeVector3dAlt : ItGeAltBase
    {
        public ItGeVector3dAlt(ItGeVector3d vec) : base(3, vec.x, vec.y, vec.z) { }
        public ItGeVector3dAlt(IntPtr ptr) : base(3, ptr) { }
        public double x { get { return get(0); } set { put(0, value); } }
        public double y { get { return get(1); } set { put(1, value); } }
        public double z { get { return get(2); } set { put(2, value); } }
    }
}
