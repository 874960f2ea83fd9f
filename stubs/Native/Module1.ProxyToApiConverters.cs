// Stand-in for the native converters that 032's managed wrappers call: from the proxy of a native
// object to the public API object over it (document, view, element id, point, transform, color,
// external data and link options), and lists copied between the public API and the proxy layer.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalData;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.ExternalData;

internal unsafe partial class Module1
{
    internal static void ji(DocumentProxy proxy, ref Document document) => document = proxy?.Document;
    internal static void jm(ViewProxy proxy, ref View view) => view = proxy?.View;
    internal static void je(ElementIdProxy proxy, ref ElementId id) => id = proxy == null ? null : new ElementId(proxy.Value);
    internal static void jl(XYZProxy proxy, ref XYZ point) => point = proxy == null ? null : new XYZ(proxy.X, proxy.Y, proxy.Z);

    internal static void jd(TransformProxy proxy, ref Transform transform)
    {
        if (proxy == null)
        {
            transform = null;
            return;
        }
        XYZ origin = null, basisX = null, basisY = null, basisZ = null;
        jl(proxy.Origin, ref origin);
        jl(proxy.BasisX, ref basisX);
        jl(proxy.BasisY, ref basisY);
        jl(proxy.BasisZ, ref basisZ);
        transform = new Transform(Transform.Identity) { Origin = origin, BasisX = basisX, BasisY = basisY, BasisZ = basisZ };
    }

    internal static void jn(ColorProxy proxy, ref Color color) => color = proxy == null ? null : new Color(proxy.Red, proxy.Green, proxy.Blue);
    internal static void jg(ExternalDataTypeProxy proxy, ref ExternalDataType data) => data = proxy == null ? null : new ExternalDataType(proxy);
    internal static void jo(CoordinationModelLinkOptionsProxy proxy, ref CoordinationModelLinkOptions options) => options = proxy == null ? null : new CoordinationModelLinkOptions(proxy);

    /// <summary>A list of ints from the proxy layer to the public API.</summary>
    internal static void iu(IList<int> source, ref IList<int> target, _api_publictype_tag_ilist tag) => target = source?.ToList();
    /// <summary>A list of ints from the public API to the proxy layer.</summary>
    internal static void iv(IList<int> source, ref IList<int> target, _api_publictype_tag_ilist tag) => target = source?.ToList();
    /// <summary>Property descriptions from the public API to the proxy layer.</summary>
    internal static void iw(IList<ExternalDataPropertyInfo> source, ref IList<ExternalDataPropertyInfoProxy> target, _api_publictype_tag_ilist tag) => target = source?.Select(info => info?.getProxy()).ToList();
}
