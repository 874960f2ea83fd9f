// Stand-in for the host API's computed built-in parameters: values the host measures on an element's
// geometry (HOST_VOLUME_COMPUTED, the volume of its solids; a part's thickness, its extent across
// the wall or floor it was made from), read-only and read when asked.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The measured value of a computed built-in parameter the element has no stored value for; else null.</summary>
        private Parameter ComputedParameter(BuiltInParameter parameterId)
        {
            if (this is Part part && (int)parameterId == PartThicknessId && HasGeometry)
            {
                var thickness = new Parameter(this, parameterId.ToString(), StorageType.Double) { IsReadOnly = true };
                thickness.Init(Thickness(part));
                return thickness;
            }
            if (parameterId != BuiltInParameter.HOST_VOLUME_COMPUTED || !HasGeometry)
                return null;
            double volume = GeometryObjects.OfType<Solid>().Concat(m_geometry.OfType<GeometryInstance>().SelectMany(g => g.GetInstanceGeometry().OfType<Solid>())).Sum(s => s.Volume);
            var parameter = new Parameter(this, parameterId.ToString(), StorageType.Double) { IsReadOnly = true };
            parameter.Init(volume);
            return parameter;
        }

        /// <summary>The id under which a part's thickness is read.</summary>
        private const int PartThicknessId = -1001134;

        /// <summary>The extent of the part's solids across its host: along a wall's orientation, else vertically.</summary>
        private static double Thickness(Part part)
        {
            Element host = part;
            while (host is Part p && p.SourceIds.Count > 0)
                host = part.Document.GetElement(p.SourceIds[0]);
            XYZ across = host is Wall wall ? wall.Orientation : XYZ.BasisZ;
            var along = part.m_geometry.OfType<Solid>().SelectMany(s => s.FaceLoops.SelectMany(face => face.SelectMany(loop => loop))).Select(v => v.DotProduct(across)).ToList();
            return along.Count == 0 ? 0.0 : along.Max() - along.Min();
        }
    }
}
