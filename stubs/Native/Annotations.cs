// Stand-in for the native core's annotation objects: dimensions and their options, leaders, tags,
// label and format options, multi-reference annotations, filled regions.
internal struct DiameterDimensionGeometryOptions
{
    private long m_data;
}

internal struct DimensionEqualityLabelFormatting
{
    private long m_data;
}

internal struct DimensionGeometryOptions
{
    private long m_data;
}

internal struct DimensionStyle
{
    private long m_data;
}

internal struct FilledRegion
{
    private long m_data;
}

internal struct FilledRegionAttributes
{
    private long m_data;
}

internal struct LineAndTextAttrSymbol
{
    private long m_data;
}

internal struct LinearDimString
{
    private long m_data;
}

internal struct LinearDimensionGeometryOptions
{
    private long m_data;
}

internal struct LossFactor
{
    private long m_data;
}

internal struct MultiReferenceAnnotation
{
    private long m_data;
}

internal struct MultiReferenceAnnotationOptions
{
    private long m_data;
}

internal struct MultiReferenceAnnotationType
{
    private long m_data;
}

internal struct OrdinateDimSetting
{
    private long m_data;
}
namespace Native
{
    internal struct Dimension
    {
        private long m_data;
    }

    internal struct ForgeTypeId
    {
        private long m_data;
    }

    internal struct FormatOptions
    {
        private long m_data;
    }

    internal struct IndependentTag
    {
        private long m_data;
    }

    internal struct Leader
    {
        private long m_data;
    }
}
