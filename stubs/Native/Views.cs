// Stand-in for the native core's views, viewports, schedules, rendering settings and images.
internal struct DBView3d
{
    private long m_data;
}

internal struct DBViewAnonDrafting
{
    private long m_data;
}

internal struct DBViewDrafting
{
    private long m_data;
}

internal struct DBViewPlan
{
    private long m_data;
}

internal struct DBViewRendering
{
    private long m_data;
}

internal struct DBViewSchedule
{
    private long m_data;
}

internal struct DBViewSection
{
    private long m_data;
}

internal struct ExternalResourceReference
{
    private long m_data;
}

internal struct GRenderSettings
{
    private long m_data;
}

internal struct ImageInstance
{
    private long m_data;
}

internal struct ImagePlacementOptions
{
    private long m_data;
}

internal struct ImageSymbol
{
    private long m_data;
}

internal struct ImageTypeOptions
{
    private long m_data;
}

internal struct PlanViewRange
{
    private long m_data;
}

internal struct ScheduleFieldWeakPointer
{
    private long m_data;
}

internal struct ScheduleHeightsOnSheet
{
    private long m_data;
}

internal struct ScheduleHeightsOnSheetHandle
{
    private long m_data;
}

internal struct ScheduleItem
{
    private long m_data;
}

internal struct ScheduleSchema
{
    private long m_data;
}

internal struct ViewScheduleExportOptions
{
    private long m_data;
}
namespace Native
{
    internal struct ScheduleField
    {
        private long m_data;
    }

    internal struct ViewOrientation3D
    {
        private long m_data;
    }

    internal struct Viewport
    {
        private long m_data;
    }
}
