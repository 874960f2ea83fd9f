using System;
using System.Collections.Generic;
using System.Linq;
using ResultsExplorer.GridTree;

namespace ResultsExplorer.Dialog
{
    /// <summary>
    /// A row of the results dialog that stands for a file of results (the header, the structure
    /// or a result): its file name and whether the file is here.
    /// </summary>
    public class DialogGridTreeFile
    {
        public string FileName { get; set; } = string.Empty;

        public bool IsLocal { get; set; }
    }

    /// <summary>
    /// A row of the results tree: a group, a measure, a physical result or one of its envelopes,
    /// with how it is checked, expanded, shown (style, unit, scale) and its range of values.
    /// </summary>
    public class DialogGridTreeResult : DialogGridTreeFile, IGridTreeNodeObject
    {
        public DialogGridTreeResult(string text)
            : this(text, null)
        {
        }

        public DialogGridTreeResult(string text, DialogGridTreeResult[] children)
        {
            Text = text;
            Children = children == null ? null : new List<DialogGridTreeResult>(children);
        }

        /// <summary>
        /// A copy of another row and (copied) its children.
        /// </summary>
        public DialogGridTreeResult(DialogGridTreeResult other)
        {
            FileName = other.FileName;
            IsLocal = other.IsLocal;
            Text = other.Text;
            Children = other.Children?.Select(c => new DialogGridTreeResult(c)).ToList();
            IsPhysical = other.IsPhysical;
            IsEnvelope = other.IsEnvelope;
            IsChecked = other.IsChecked;
            IsExpanded = other.IsExpanded;
            IsAvailable = other.IsAvailable;
            IsExcludingParent = other.IsExcludingParent;
            IsIgnoringExcludingRules = other.IsIgnoringExcludingRules;
            IdGroup = other.IdGroup;
            IdMeasure = other.IdMeasure;
            IdPhysical = other.IdPhysical;
            IdVisualization = other.IdVisualization;
            PhysicalName = other.PhysicalName;
            Style = other.Style;
            Unit = other.Unit;
            UnitMultiplier = other.UnitMultiplier;
            ScaleFactor = other.ScaleFactor;
            MaxValue = other.MaxValue;
            MinValue = other.MinValue;
            IsSetMinAndMaxValue = other.IsSetMinAndMaxValue;
        }

        public string Text { get; set; }
        public List<DialogGridTreeResult> Children { get; set; }
        public bool IsParent => Children != null && Children.Count > 0;
        public bool IsPhysical { get; set; }
        public bool IsEnvelope { get; set; }
        public bool IsChecked { get; set; }
        public bool IsExpanded { get; set; }
        public bool IsAvailable { get; set; } = true;
        public bool IsExcludingParent { get; set; }
        public bool IsIgnoringExcludingRules { get; set; }
        public int IdGroup { get; set; }
        public int IdMeasure { get; set; }
        public int IdPhysical { get; set; }
        public int IdVisualization { get; set; }
        public string PhysicalName { get; set; } = string.Empty;
        public string Style { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;
        public double UnitMultiplier { get; set; } = 1.0;
        public double ScaleFactor { get; set; } = 1.0;
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public bool IsSetMinAndMaxValue { get; set; }

        /// <summary>
        /// This row and every row under it.
        /// </summary>
        internal IEnumerable<DialogGridTreeResult> Flatten()
        {
            yield return this;
            if (Children != null)
                foreach (DialogGridTreeResult child in Children)
                    foreach (DialogGridTreeResult row in child.Flatten())
                        yield return row;
        }
    }
}
