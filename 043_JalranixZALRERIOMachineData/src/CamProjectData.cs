namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The project data written into the header of every CAM file: order, drawing, project text
    /// lines, building site and owner, the free order lines and the PXML comment.
    /// </summary>
    public class CamProjectData
    {
        /// <summary>
        /// Order header fields. Like every text field here, each starts as an empty string rather
        /// than null.
        /// </summary>
        public class GeneralData
        {
            public string OrderNumber { get; set; } = string.Empty;
            public string Component { get; set; } = string.Empty;
            public string Storey { get; set; } = string.Empty;
            public string DrawingNumber { get; set; } = string.Empty;
        }

        public class Drawing
        {
            public string Date { get; set; } = string.Empty;
            public string Revision { get; set; } = string.Empty;
            public string Author { get; set; } = string.Empty;
        }

        /// <summary>
        /// The four free project text lines.
        /// </summary>
        public class Description
        {
            public string Line1 { get; set; } = string.Empty;
            public string Line2 { get; set; } = string.Empty;
            public string Line3 { get; set; } = string.Empty;
            public string Line4 { get; set; } = string.Empty;
        }

        /// <summary>
        /// One type is shared by both the building site and the building owner.
        /// </summary>
        public class Address
        {
            public string Name { get; set; } = string.Empty;
            public string Street { get; set; } = string.Empty;
            public string ZipCode { get; set; } = string.Empty;
            public string Place { get; set; } = string.Empty;
        }

        /// <summary>
        /// The free order lines keep the numbers 13 to 20 in their names, eight in all.
        /// </summary>
        public class OrderInfo
        {
            public string Line13 { get; set; } = string.Empty;
            public string Line14 { get; set; } = string.Empty;
            public string Line15 { get; set; } = string.Empty;
            public string Line16 { get; set; } = string.Empty;
            public string Line17 { get; set; } = string.Empty;
            public string Line18 { get; set; } = string.Empty;
            public string Line19 { get; set; } = string.Empty;
            public string Line20 { get; set; } = string.Empty;
        }

        /// <summary>
        /// Every section is created up front, so callers can set fields without null checks.
        /// </summary>
        public GeneralData General { get; set; } = new GeneralData();
        public Drawing DrawingData { get; set; } = new Drawing();
        public Description ProjectDescription { get; set; } = new Description();
        public Address BuildingSite { get; set; } = new Address();
        public Address BuildingOwner { get; set; } = new Address();
        public OrderInfo GenericOrderInfo { get; set; } = new OrderInfo();
        public string CommentPXML { get; set; } = string.Empty;
    }
}
