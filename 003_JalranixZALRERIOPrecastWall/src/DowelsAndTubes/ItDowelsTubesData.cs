/*
 * Stored on each created instance to record whether it is a top or bottom part and the unique ids
 * of its owning wall and part.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

[DataContract]
public class ItDowelsTubesData : ItBase
{
    [DataMember]
    public DowelOrTube type { get; set; }

    [DataMember]
    public string ownerUid { get; set; }

    [DataMember]
    public string ownerPartUid { get; set; }
}
