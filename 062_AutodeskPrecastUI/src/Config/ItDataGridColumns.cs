using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.UserInterface;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Combo column of the document's categories; a cell's value is the category's ElementId.
    /// </summary>
    public class ItDataGridCategoryColumn : DataGridViewComboBoxColumn
    {
        /// <summary>
        /// Public so code binding to this column's data source can use the same member names;
        /// nameof keeps them in step with ItCategoryComboBoxData.
        /// </summary>
        public readonly string valueMember = nameof(ItCategoryComboBoxData.id);
        public readonly string displayMember = nameof(ItCategoryComboBoxData.DisplayName);

        public ItDataGridCategoryColumn(DataGridView view, int categoryColumn, Document doc)
        {
            var items = new List<ItCategoryComboBoxData>();
            foreach (Category cat in doc.Settings.Categories)
                items.Add(new ItCategoryComboBoxData(cat, doc));
            // Sorted by ItCategoryComboBoxData's own ordering before binding, because a plain List
            // raises no change notice and a later sort would not reach the cells.
            items.Sort();
            DataSource = items;
            ValueMember = valueMember;
            DisplayMember = displayMember;
            HeaderText = RalraNia.Localisation.Localise("columnCategory");
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }
    }

    /// <summary>
    /// Button column offering the families of the category (or of the type's category) in the row.
    /// </summary>
    public class ItDataGridFamilyColumn : ItRowSpecificColumn
    {
        public ItDataGridFamilyColumn(DataGridView view, Document doc, int categoryColumnIndex) :
            base(view, doc, categoryColumnIndex)
        {
            HeaderText = RalraNia.Localisation.Localise("columnFamily");
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Items are the distinct family names of the row's category, sorted. The result is false,
        /// with an empty list and never null, when the row has no category or type, the category is
        /// not in the document, or it has no families.
        /// </summary>
        public override bool getItems(int row, out List<string> items)
        {
            items = new List<string>();
            if (!getCategoryOrType(row, out BuiltInCategory builtIn, out Autodesk.Revit.DB.ElementType eType))
                return false;
            Category cat = builtIn.getCategory(doc);
            if (cat.isNotNull())
                items.AddRange(cat.families(doc).Select(fam => fam.Name).Distinct().OrderBy(n => n));
            return !items.none();
        }
    }

    /// <summary>
    /// Button column offering the types of the family chosen in the row's family column.
    /// </summary>
    public class ItDataGridFamilyTypeColumn : ItRowSpecificColumn
    {
        protected readonly int familyColumn;
        private readonly bool fOnlyLineFamilies;

        public ItDataGridFamilyTypeColumn(DataGridView view, Document doc, int categoryColumnIndex, int familyColumnIndex) :
            base(view, doc, categoryColumnIndex)
        {
            familyColumn = familyColumnIndex;
            HeaderText = RalraNia.Localisation.Localise("columnFamilyType");
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// For a grid without a category column (girder types): the family is read from
        /// famTypeColumnIdx; with fOnlyLineFamilies only curve-based families are offered.
        /// </summary>
        public ItDataGridFamilyTypeColumn(DataGridView view, Document document, Category cat, int famTypeColumnIdx,
            bool fOnlyLineFamilies, ProductType prodMain, FamilyGroup prodSub) :
            this(view, document, -1, famTypeColumnIdx)
        {
            // Set after the chained constructor, which leaves it false; the header text set there
            // is replaced as well.
            this.fOnlyLineFamilies = fOnlyLineFamilies;
            HeaderText = RalraNia.Localisation.Localise("familytype");
        }

        /// <summary>
        /// Items are the names of every FamilySymbol whose family name equals the text of the row's
        /// family cell. With fOnlyLineFamilies, only curve-based and curve-driven structural
        /// families count. An empty family cell or no match gives false.
        /// </summary>
        public override bool getItems(int row, out List<string> items)
        {
            items = new List<string>();
            object o = view.Rows[row].Cells[familyColumn].Value;
            if (o.isNull())
                return false;
            string familyName = o.ToString();
            items.AddRange(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(fs => fs.Family != null && fs.Family.Name == familyName
                             && (!fOnlyLineFamilies || fs.Family.FamilyPlacementType == FamilyPlacementType.CurveBased
                                 || fs.Family.FamilyPlacementType == FamilyPlacementType.CurveDrivenStructural))
                .Select(fs => fs.Name));
            return !items.none();
        }
    }
}
