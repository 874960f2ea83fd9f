// Stand-in for the host API's parameter schema service: the built-in ForgeSchemaService, the server
// interface a parameters add-in implements, and the results it hands back; category and group
// type ids as the service names them.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB
{
    public enum ParameterDownloadStatus { Success, AccessDenied, NotFound, NetworkError, ServerError, Unauthenticated, BadRequest }

    public class ParameterDownloadOptions
    {
        public ParameterDownloadOptions(ISet<ElementId> categories, bool isInstance, bool visible, ForgeTypeId groupTypeId)
        {
            Categories = categories; IsInstance = isInstance; Visible = visible; GroupTypeId = groupTypeId;
        }
        public ISet<ElementId> Categories { get; }
        public bool IsInstance { get; }
        public bool Visible { get; }
        public ForgeTypeId GroupTypeId { get; }
    }

    public class SchemaDownloadResult
    {
        public SchemaDownloadResult(string schema) { Schema = schema; }
        public SchemaDownloadResult(ParameterDownloadStatus status) { Status = status; }
        public ParameterDownloadStatus Status { get; }
        public string Schema { get; }
    }

    public class BindingsDownloadResult
    {
        public BindingsDownloadResult(ParameterDownloadOptions options) { Options = options; }
        public BindingsDownloadResult(ParameterDownloadStatus status, string message) { Status = status; Message = message; }
        public ParameterDownloadStatus Status { get; }
        public string Message { get; } = string.Empty;
        public ParameterDownloadOptions Options { get; }
    }

    public class AccountDownloadResult
    {
        public AccountDownloadResult(string accountName) { AccountName = accountName; }
        public AccountDownloadResult(ParameterDownloadStatus status, string message) { Status = status; Message = message; }
        public ParameterDownloadStatus Status { get; }
        public string Message { get; } = string.Empty;
        public string AccountName { get; }
    }

    public interface IForgeSchemaServer : IExternalServer
    {
        SchemaDownloadResult GetSchema(ForgeTypeId typeId, string region);
        BindingsDownloadResult GetBindings(ForgeTypeId typeId, string region);
        AccountDownloadResult GetAccountDetails(ForgeTypeId typeId, string region);
    }

    public static class ParameterUtils
    {
        public static bool IsBuiltInGroup(ForgeTypeId groupTypeId) => groupTypeId.TypeId.StartsWith("autodesk.parameter.group:", StringComparison.Ordinal);
        public static bool IsBuiltInParameter(ElementId parameterId) => parameterId != null && Enum.GetValues(typeof(BuiltInParameter)).Cast<BuiltInParameter>().Any(b => (long)b == parameterId.Value);
    }

    public partial class Category
    {
        private const string CategoryPrefix = "autodesk.revit.category.family:";

        /// <summary>A category type id names a built-in category, e.g. autodesk.revit.category.family:walls-1.0.0 names OST_Walls.</summary>
        public static bool IsBuiltInCategory(ForgeTypeId categoryTypeId) => FromTypeId(categoryTypeId) != BuiltInCategory.INVALID;
        public static BuiltInCategory GetBuiltInCategory(ForgeTypeId categoryTypeId) => FromTypeId(categoryTypeId);

        private static BuiltInCategory FromTypeId(ForgeTypeId typeId)
        {
            if (!typeId.TypeId.StartsWith(CategoryPrefix, StringComparison.Ordinal))
                return BuiltInCategory.INVALID;
            string name = typeId.TypeId.Substring(CategoryPrefix.Length).Split('-')[0];
            return Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>()
                .Where(c => string.Equals(c.ToString(), "OST_" + name, StringComparison.OrdinalIgnoreCase)).DefaultIfEmpty(BuiltInCategory.INVALID).First();
        }
    }
}

namespace Autodesk.Revit.DB.ExternalService
{
    public static class ExternalServices
    {
        public static class BuiltInExternalServices
        {
            public static ExternalServiceId ForgeSchemaService { get; } = new ExternalServiceId(new Guid("6D4D8F4A-2C06-4B8E-9E4A-0F0C3C6C2A11"));
        }
    }

    /// <summary>The host's own schema service: one active server that downloads parameter definitions.</summary>
    internal class ForgeSchemaService : ISingleServerService
    {
        public string GetName() => "ForgeSchemaService";
        public string GetDescription() => "Downloads parameter schemas, bindings and account details.";
        public string GetVendorId() => "HOST";
        public ExternalServiceId GetServiceId() => ExternalServices.BuiltInExternalServices.ForgeSchemaService;
        public bool IsValidServer(IExternalServer server) => server is Autodesk.Revit.DB.IForgeSchemaServer;
        public bool CanExecute(IExternalServer server, Document document, IExternalData data) => false;
        public bool Execute(IExternalServer server, Document document, IExternalData data) => false;
    }
}
