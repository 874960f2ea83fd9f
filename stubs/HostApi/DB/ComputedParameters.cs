// Stand-in for the host API's computed built-in parameters: values the host measures on an element's
// geometry (HOST_VOLUME_COMPUTED, the volume of its solids), read-only and read when asked.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The measured value of a computed built-in parameter the element has no stored value for; else null.</summary>
        private Parameter ComputedParameter(BuiltInParameter parameterId)
        {
            if (parameterId != BuiltInParameter.HOST_VOLUME_COMPUTED || !HasGeometry)
                return null;
            double volume = m_geometry.OfType<Solid>().Concat(m_geometry.OfType<GeometryInstance>().SelectMany(g => g.GetInstanceGeometry().OfType<Solid>())).Sum(s => s.Volume);
            var parameter = new Parameter(this, parameterId.ToString(), StorageType.Double) { IsReadOnly = true };
            parameter.Init(volume);
            return parameter;
        }
    }
}
