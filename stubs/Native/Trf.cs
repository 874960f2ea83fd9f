// Stand-in for the native core's transform (Trf): origin and the three basis vectors, 12 doubles.
internal unsafe struct Trf
{
    internal fixed double m_values[12];
}
