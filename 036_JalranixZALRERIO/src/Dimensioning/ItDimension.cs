/*
 * Serializable dimension record holding a type, a description and an insertion point converted
 * from a Revit XYZ. After deserialization, the deprecated Part type is mapped to PartOutline, and
 * getXDataType tags the record as ITDIMENSION.
 */
using System;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Runtime.Serialization;
using static Jalranix.ZALRERIO.Geometry.XYZExtension;

namespace Jalranix.ZALRERIO.Dimensioning
{
    [DataContract()]
    public class ItDimension : ItGenericObjectData
    {
        public enum Type
        {
#pragma warning disable S1133 // Deprecated code should be removed
            [Obsolete("Use PartOutline or PartExtents instead")]
            Part,
#pragma warning restore S1133 // Deprecated code should be removed
            PartExtents,
            PartOutline,
            Opening,
            MountingPart,
        }

        [DataMember]
        public Type dimensionType { get; set; }
        [DataMember]
        public string description { get; set; }

#pragma warning disable S1133 // Deprecated code should be removed
        /// <summary>
        /// Calling it produces an obsolete warning, and it leaves dimensionType at its default,
        /// Part (value 0).
        /// </summary>
        [Obsolete("only for internal use")]
        public ItDimension() { }
#pragma warning restore S1133 // Deprecated code should be removed

        public ItDimension(Type type, XYZ loc, string desc = "")
        {
            dimensionType = type;
            description = desc;
            insertPoint = loc.asPoint();
        }

        [OnDeserialized()]
        private void onDeserialized(StreamingContext context)
        {
            // Records stored with the deprecated Part value are upgraded right after reading, so
            // later code only sees PartOutline.
            if (dimensionType == Type.Part)
                dimensionType = Type.PartOutline;
        }

        public override XDataType getXDataType()
        {
            return XDataType.ITDIMENSION;
        }
    }
}
