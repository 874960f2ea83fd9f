using System.Xml.Serialization;

namespace CNCExport.UniCAMEntity700
{
    public class ItSlabdatePart
    {
    }
}
