/*
 * Models the reply to a permission check. The JSON:API document is marshalled into a typed root
 * whose attributes carry an extension block, and the data in that block lists each permission's
 * result and any required actions. Every type is a plain settable container that deserialization
 * fills.
 */
using System.Collections.Generic;
using Autodesk.Http;
using MarshalTarget = Autodesk.Http.Reflection.MarshalTargetAttribute;

namespace Autodesk.Gateway.Client.Entities
{
    public class CheckPermissionResponse : RestResponse
    {
        [MarshalTarget]
        public JsonApiSerializer.JsonApi.DocumentRoot<PermissionResponseAttributes> PermissionsData { get; set; }
    }
    public class PermissionResponseAttributes
    {
        public PermissionResponseExtension Extension { get; set; }
        public string Status { get; set; }
        public string Id { get; set; }
    }
    public class PermissionResponseExtension 
    {
        [Newtonsoft.Json.JsonProperty("data")]
        public PermissionResponseData Data { get; set; }
        public string Type { get; set; }
        public string Version { get; set; }
    }
    public class PermissionResponseData 
    {
        public IEnumerable<Permission> Permissions { get; set; }
        public IEnumerable<string> RequiredActions { get; set; }
    }
    public class Permission
    {
        public string Id { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The JSON key "permission" maps to this flag, so renaming the property keeps the wire
        /// name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "permission")]
        public bool HasPermission { get; set; }
    }
}
