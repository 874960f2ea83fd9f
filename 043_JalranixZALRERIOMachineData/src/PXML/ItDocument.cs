using System.Collections.Generic;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    /// <summary>
    /// The PXML document: its orders and the namespaces it is written with.
    /// </summary>
    public class ItDocument : ItPXMLItem
    {
        public const double epsilon = 1e-6;

        /// <summary>Feet to millimetres, square feet to square metres, cubic feet to cubic metres.</summary>
        internal const double FeetToMm = 304.8;
        internal const double SqFeetToSqM = 0.09290304;
        internal const double CuFeetToCuM = 0.028316846592;

        [XmlIgnore]
        public XmlSerializerNamespaces Namespaces { get; } = new XmlSerializerNamespaces();

        [XmlAttribute]
        public string ProjectGUID { get; set; }

        [XmlElement("Order")]
        public List<ItOrder> Orders { get; set; } = new List<ItOrder>();

        public ItDocument()
        {
            WBI();
        }

        public ItDocument(string projectGuid) : this()
        {
            ProjectGUID = projectGuid;
            Namespaces.Add(string.Empty, "http://progress-m.com/ProgressXML/Version1");
        }

        /// <summary>Converts all lengths, areas, volumes and densities from internal units (feet) to the file's units.</summary>
        public void convertUnits()
        {
            if (!MarkConverted())
            {
                return;
            }
            foreach (ItOrder order in Orders)
            {
                order.convertUnits();
            }
        }
    }
}
