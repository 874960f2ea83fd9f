using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace ResultsExplorer.Dialog
{
    /// <summary>
    /// What the results dialog shows: the selected model, analysis and load case, the results
    /// tree with its checked and expanded rows, and the systems drawn with the results.
    /// </summary>
    public class DialogDataView
    {
        public DialogDataView()
        {
        }

        /// <summary>
        /// A copy of another view (its rows copied too).
        /// </summary>
        public DialogDataView(DialogDataView other)
            : this()
        {
            SelectedModelId = other.SelectedModelId;
            SelectedAnalysisId = other.SelectedAnalysisId;
            SelectedLoadCaseId = other.SelectedLoadCaseId;
            Result = other.Result?.Select(r => new DialogGridTreeResult(r)).ToList();
            Header = other.Header;
            Structure = other.Structure;
            other.CopyViewStateTo(this);
        }

        public string SelectedModelId { get; set; } = string.Empty;
        public Guid SelectedAnalysisId { get; set; }
        public ElementId SelectedLoadCaseId { get; set; } = ElementId.InvalidElementId;
        public List<DialogGridTreeResult> Result { get; set; }
        public DialogGridTreeFile Header { get; set; } = new DialogGridTreeFile();
        public DialogGridTreeFile Structure { get; set; } = new DialogGridTreeFile();
        public DialogGridTreeResult LocalSystem { get; private set; } = new DialogGridTreeResult("LocalSystem");
        public DialogGridTreeResult GlobalSystem { get; private set; } = new DialogGridTreeResult("GlobalSystem");
        public DialogGridTreeResult SpanDirection { get; private set; } = new DialogGridTreeResult("SpanDirection");

        private IEnumerable<DialogGridTreeResult> Rows => Result == null ? Enumerable.Empty<DialogGridTreeResult>() : Result.SelectMany(r => r.Flatten());

        public static bool IsNullOrEmpty(DialogDataView dataView)
        {
            return dataView == null || !dataView.IsValid();
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(SelectedModelId) && SelectedAnalysisId != Guid.Empty;
        }

        /// <summary>
        /// The checked physical results (envelopes included).
        /// </summary>
        public List<DialogGridTreeResult> GetCheckedResults()
        {
            return Rows.Where(r => r.IsPhysical && r.IsChecked && r.IsAvailable).ToList();
        }

        public List<int> GetCheckedResultIds()
        {
            return GetCheckedResults().Select(r => r.IdPhysical).ToList();
        }

        public bool IsAnyResultChecked()
        {
            return Rows.Any(r => r.IsPhysical && r.IsChecked && r.IsAvailable);
        }

        /// <summary>
        /// The physical ids of the expanded rows.
        /// </summary>
        public List<int> GetExpandedNodeIds()
        {
            return Rows.Where(r => r.IsParent && r.IsExpanded).Select(r => r.IdPhysical).ToList();
        }

        /// <summary>
        /// The groups whose rows are collapsed.
        /// </summary>
        public List<int> GetNoExpandedGroup()
        {
            return Result == null ? new List<int>() : Result.Where(r => !r.IsExpanded).Select(r => r.IdGroup).ToList();
        }

        /// <summary>
        /// Gives another view the systems shown and the checked and expanded rows of this one.
        /// </summary>
        public void CopyViewStateTo(DialogDataView other)
        {
            other.LocalSystem.IsChecked = LocalSystem.IsChecked;
            other.GlobalSystem.IsChecked = GlobalSystem.IsChecked;
            other.SpanDirection.IsChecked = SpanDirection.IsChecked;
            if (other.Result == null || Result == null)
                return;
            var checkedIds = new HashSet<int>(GetCheckedResultIds());
            var expandedIds = new HashSet<int>(GetExpandedNodeIds());
            foreach (DialogGridTreeResult row in other.Rows)
            {
                if (row.IsPhysical)
                    row.IsChecked = checkedIds.Contains(row.IdPhysical);
                if (row.IsParent)
                    row.IsExpanded = expandedIds.Contains(row.IdPhysical);
            }
        }
    }
}
