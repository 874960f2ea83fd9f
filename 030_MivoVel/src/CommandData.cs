using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MivoVel
{
    /// <summary>
    /// What a command gets from the host when it runs: the document it works on and the elements
    /// picked before it started.
    /// </summary>
    public class CommandData
    {
        public CommandData(ExternalCommandData commandData)
        {
            ExternalCommandData = commandData;
            UIDocument uiDocument = commandData?.Application?.ActiveUIDocument;
            ActiveDocument = uiDocument?.Document;
            InputElements = uiDocument != null ? uiDocument.Selection.GetElementIds() : new List<ElementId>();
        }

        /// <summary>
        /// The host's data of this run.
        /// </summary>
        public ExternalCommandData ExternalCommandData { get; }

        public Document ActiveDocument { get; }

        /// <summary>
        /// The ids of the elements selected when the command started.
        /// </summary>
        public ICollection<ElementId> InputElements { get; }
    }
}
