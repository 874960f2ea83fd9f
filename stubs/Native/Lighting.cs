// Stand-in for the native core's lighting objects: light shapes, distributions, initial colors and
// intensities, light families, types and groups.
internal struct CircleLightShape
{
    private long m_data;
}

internal struct CustomInitialColor
{
    private long m_data;
}

internal struct HemisphericalLightDistribution
{
    private long m_data;
}

internal struct InitialColor
{
    private long m_data;
}

internal struct InitialFluxIntensity
{
    private long m_data;
}

internal struct InitialIlluminanceIntensity
{
    private long m_data;
}

internal struct InitialIntensity
{
    private long m_data;
}

internal struct InitialLuminousIntensity
{
    private long m_data;
}

internal struct InitialWattageIntensity
{
    private long m_data;
}

internal struct LightDistribution
{
    private long m_data;
}

internal struct LightDistributionWeakPointer
{
    private long m_data;
}

internal struct LightFamily
{
    private long m_data;
}

internal struct LightGroupManager
{
    private long m_data;
}

internal struct LightGroupProxy
{
    private long m_data;
}

internal struct LightType
{
    private long m_data;
}

internal struct LineLightShape
{
    private long m_data;
}

internal struct PhotometricWebLightDistribution
{
    private long m_data;
}

internal struct PointLightShape
{
    private long m_data;
}

internal struct PresetInitialColor
{
    private long m_data;
}
namespace Native
{
    internal struct LightShape
    {
        private long m_data;
    }
}
