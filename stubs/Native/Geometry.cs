// Stand-in for the native core's geometry objects (nodes, lines, solids, planes, transforms, paths)
// and the validation of curve loops.
internal struct BoundaryValidation
{
    private long m_data;
}

internal struct BoundedSpace
{
    private long m_data;
}

internal struct GBRep
{
    private long m_data;
}

internal struct GLine
{
    private long m_data;
}

internal struct GNode
{
    private long m_data;
}

internal struct Path3d
{
    private long m_data;
}

internal struct PointCloudFilter
{
    private long m_data;
}

internal struct PointCloudInstance
{
    private long m_data;
}

internal struct PointCloudType
{
    private long m_data;
}

internal struct PointLocationOnCurve
{
    private long m_data;
}

internal struct ToleranceParam
{
    private long m_data;
}

internal struct ValidateCurveLoopsOptions
{
    private long m_data;
}
namespace Native
{
    internal struct Plane
    {
        private long m_data;
    }
}
