using System;

using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// Saw cut data model for the hollowcore slab
    /// </summary>
    [DataContract, Serializable]
    public class ItSawCut : ItSymbolDataBase
    {
        /// <summary>
        /// Identifier of the part that the saw cut belongs to.
        /// </summary>
        [DataMember]
        public string partId { get; set; }
    }
}
