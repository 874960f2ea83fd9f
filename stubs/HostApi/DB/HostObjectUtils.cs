// Stand-in for the host API's HostObjectUtils and ShellLayerType: the references to the side faces
// and the top and bottom faces of a host, found among its solids' faces by their normals.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ShellLayerType { Interior, Exterior }
    public enum PartEdgeConditionOrientation { Normal, Vertical }

    public static class HostObjectUtils
    {
        /// <summary>The faces of the wall's solids facing its exterior (or interior) side.</summary>
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType shellLayerType)
        {
            XYZ outward = (hostObject as Wall)?.Orientation ?? XYZ.BasisY;
            return Facing(hostObject, shellLayerType == ShellLayerType.Exterior ? outward : outward.Negate());
        }

        /// <summary>The upward faces of a floor's (or roof's) solids.</summary>
        public static IList<Reference> GetTopFaces(HostObject hostObject) => Facing(hostObject, XYZ.BasisZ);
        public static IList<Reference> GetBottomFaces(HostObject hostObject) => Facing(hostObject, XYZ.BasisZ.Negate());

        private static IList<Reference> Facing(HostObject hostObject, XYZ direction) =>
            hostObject.GeometryObjects.OfType<Solid>().SelectMany(s => s.Faces.Cast<Face>()).OfType<PlanarFace>()
                .Where(f => f.Reference != null && f.FaceNormal.DotProduct(direction.Normalize()) > 0.99).Select(f => f.Reference).ToList();
    }
}
