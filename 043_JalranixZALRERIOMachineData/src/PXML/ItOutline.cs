using System.Collections.Generic;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    /// <summary>
    /// A concrete body ("lot") or a mounting part ("mountpart") of a slab: its height above the
    /// pallet (Z), its height, concrete and shapes.
    /// </summary>
    public class ItOutline : ItPXMLItem
    {
        [XmlElement("Type", Order = 0)] public string type { get; set; }
        [XmlElement(Order = 1)] public string Name { get; set; }
        [XmlElement(Order = 2)] public double Z { get; set; }
        [XmlElement(Order = 3)] public double Height { get; set; }
        [XmlElement(Order = 4)] public string ConcreteQuality { get; set; }
        /// <summary>
        /// XmlSerializer omits an element whose matching "...Specified" property is false. Here an
        /// empty or null ConcreteQuality is therefore not written.
        /// </summary>
        [XmlIgnore] public bool ConcreteQualitySpecified => !string.IsNullOrEmpty(ConcreteQuality);
        [XmlElement(Order = 5)] public double Volume { get; set; }
        /// <summary>
        /// Volume and UnitWeight are written only when above ItDocument.epsilon, so zero or
        /// negative values are left out.
        /// </summary>
        [XmlIgnore] public bool VolumeSpecified => Volume > ItDocument.epsilon;
        [XmlElement(Order = 6)] public double UnitWeight { get; set; }
        [XmlIgnore] public bool UnitWeightSpecified => UnitWeight > ItDocument.epsilon;
        [XmlElement(Order = 7)] public string MountPartType { get; set; }
        [XmlElement(Order = 8)] public int MountingInstruction { get; set; }
        /// <summary>
        /// MountingInstruction is written only for type exactly "mountpart" (case-sensitive).
        /// </summary>
        [XmlIgnore] public bool MountingInstructionSpecified => type == "mountpart";
        [XmlElement(Order = 9)] public string ObjectID { get; set; }
        [XmlElement("Shape", Order = 10)] public List<ItShape> shapeList { get; set; } = new List<ItShape>();

        /// <summary>The slab's main concrete body, which takes the cut-outs of the voids.</summary>
        [XmlIgnore] public bool isMainOutline { get; set; }

        public ItOutline()
        {
            WBI();
        }

        /// <summary>Moves the outline: its vertices in the pallet plane and its Z.</summary>
        public void TranslateBy(ItGeMatrix3d mat)
        {
            foreach (ItShape shape in shapeList)
            {
                foreach (ItSVertex vertex in shape.sVertexList)
                {
                    // Each vertex is transformed at the outline's own height, and only the
                    // resulting x and y are kept.
                    ItGePoint3d moved = mat * new ItGePoint3d(vertex.X, vertex.Y, Z);
                    vertex.X = moved.x;
                    vertex.Y = moved.y;
                }
            }
            // Z is transformed from (0, 0, Z), so only its height is taken. This must follow the
            // vertex loop, which still reads the old Z.
            Z = (mat * new ItGePoint3d(0, 0, Z)).z;
        }

        internal void convertUnits()
        {
            if (!MarkConverted())
            {
                return;
            }
            // Lengths go from feet to mm and volume from cubic feet to cubic m.
            Z *= ItDocument.FeetToMm;
            Height *= ItDocument.FeetToMm;
            Volume *= ItDocument.CuFeetToCuM;
            // UnitWeight is per volume, so it is divided by the same factor that multiplies
            // Volume. This keeps Volume * UnitWeight unchanged.
            UnitWeight /= ItDocument.CuFeetToCuM;
            foreach (ItShape shape in shapeList)
            {
                foreach (ItSVertex vertex in shape.sVertexList)
                {
                    vertex.X *= ItDocument.FeetToMm;
                    vertex.Y *= ItDocument.FeetToMm;
                }
            }
        }
    }

    public class ItShape
    {
        [XmlElement(Order = 0)] public bool Cutout { get; set; }
        [XmlElement("SVertex", Order = 1)] public List<ItSVertex> sVertexList { get; set; } = new List<ItSVertex>();
    }

    public class ItSVertex
    {
        [XmlElement(Order = 0)] public double X { get; set; }
        [XmlElement(Order = 1)] public double Y { get; set; }
    }
}
