// Stand-in for the host's proxies over the other native DB objects that 052's converters hand
// between the native side and the managed side.
namespace Autodesk.Revit.Proxy.DB
{
    internal class BoundingBoxXYZProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected BoundingBoxXYZProxy() { }
        internal unsafe BoundingBoxXYZProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe BoundingBoxXYZProxy(void* pNativeObj) : base(pNativeObj, false) { }
        /// <summary>The native object as the converters take it: a pointer or its address.</summary>
        internal unsafe struct NativeObjectAsBoundedSpace
        {
            private readonly void* m_p;
            internal NativeObjectAsBoundedSpace(void* p) { m_p = p; }
            public static implicit operator BoundedSpace*(NativeObjectAsBoundedSpace o) => (BoundedSpace*)o.m_p;
            public static implicit operator long(NativeObjectAsBoundedSpace o) => (long)o.m_p;
        }
        internal unsafe NativeObjectAsBoundedSpace getNativeObjectAsBoundedSpace() => new NativeObjectAsBoundedSpace(getValidNativeObject());
    }

    internal class CopyPasteOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CopyPasteOptionsProxy() { }
        internal unsafe CopyPasteOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CopyPasteOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe global::Native.CopyPasteOptions* getNativeObjectAsCopyPasteOptions() => (global::Native.CopyPasteOptions*)getValidNativeObject();
    }

    internal class CurveProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected CurveProxy() { }
        internal unsafe CurveProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe CurveProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsConstGCurve() => (long)getValidNativeObject();
    }

    internal class DiameterDimensionGeometryOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected DiameterDimensionGeometryOptionsProxy() { }
        internal unsafe DiameterDimensionGeometryOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe DiameterDimensionGeometryOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ExtrusionProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ExtrusionProxy() { }
        internal unsafe ExtrusionProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ExtrusionProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class GenericFormProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected GenericFormProxy() { }
        internal unsafe GenericFormProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe GenericFormProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class GeomCombinationProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected GeomCombinationProxy() { }
        internal unsafe GeomCombinationProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe GeomCombinationProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class GridTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected GridTypeProxy() { }
        internal unsafe GridTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe GridTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ImportInstanceProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ImportInstanceProxy() { }
        internal unsafe ImportInstanceProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ImportInstanceProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class IndependentTagProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected IndependentTagProxy() { }
        internal unsafe IndependentTagProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe IndependentTagProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class InsertableObjectProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected InsertableObjectProxy() { }
        internal unsafe InsertableObjectProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe InsertableObjectProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LevelAssociationDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LevelAssociationDataProxy() { }
        internal unsafe LevelAssociationDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LevelAssociationDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LevelProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LevelProxy() { }
        internal unsafe LevelProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LevelProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsLevel() => (long)getValidNativeObject();
    }

    internal class LevelTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LevelTypeProxy() { }
        internal unsafe LevelTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LevelTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LinearDimensionGeometryOptionsProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LinearDimensionGeometryOptionsProxy() { }
        internal unsafe LinearDimensionGeometryOptionsProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LinearDimensionGeometryOptionsProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class LinearDimensionProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected LinearDimensionProxy() { }
        internal unsafe LinearDimensionProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe LinearDimensionProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class Path3dProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected Path3dProxy() { }
        internal unsafe Path3dProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe Path3dProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class PointLocationOnCurveProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected PointLocationOnCurveProxy() { }
        internal unsafe PointLocationOnCurveProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe PointLocationOnCurveProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class ReferenceProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ReferenceProxy() { }
        internal unsafe ReferenceProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ReferenceProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsConstPick() => (long)getValidNativeObject();
        internal unsafe long getNativeObjectAsPick() => (long)getValidNativeObject();
    }
}
namespace Autodesk.Revit.Proxy.DB.Structure
{
    internal class ToleranceParamProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ToleranceParamProxy() { }
        internal unsafe ToleranceParamProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ToleranceParam* getNativeObjectAsToleranceParam() => (ToleranceParam*)getValidNativeObject();
    }
}
