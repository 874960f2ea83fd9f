using System;

namespace RVT2LMV
{
    /// <summary>
    /// Three floats: a point or a vector of the viewer package.
    /// </summary>
    public class Float3
    {
        private readonly float[] m_values = new float[3];

        public Float3(float x, float y, float z)
        {
            Set(x, y, z);
        }

        public float Get(int index)
        {
            return m_values[index];
        }

        public void Set(float x, float y, float z)
        {
            m_values[0] = x;
            m_values[1] = y;
            m_values[2] = z;
        }
    }
}
