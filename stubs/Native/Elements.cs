// Stand-in for the native core's elements and element-like objects that 052 wraps.
namespace Native
{
    /// <summary>Native element type; in this namespace so that it does not hide the host's ElementType.</summary>
    internal struct ElementType
    {
        private long m_data;
    }

    internal struct CopyPasteOptions
    {
        private long m_data;
    }

    internal struct DatumPlane
    {
        private long m_data;
    }

    internal struct ElementIntersectsSolidFilter
    {
        private long m_data;
    }

    internal struct Grid
    {
        private long m_data;
    }

    internal struct Instance
    {
        private long m_data;
    }

    internal struct ProjectPosition
    {
        private long m_data;
    }
}
internal struct CurveElementFilter
{
    private long m_data;
}

internal struct DatasmithRevitExporterOptions
{
    private long m_data;
}

internal struct ElementIntersectsElementFilter
{
    private long m_data;
}

internal struct ElementIntersectsFilter
{
    private long m_data;
}

internal struct ExtrusionElem
{
    private long m_data;
}

internal struct FaceSplitter
{
    private long m_data;
}

internal struct FamilyGeomCombination
{
    private long m_data;
}

internal struct GenSweep
{
    private long m_data;
}

internal struct GeoLocation
{
    private long m_data;
}

internal struct GeoSite
{
    private long m_data;
}

internal struct GridAttributes
{
    private long m_data;
}

internal struct GridChain
{
    private long m_data;
}

internal struct HVACLoadBuildingTypeElem
{
    private long m_data;
}

internal struct HVACLoadScheduleElem
{
    private long m_data;
}

internal struct HVACLoadSpaceTypeElem
{
    private long m_data;
}

internal struct HVACLoadTypeElem
{
    private long m_data;
}

internal struct IExternalDataManagerServer
{
    private long m_data;
}

internal struct ImportInstance
{
    private long m_data;
}

internal struct InsertableObj
{
    private long m_data;
}

internal struct LevelAssociationCell
{
    private long m_data;
}

internal struct LevelAttributes
{
    private long m_data;
}

internal struct PortCode
{
    private long m_data;
}

internal struct RoutePin
{
    private long m_data;
}

internal struct Structure
{
    private long m_data;
}

internal struct WeakObjectReference
{
    private long m_data;
}
