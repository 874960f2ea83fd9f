using System.Collections.Generic;
using System.Xml.Serialization;
using Jalranix.ZALRERIO.MachineData.XML;

namespace Jalranix.ZALRERIO.MachineData.PXML
{
    /// <summary>
    /// Root item of the PXML tree: the order header fields followed by the products.
    /// </summary>
    public class ItOrder : ItPXMLItem
    {
        /// <summary>
        /// The Order values fix the element sequence in the written XML. Renumbering them changes
        /// the output layout.
        /// </summary>
        [XmlElement(Order = 0)] public string OrderNo { get; set; }
        [XmlElement(Order = 1)] public string Component { get; set; }
        [XmlElement(Order = 2)] public string Storey { get; set; }
        [XmlElement(Order = 3)] public string DrawingNo { get; set; }
        [XmlElement(Order = 4)] public string DrawingDate { get; set; }
        [XmlElement(Order = 5)] public string DrawingRevision { get; set; }
        [XmlElement(Order = 6)] public string DrawingAuthor { get; set; }
        [XmlElement(Order = 7)] public string Comment { get; set; }
        [XmlElement(Order = 8)] public string GenericOrderInfo01 { get; set; }
        [XmlElement(Order = 9)] public string GenericOrderInfo02 { get; set; }
        [XmlElement(Order = 10)] public string GenericOrderInfo03 { get; set; }
        [XmlElement(Order = 11)] public string GenericOrderInfo04 { get; set; }
        [XmlElement(Order = 12)] public string GenericOrderInfo05 { get; set; }
        [XmlElement(Order = 13)] public string GenericOrderInfo06 { get; set; }
        [XmlElement(Order = 14)] public string GenericOrderInfo07 { get; set; }
        [XmlElement(Order = 15)] public string GenericOrderInfo08 { get; set; }
        [XmlElement(Order = 16)] public string GenericOrderInfo09 { get; set; }
        [XmlElement(Order = 17)] public string GenericOrderInfo10 { get; set; }
        [XmlElement(Order = 18)] public string GenericOrderInfo11 { get; set; }
        [XmlElement(Order = 19)] public string GenericOrderInfo12 { get; set; }
        [XmlElement(Order = 20)] public string GenericOrderInfo13 { get; set; }
        [XmlElement(Order = 21)] public string GenericOrderInfo14 { get; set; }
        [XmlElement(Order = 22)] public string GenericOrderInfo15 { get; set; }
        [XmlElement(Order = 23)] public string GenericOrderInfo16 { get; set; }
        [XmlElement(Order = 24)] public string GenericOrderInfo17 { get; set; }
        [XmlElement(Order = 25)] public string GenericOrderInfo18 { get; set; }
        [XmlElement(Order = 26)] public string GenericOrderInfo19 { get; set; }
        [XmlElement(Order = 27)] public string GenericOrderInfo20 { get; set; }
        [XmlElement(Order = 28)] public string ApplicationName { get; set; }
        [XmlElement(Order = 29)] public string ApplicationGUID { get; set; }
        [XmlElement(Order = 30)] public string ApplicationVersion { get; set; }
        /// <summary>
        /// Each product is written as a repeated "Product" element directly under the order, with
        /// no wrapping list element.
        /// </summary>
        [XmlElement("Product", Order = 31)] public List<ItProduct> productList { get; set; } = new List<ItProduct>();

        public ItOrder()
        {
            WBI();
        }

        /// <summary>
        /// The order itself holds no measured values, so only its products are converted.
        /// </summary>
        internal void convertUnits()
        {
            // The order and its products are scaled only when MarkConverted returns true.
            if (!MarkConverted())
            {
                return;
            }
            foreach (ItProduct product in productList)
            {
                product.convertUnits();
            }
        }
    }
}
