using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.Core
{
    public partial class ReinforcementCreator
    {
        /// <summary>
        /// Deletes what reinforces a part: the reinforcement instances the add-in created for it
        /// (their stored data names the part as owner) and the rebars, area reinforcement and
        /// fabric sheets hosted by it. Runs inside the caller's transaction.
        /// </summary>
        private static void deleteAllElementsFromAPart(RevitElement<Part> part)
        {
            Document document = part.Document;
            var owned = new FilteredElementCollector(document).WhereElementIsNotElementType().OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>()
                .Where(instance => instance.load<ItReinforcement>(ItBase.guid)?.uniqueOwner == part.UniqueId)
                .Select(instance => instance.Id);
            var hosted = new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()
                .Where(e => (e is Rebar rebar && rebar.GetHostId() == part.Id)
                            || (e is AreaReinforcement area && area.HostId == part.Id)
                            || (e is FabricSheet sheet && sheet.HostId == part.Id))
                .Select(e => e.Id);
            var ids = owned.Concat(hosted).Distinct().ToList();
            if (ids.Count > 0)
                document.Delete(ids);
        }
    }
}
