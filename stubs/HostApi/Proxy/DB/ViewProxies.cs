// Stand-in for the host's proxies over native view, schedule, rendering and image objects that
// 052's converters hand between the native side and the managed side.
namespace Autodesk.Revit.Proxy.DB
{
    internal class ExternalResourceReferenceProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ExternalResourceReferenceProxy() { }
        internal unsafe ExternalResourceReferenceProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ExternalResourceReferenceProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe ExternalResourceReference* getNativeObjectAsExternalResourceReference() => (ExternalResourceReference*)getValidNativeObject();
    }

    internal class ImagePlacementOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ImagePlacementOptionsProxy() { }
        internal unsafe ImagePlacementOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ImagePlacementOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe ImagePlacementOptions* getNativeObjectAsImagePlacementOptions() => (ImagePlacementOptions*)getValidNativeObject();
    }

    internal class ImageTypeOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ImageTypeOptionsProxy() { }
        internal unsafe ImageTypeOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ImageTypeOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsImageTypeOptions
        {
            private readonly void* m_p;
            internal NativeObjectAsImageTypeOptions(void* p) { m_p = p; }
            public static implicit operator ImageTypeOptions*(NativeObjectAsImageTypeOptions o) => (ImageTypeOptions*)o.m_p;
            public static implicit operator long(NativeObjectAsImageTypeOptions o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsImageTypeOptions getNativeObjectAsImageTypeOptions() => new NativeObjectAsImageTypeOptions(getValidNativeObject());
    }

    internal class ImageTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ImageTypeProxy() { }
        internal unsafe ImageTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ImageTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ImageViewProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ImageViewProxy() { }
        internal unsafe ImageViewProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ImageViewProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class PlanViewRangeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PlanViewRangeProxy() { }
        internal unsafe PlanViewRangeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PlanViewRangeProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsPlanViewRange
        {
            private readonly void* m_p;
            internal NativeObjectAsPlanViewRange(void* p) { m_p = p; }
            public static implicit operator PlanViewRange*(NativeObjectAsPlanViewRange o) => (PlanViewRange*)o.m_p;
            public static implicit operator long(NativeObjectAsPlanViewRange o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsPlanViewRange getNativeObjectAsPlanViewRange() => new NativeObjectAsPlanViewRange(getValidNativeObject());
    }

    internal class PlaneProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PlaneProxy() { }
        internal unsafe PlaneProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PlaneProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe global::Native.Plane* getNativeObjectAsPlane() => (global::Native.Plane*)getValidNativeObject();
    }

    internal class RenderingSettingsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected RenderingSettingsProxy() { }
        internal unsafe RenderingSettingsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe RenderingSettingsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsGRenderSettings
        {
            private readonly void* m_p;
            internal NativeObjectAsGRenderSettings(void* p) { m_p = p; }
            public static implicit operator GRenderSettings*(NativeObjectAsGRenderSettings o) => (GRenderSettings*)o.m_p;
            public static implicit operator long(NativeObjectAsGRenderSettings o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsGRenderSettings getNativeObjectAsGRenderSettings() => new NativeObjectAsGRenderSettings(getValidNativeObject());
    }

    internal class ScheduleDefinitionProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ScheduleDefinitionProxy() { }
        internal unsafe ScheduleDefinitionProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ScheduleDefinitionProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ScheduleHeightsOnSheetProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ScheduleHeightsOnSheetProxy() { }
        internal unsafe ScheduleHeightsOnSheetProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ScheduleHeightsOnSheetProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class View3DProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected View3DProxy() { }
        internal unsafe View3DProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe View3DProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ViewDraftingProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewDraftingProxy() { }
        internal unsafe ViewDraftingProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewDraftingProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ViewOrientation3DProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewOrientation3DProxy() { }
        internal unsafe ViewOrientation3DProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewOrientation3DProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsViewOrientation3D
        {
            private readonly void* m_p;
            internal NativeObjectAsViewOrientation3D(void* p) { m_p = p; }
            public static implicit operator global::Native.ViewOrientation3D*(NativeObjectAsViewOrientation3D o) => (global::Native.ViewOrientation3D*)o.m_p;
            public static implicit operator long(NativeObjectAsViewOrientation3D o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsViewOrientation3D getNativeObjectAsViewOrientation3D() => new NativeObjectAsViewOrientation3D(getValidNativeObject());
    }

    internal class ViewPlanProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewPlanProxy() { }
        internal unsafe ViewPlanProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewPlanProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ViewScheduleExportOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewScheduleExportOptionsProxy() { }
        internal unsafe ViewScheduleExportOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewScheduleExportOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsViewScheduleExportOptions
        {
            private readonly void* m_p;
            internal NativeObjectAsViewScheduleExportOptions(void* p) { m_p = p; }
            public static implicit operator ViewScheduleExportOptions*(NativeObjectAsViewScheduleExportOptions o) => (ViewScheduleExportOptions*)o.m_p;
            public static implicit operator long(NativeObjectAsViewScheduleExportOptions o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsViewScheduleExportOptions getNativeObjectAsViewScheduleExportOptions() => new NativeObjectAsViewScheduleExportOptions(getValidNativeObject());
    }

    internal class ViewScheduleProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewScheduleProxy() { }
        internal unsafe ViewScheduleProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewScheduleProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ViewSectionProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewSectionProxy() { }
        internal unsafe ViewSectionProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewSectionProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ViewSheetProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewSheetProxy() { }
        internal unsafe ViewSheetProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewSheetProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ViewportProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ViewportProxy() { }
        internal unsafe ViewportProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ViewportProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsViewport
        {
            private readonly void* m_p;
            internal NativeObjectAsViewport(void* p) { m_p = p; }
            public static implicit operator global::Native.Viewport*(NativeObjectAsViewport o) => (global::Native.Viewport*)o.m_p;
            public static implicit operator long(NativeObjectAsViewport o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsViewport getNativeObjectAsViewport() => new NativeObjectAsViewport(getValidNativeObject());
    }
}
