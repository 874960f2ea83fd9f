// Stand-in for the host API's site location of a document (Autodesk.Revit.DB.SiteLocation): the
// place, its latitude and longitude (radians) and the weather station chosen for it. The model file
// may give it as an element of class SiteLocation; otherwise the document has a default one.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class SiteLocation : Element
    {
        public string PlaceName { get; set; } = "Default";
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string WeatherStationName { get; set; } = string.Empty;
    }

    public partial class Document
    {
        public SiteLocation SiteLocation => Elements.OfType<SiteLocation>().FirstOrDefault() ?? AddElement(new SiteLocation { Name = "Site" });
    }
}
