// Stand-in for the host API's linked model types (Autodesk.Revit.DB.RevitLinkType): the links of a
// document, whether each is workshared and loaded, and unloading one.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public interface ISaveSharedCoordinatesCallback { }

    public class RevitLinkType : ElementType
    {
        public bool IsWorkshared { get; set; }
        public bool IsEditable { get; set; } = true;
        public bool Loaded { get; set; } = true;

        public static IList<ElementId> GetLinks(Document document, bool isWorkshared, bool isEditableOnly) =>
            document.Elements.OfType<RevitLinkType>().Where(l => l.IsWorkshared == isWorkshared && (!isEditableOnly || l.IsEditable)).Select(l => l.Id).ToList();

        public static bool IsLoaded(Document document, ElementId typeId) => (document.GetElement(typeId) as RevitLinkType)?.Loaded ?? false;

        public void Unload(ISaveSharedCoordinatesCallback callback) => Loaded = false;
    }
}
