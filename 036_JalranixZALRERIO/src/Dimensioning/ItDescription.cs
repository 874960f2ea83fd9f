/*
 * Serializable data object holding a main element's UID; the parameterless constructor leaves it
 * unset.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Dimensioning
{
    [DataContract()]
    public class ItDescription : ItBase
    {
        [DataMember]
        public string mainElementUID { get; set; }

        public ItDescription()
        {
        }

        public ItDescription(string mainUID)
        {
            mainElementUID = mainUID;
        }
    }
}
