// Stand-in for the host's proxies over the native structural and steel-connection service data
// (framing profiles, holes, connection parameters, ranges, providers, types, sections) that 039's
// converters hand between the native side and the managed side.
namespace Autodesk.Revit.Proxy.DB.Structure
{
    internal class BeamSystemProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected BeamSystemProxy() { }
        internal unsafe BeamSystemProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe BeamSystemProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class BeamSystemTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected BeamSystemTypeProxy() { }
        internal unsafe BeamSystemTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe BeamSystemTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class FramingProfileServiceDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected FramingProfileServiceDataProxy() { }
        internal unsafe FramingProfileServiceDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe FramingProfileServiceDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsFramingProfileServiceData() => (long)getValidNativeObject();
    }

    internal class HoleDefinitionServiceDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected HoleDefinitionServiceDataProxy() { }
        internal unsafe HoleDefinitionServiceDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe HoleDefinitionServiceDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsHoleDefinitionServiceData() => (long)getValidNativeObject();
    }

    internal class HubProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected HubProxy() { }
        internal unsafe HubProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe HubProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class SpanDirectionSymbolProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected SpanDirectionSymbolProxy() { }
        internal unsafe SpanDirectionSymbolProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe SpanDirectionSymbolProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class StructuralSectionsServiceDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected StructuralSectionsServiceDataProxy() { }
        internal unsafe StructuralSectionsServiceDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe StructuralSectionsServiceDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsStructuralSectionsServiceData() => (long)getValidNativeObject();
    }
}
namespace Autodesk.Revit.Proxy.DB.Steel
{
    internal class ModifyConnectionParametersServiceDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ModifyConnectionParametersServiceDataProxy() { }
        internal unsafe ModifyConnectionParametersServiceDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ModifyConnectionParametersServiceDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsModifyConnectionParametersServiceData() => (long)getValidNativeObject();
    }

    internal class ModifyConnectionRangesServiceDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected ModifyConnectionRangesServiceDataProxy() { }
        internal unsafe ModifyConnectionRangesServiceDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe ModifyConnectionRangesServiceDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsModifyConnectionRangesServiceData() => (long)getValidNativeObject();
    }

    internal class SteelElementPropertiesProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected SteelElementPropertiesProxy() { }
        internal unsafe SteelElementPropertiesProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe SteelElementPropertiesProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class SteelProxyElementProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected SteelProxyElementProxy() { }
        internal unsafe SteelProxyElementProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe SteelProxyElementProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class StructuralConnectionApprovalTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected StructuralConnectionApprovalTypeProxy() { }
        internal unsafe StructuralConnectionApprovalTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe StructuralConnectionApprovalTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
    }

    internal class StructuralConnectionHandlerProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected StructuralConnectionHandlerProxy() { }
        internal unsafe StructuralConnectionHandlerProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe StructuralConnectionHandlerProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsStructuralConnectionHandler() => (long)getValidNativeObject();
    }

    internal class StructuralConnectionMatchTypeProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected StructuralConnectionMatchTypeProxy() { }
        internal unsafe StructuralConnectionMatchTypeProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe StructuralConnectionMatchTypeProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsStructuralConnectionMatchType() => (long)getValidNativeObject();
    }

    internal class StructuralConnectionTypeInfoDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected StructuralConnectionTypeInfoDataProxy() { }
        internal unsafe StructuralConnectionTypeInfoDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe StructuralConnectionTypeInfoDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsStructuralConnectionTypeInfoData() => (long)getValidNativeObject();
    }

    internal class StructuralConnectionsProviderDataProxy : global::Autodesk.Revit.Proxy.DB.APIObjectProxy
    {
        protected StructuralConnectionsProviderDataProxy() { }
        internal unsafe StructuralConnectionsProviderDataProxy(void* pNativeObj, bool owned) : base(pNativeObj, owned) { }
        internal unsafe StructuralConnectionsProviderDataProxy(void* pNativeObj) : base(pNativeObj, false) { }
        internal unsafe long getNativeObjectAsStructuralConnectionsProviderData() => (long)getValidNativeObject();
    }
}
