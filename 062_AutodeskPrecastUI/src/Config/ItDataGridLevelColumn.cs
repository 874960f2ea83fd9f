/*
 * Builds a drop-down grid column whose choices are the names of every Level in the given Revit
 * document. The names are sorted and bound as the column's data source.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Precast.UI.Config
{
    public class ItDataGridLevelColumn : DataGridViewComboBoxColumn
    {
        private readonly Document doc;

        public ItDataGridLevelColumn(DataGridView view, Document doc)
        {
            this.doc = doc;

            var revitLevels =
                new FilteredElementCollector(doc)
                    .OfClass(typeof(Level));

            IEnumerable<string> levelNames = revitLevels.OfType<Level>().Select(l => l.Name);
            List<string> sortedLevelNames = levelNames.ToList();
            // The names are sorted with the default string comparer, so the drop-down is
            // alphabetical. A document with no levels gives an empty list, and the column then
            // offers no choices.
            sortedLevelNames.Sort();
            DataSource = sortedLevelNames;

            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }
    }
}
