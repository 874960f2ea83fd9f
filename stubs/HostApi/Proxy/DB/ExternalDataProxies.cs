// Stand-in for the host's proxies of external data types (Autodesk.Revit.Proxy.DB): the proxies over
// the native external data, its property descriptions, status, link options and failure resolution,
// and the proxy-layer interfaces through which the native side calls an external data type server
// and a generic repository helper server.
using System.Collections.Generic;

namespace Autodesk.Revit.Proxy.DB
{
    internal class ExternalDataTypeProxy
    {
    }

    internal class ExternalDataPropertyInfoProxy
    {
    }

    internal class ExternalDataTypeServerFailureResolutionProxy
    {
    }

    /// <summary>The status of external data as the native side keeps it.</summary>
    internal struct ExternalDataTypeStatusProxy
    {
        internal ExternalDataTypeStatusProxy(Autodesk.Revit.DB.ExternalDataTypeStatus status) { Status = status; }
        internal Autodesk.Revit.DB.ExternalDataTypeStatus Status { get; }

        public static implicit operator ExternalDataTypeStatusProxy(Autodesk.Revit.DB.ExternalDataTypeStatus status) => new ExternalDataTypeStatusProxy(status);
    }

    /// <summary>The members are the values the native side gives (none is named by the callers).</summary>
    internal enum DisplayStyleProxy { }

    /// <summary>The calls the native side makes on an external data type server.</summary>
    internal interface IExternalDataTypeServerBase
    {
        ExternalDataTypeProxy GetNewExternalDataType(DocumentProxy doc, string filePath, ExternalData.CoordinationModelLinkOptionsProxy linkOptions, TransformProxy initialTrf);
        OutlineProxy GetOutline(DocumentProxy doc, ViewProxy view, ExternalDataTypeProxy data);
        IList<int> PickPoint(DocumentProxy doc, ViewProxy view, ExternalDataTypeProxy data, ElementIdProxy handleInstanceId, int xCoord, int yCoord, double pickEps);
        string GetParameterValue(ExternalDataTypeProxy data, int objectKey, string paramCategory, string paramInternalName);
    }
}

namespace Autodesk.Revit.Proxy.DB.ExternalData
{
    internal class CoordinationModelLinkOptionsProxy
    {
    }
}

namespace Autodesk.Revit.Proxy.DB.ExternalService
{
    /// <summary>The calls the native side makes on a generic repository helper server.</summary>
    internal interface IGenericRepoHelperServerBase
    {
        void Undo(DocumentProxy doc, System.Guid id);
        void Redo(DocumentProxy doc, System.Guid id);
    }
}
