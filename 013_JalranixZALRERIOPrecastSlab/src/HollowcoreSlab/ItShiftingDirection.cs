
/*
 * Adds a serialized partId string to the symbol data inherited from ItSymbolDataBase.
 */
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    public class ItShiftingDirection : ItSymbolDataBase
    {
        [DataMember]
        public string partId { get; set; }
    }
}
