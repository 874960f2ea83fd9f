// Stand-in for the host API's external data types (Autodesk.Revit.DB): the data a plug-in's
// IExternalDataTypeServer keeps for a link of external data (such as a coordination model), the
// description of one of its properties, its status and display style, and the server interface
// itself, whose calls the native side makes through IExternalDataTypeServerManagedWrapper.
using System.Collections.Generic;
using Autodesk.Revit.DB.ExternalData;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB
{
    public class ExternalDataType : APIObject
    {
        internal readonly ExternalDataTypeProxy m_proxy;

        internal ExternalDataType(ExternalDataTypeProxy proxy) : base(proxy) { m_proxy = proxy; }
    }

    public class ExternalDataPropertyInfo : APIObject
    {
        internal ExternalDataPropertyInfo(ExternalDataPropertyInfoProxy proxy) : base(proxy) { }

        internal new ExternalDataPropertyInfoProxy getProxy() => (ExternalDataPropertyInfoProxy)base.getProxy();
    }

    /// <summary>The members are the values the native side gives (none is named by the callers).</summary>
    public enum ExternalDataTypeStatus { }

    /// <summary>The members are the values the native side gives (none is named by the callers).</summary>
    public enum DisplayStyle { Undefined = -1, Wireframe = 0, HLR = 1, Shading = 2, ShadingWithEdges = 3, Rendering = 4, Realistic = 5, FlatColors = 6, RealisticWithEdges = 7 }

    public interface IExternalDataTypeServer : IExternalServer
    {
        IList<ExternalDataPropertyInfo> GetTypePropertiesNames();
        ExternalDataType GetNewExternalDataType(Document doc, string filePath, CoordinationModelLinkOptions linkOptions, Transform initialTrf);
        ExternalDataType GetNewExternalDataType(Document doc, string accountId, string projectId, string fileId, string viewName, CoordinationModelLinkOptions linkOptions, Transform initialTrf, out string exceptionMessage);
        ExternalDataType GetNewExternalDataType(Document doc, bool isLocal, ExternalDataType curData);
        void DataRemoved(Document doc, ExternalDataType data);
        void Draw(Document doc, View view, DisplayStyle displayStyle, ExternalDataType data, ElementId handleInstanceId);
        Outline GetOutline(Document doc, View view, ExternalDataType data);
        ExternalDataTypeStatus GetStatus(Document doc, ElementId handleTypeId, ExternalDataType data);
        ExternalDataType GetLatestExternalData(ElementId handleTypeId, ExternalDataType data);
        void RequestUpdateToLatestExternalData(Document doc, ElementId handleTypeId, ExternalDataType data);
        bool UpdateToLatestExternalData(Document doc, ElementId handleTypeId, ExternalDataType data);
        void DataUnloaded(Document doc, ElementId handleTypeId, ExternalDataType data);
        void DataReloaded(Document doc, ElementId handleTypeId, ExternalDataType curData, ExternalDataType newData);
        IList<int> PickPoint(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, int xCoord, int yCoord, double pickEps);
        IList<int> PickBox(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, int xCoordMin, int yCoordMin, int xCoordMax, int yCoordMax);
        bool OverrideGraphicsColor(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, IList<int> objectIds, Color color);
        IList<ExternalDataPropertyInfo> GetAllParameters(ExternalDataType data);
        bool ResetGraphicsColorOverride(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, IList<int> objectIds);
        bool Selected(bool selected, Document doc, ExternalDataType data, ElementId handleInstanceId, IList<int> objectIds);
        bool Preselected(bool preselected, Document doc, View view, ExternalDataType data, ElementId handleInstanceId, int objectId);
        IList<ExternalDataPropertyInfo> GetObjectParameters(ExternalDataType data, int objectKey);
        string GetParameterValue(ExternalDataType data, int objectKey, string paramCategory, string paramInternalName);
        string GetExternalObjectId(ExternalDataType data, int objectKey);
        string GetExternalObjectOriginalId(ExternalDataType data, int objectKey);
        int GetObjectKey(ExternalDataType data, string externalObjectId);
        void UpdateOnDocumentOpened(Document doc);
        ExternalDataType CreateExternalDataTypeFromSourceId(Document doc, string sourceId);
        string GetObjectCategory(ExternalDataType data, int objectKey);
        string GetTopicId();
        bool AdjustLocalPointForMirroring(Document doc, View view, ElementId handleInstanceId, XYZ inPoint, out XYZ adjustedPoint);
    }
}

namespace Autodesk.Revit.DB.ExternalData
{
    public class CoordinationModelLinkOptions : APIObject
    {
        internal CoordinationModelLinkOptions(Autodesk.Revit.Proxy.DB.ExternalData.CoordinationModelLinkOptionsProxy proxy) : base(proxy) { }
    }
}

namespace Autodesk.Revit.DB.ExternalService
{
    public interface IGenericRepoHelperServer : IExternalServer
    {
        void Undo(Document doc, System.Guid id);
        void Redo(Document doc, System.Guid id);
    }
}
