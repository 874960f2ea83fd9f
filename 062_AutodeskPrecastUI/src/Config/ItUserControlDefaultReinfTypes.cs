using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Default reinforcement types of a wall product by wall thickness: one grid (from, to,
    /// reinforcement type) for each kind of reinforcement. The type column offers the names of
    /// the product's reinforcement types of that kind.
    /// </summary>
    public class ItUserControlDefaultReinfTypes : ValidatableUserControl
    {
        /// <summary>
        /// This order sets the tab order. Every kind must be handled by list(), which maps any kind
        /// it does not name to the lintel list.
        /// </summary>
        private static readonly ReinforcementType[] kinds =
        {
            ReinforcementType.AreaReinfWall, ReinforcementType.EdgeReinfWall, ReinforcementType.DoorReinf,
            ReinforcementType.OpeningReinf, ReinforcementType.LintelReinf
        };

        private readonly TabControl tabKinds = new TabControl { Dock = DockStyle.Fill, Name = "tabKinds" };
        private readonly Dictionary<ReinforcementType, DataGridView> grids = new Dictionary<ReinforcementType, DataGridView>();
        private Document doc;
        private bool invalid;

        public ItUserControlDefaultReinfTypes()
        {
            foreach (var kind in kinds)
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, Name = "grid" + kind, AllowUserToAddRows = true };
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "txtcolFrom", HeaderText = RalraNia.Localisation.Localise("txtcolFrom") });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "txtcolTo", HeaderText = RalraNia.Localisation.Localise("txtcolTo") });
                // The combo items are filled per product in initDialog.
                grid.Columns.Add(new DataGridViewComboBoxColumn { Name = "ReinfType", HeaderText = RalraNia.Localisation.Localise("ReinfType") });
                grid.CellValidating += Grid_CellValidating;
                grids[kind] = grid;
                var page = new TabPage(RalraNia.Localisation.Localise("ReinforcementType." + kind)) { Name = "page" + kind };
                page.Controls.Add(grid);
                tabKinds.TabPages.Add(page);
            }
            Controls.Add(tabKinds);
        }

        public override bool IsInvalid => invalid;

        /// <summary>
        /// Fills the grids from the defaults; nodeReinfTypes is the product's reinforcement types
        /// node, whose types are offered.
        /// </summary>
        public void initDialog(Document doc, ItCfgNode nodeReinfTypes, ItDefReinfTypesWall defReinfTypes, ProductType productType)
        {
            this.doc = doc;
            foreach (var kind in kinds)
            {
                var grid = grids[kind];
                var names = new List<string>();
                // A null node, or a kind missing from it, leaves the type column empty; children
                // without a Name are skipped.
                var nodeKind = nodeReinfTypes?[ItConfig.getSubPathReinfTypes(kind)];
                if (nodeKind != null)
                    names.AddRange(nodeKind.children().Select(n => n["Name"]?.value).Where(n => !string.IsNullOrEmpty(n)));
                var typeColumn = (DataGridViewComboBoxColumn)grid.Columns["ReinfType"];
                typeColumn.Items.Clear();
                typeColumn.Items.AddRange(names.Cast<object>().ToArray());
                grid.Rows.Clear();
                foreach (var def in list(defReinfTypes, kind))
                {
                    // A stored type that is not among the product's types is added, so the combo
                    // cell still accepts it; a combo cell whose value is not in its items raises
                    // DataError.
                    if (def.reinfType != null && !typeColumn.Items.Contains(def.reinfType))
                        typeColumn.Items.Add(def.reinfType);
                    grid.Rows.Add(format(def._from), format(def.to), def.reinfType);
                }
            }
        }

        /// <summary>Writes the grids' rows into the defaults.</summary>
        public void getDataFromDlg(ItDefReinfTypesWall defReinfTypes)
        {
            foreach (var kind in kinds)
            {
                // The list is cleared and rebuilt. Rows whose from or to does not parse are
                // dropped, and the type may be null.
                var target = list(defReinfTypes, kind);
                target.Clear();
                foreach (DataGridViewRow row in grids[kind].Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    if (!parse(row.Cells[0].Value as string, out double from) || !parse(row.Cells[1].Value as string, out double to))
                        continue;
                    target.Add(new ItDefReinfType(from, to, row.Cells[2].Value as string));
                }
            }
        }

        /// <summary>
        /// Any kind not named here returns the lintel list.
        /// </summary>
        private static List<ItDefReinfType> list(ItDefReinfTypesWall d, ReinforcementType kind)
        {
            switch (kind)
            {
                case ReinforcementType.AreaReinfWall: return d.defReinfTypeWallArea;
                case ReinforcementType.EdgeReinfWall: return d.defReinfTypeWallEdge;
                case ReinforcementType.DoorReinf: return d.defReinfTypeDoor;
                case ReinforcementType.OpeningReinf: return d.defReinfTypeWindowOpening;
                default: return d.defReinfTypeLintel;
            }
        }

        /// <summary>
        /// Until initDialog sets doc, metric units are used for showing and parsing lengths.
        /// </summary>
        private Units units => doc != null ? doc.GetUnits() : new Units(UnitSystem.Metric);

        private string format(double value) => UnitFormatUtils.Format(units, SpecTypeId.Length, value, false);

        private bool parse(string text, out double value)
        {
            value = 0;
            // Null text never parses and leaves value at 0.
            return text != null && UnitFormatUtils.TryParse(units, SpecTypeId.Length, text, out value);
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the from and to columns (0 and 1) are checked.
            if (e.ColumnIndex > 1)
                return;
            // Empty text counts as valid. invalid holds the result of the most recently validated
            // cell.
            invalid = !parse(e.FormattedValue as string ?? string.Empty, out double v) && !string.IsNullOrEmpty(e.FormattedValue as string);
            // Raised for every from or to cell, so the host can enable or disable its OK.
            RaiseValidatedEvent(sender, e);
        }
    }
}
