using System;
using Autodesk.ExtractorUtility;

namespace RVT2LMV
{
    public enum GeometryNodeMessageType
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// A message about the geometry of one node (element) of the exported view.
    /// </summary>
    public class GeometryNodeMessage
    {
        public GeometryNodeMessage(GeometryNodeMessageType type, ErrorCodes code, string nodeId, string message)
        {
            Type = type;
            Code = code;
            NodeId = nodeId;
            Message = message;
        }

        public GeometryNodeMessageType Type { get; private set; }
        public ErrorCodes Code { get; private set; }
        public string NodeId { get; private set; }
        public string Message { get; private set; }
    }
}
