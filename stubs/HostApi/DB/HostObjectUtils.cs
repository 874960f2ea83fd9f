// Stand-in for the host API's HostObjectUtils and ShellLayerType: the references to the side faces
// of a wall.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ShellLayerType { Interior, Exterior }
    public enum PartEdgeConditionOrientation { Normal, Vertical }

    public static class HostObjectUtils
    {
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType shellLayerType)
            => new List<Reference> { new Reference(hostObject.Id, shellLayerType == ShellLayerType.Exterior ? "EXTERIOR:SURFACE" : "INTERIOR:SURFACE") };
    }
}
