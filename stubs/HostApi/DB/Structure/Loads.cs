// Stand-in for the host API's structural load cases and load combinations
// (Autodesk.Revit.DB.Structure): LoadCase, LoadCombination with its components, LoadComponent.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
    public enum LoadCombinationType { Combination = 0, Envelope = 1 }
    public enum LoadCombinationState { Serviceability = 0, Ultimate = 1 }

    public class LoadCase : Element
    {
        public int Number { get; internal set; }
        public ElementId NatureId { get; internal set; } = ElementId.InvalidElementId;
        public bool IsReaction { get; internal set; }

        /// <summary>
        /// In this stub categoryId is ignored. Revit gives the new load case that category.
        /// </summary>
        public static LoadCase Create(Document document, string name, ElementId natureId, ElementId categoryId)
        {
            document.CheckModifiable();
            int number = new FilteredElementCollector(document).OfClass(typeof(LoadCase)).Count() + 1;
            return document.AddElement(new LoadCase { Name = name, NatureId = natureId, Number = number });
        }
    }

    public class LoadComponent
    {
        public LoadComponent(ElementId loadCaseOrCombinationId, double factor) { LoadCaseOrCombinationId = loadCaseOrCombinationId; Factor = factor; }
        public ElementId LoadCaseOrCombinationId { get; set; }
        public double Factor { get; set; }
    }

    public class LoadCombination : Element
    {
        private List<LoadComponent> m_components = new List<LoadComponent>();

        public LoadCombinationType Type { get; set; }
        public LoadCombinationState State { get; set; }
        public bool IsThirdPartyGenerated { get; set; }

        public static LoadCombination Create(Document document, string name, LoadCombinationType type, LoadCombinationState state)
        {
            document.CheckModifiable();
            return document.AddElement(new LoadCombination { Name = name, Type = type, State = state });
        }

        public IList<LoadComponent> GetComponents() => m_components.Select(c => new LoadComponent(c.LoadCaseOrCombinationId, c.Factor)).ToList();
        public void SetComponents(IList<LoadComponent> components)
        {
            Document?.CheckModifiable();
            m_components = components.Select(c => new LoadComponent(c.LoadCaseOrCombinationId, c.Factor)).ToList();
            Document?.NoteModified(Id);
        }
        public IList<ElementId> GetCaseAndCombinationIds() => m_components.Select(c => c.LoadCaseOrCombinationId).ToList();
    }
}
