// Stand-in for the host API's DataStorage (an element that only carries extensible-storage
// entities) and ProjectInfo (the project information element).
namespace Autodesk.Revit.DB
{
    public class DataStorage : Element
    {
        public static DataStorage Create(Document document)
        {
            document.CheckModifiable();
            return document.AddElement(new DataStorage());
        }
    }

    public class ProjectInfo : Element
    {
        public string Address { get; set; } = string.Empty;
        public string OrganizationName { get; set; } = string.Empty;
        public string ClientName { get; set; } = string.Empty;
    }
}
