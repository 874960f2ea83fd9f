using System;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB.Analysis;

namespace PropertyTesting
{
    /// <summary>
    /// Helpers of the model-versus-gbXML property tests: the tolerance used to compare numbers and
    /// the short descriptions of spaces, surfaces, constructions and gbXML nodes that go into the
    /// failure messages.
    /// </summary>
    public static class PropertyTestLibrary
    {
        /// <summary>
        /// Relative tolerance for values far from zero, absolute tolerance near zero.
        /// </summary>
        public const double Tolerance = 1e-4;

        public static bool aproxEq(double a, double b)
        {
            double scale = Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
            return Math.Abs(a - b) <= Tolerance * scale;
        }

        public static string SpaceInfo(EnergyAnalysisSpace space)
        {
            return space == null ? "(no space)" : $"space {space.ComposedName} (id {space.Id.Value})";
        }

        public static string SurfaceInfo(EnergyAnalysisSurface surface)
        {
            return surface == null ? "(no surface)" : $"surface {surface.SurfaceName} (id {surface.Id.Value}, {surface.Type})";
        }

        public static string ConstructionInfo(EnergyAnalysisConstruction construction)
        {
            return construction == null ? "(no construction)" : $"construction {construction.Name} (id {construction.Id.Value})";
        }

        /// <summary>
        /// The node's path from the document root, with the id of each element that has one, for
        /// example /gbXML/Campus/Surface[@id='aim12'].
        /// </summary>
        public static string NodeInfo(XmlNode node)
        {
            if (node == null)
                return "(no node)";
            var steps = new System.Collections.Generic.List<string>();
            for (XmlNode n = node; n != null && n.NodeType == XmlNodeType.Element; n = n.ParentNode)
            {
                string id = n.Attributes?["id"]?.Value;
                steps.Add(id == null ? n.LocalName : $"{n.LocalName}[@id='{id}']");
            }
            steps.Reverse();
            return "/" + string.Join("/", steps);
        }
    }
}
