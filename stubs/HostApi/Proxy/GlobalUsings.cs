// Build glue for the proxy layer: the native modules (Module1) name the conversion parameter types
// from the global namespace, where the native core declares them for every module.
global using ManagedProxyToNativeParameter = Autodesk.Revit.Proxy.ManagedProxyToNativeParameter;
global using ManagedProxyToNativeOption = Autodesk.Revit.Proxy.ManagedProxyToNativeOption;
