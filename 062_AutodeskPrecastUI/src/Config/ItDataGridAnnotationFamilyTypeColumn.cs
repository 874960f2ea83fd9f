using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// DataGridView Column that display the family types possible for the current row
    /// </summary>
    public class ItDataGridAnnotationFamilyTypeColumn : ItRowSpecificColumn
    {
        protected readonly int annotationFamilyColumn;

        /// <summary>
        /// Column Constructor
        /// </summary>
        /// <param name="view">Assciated DataGridView</param>
        /// <param name="doc">active Revit document</param>
        /// <param name="categoryColumnIndex">DataGridView column to filter on</param>
        public ItDataGridAnnotationFamilyTypeColumn(DataGridView view, Document doc, int categoryColumnIndex, int annotationFamilyColumn) :
            base(view, doc, categoryColumnIndex)
        {
            this.annotationFamilyColumn = annotationFamilyColumn;
            HeaderText = RalraNia.Localisation.Localise("columnAnnotationFamilyType");
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Fills items with the names of every family symbol whose family name equals the family
        /// chosen in this row. It returns false when no family is set or nothing matches, so no
        /// popup is shown.
        /// </summary>
        public override bool getItems(int row, out List<string> items)
        {
            items = new List<string>();

            // the filterColumn defainds what to return
            Object o = view.Rows[row].Cells[annotationFamilyColumn].Value;
            // A row with no family chosen yet has no types to offer.
            if (o.isNull())
                return false;

            string familyName = o.ToString();
            var annotationTypeList = new List<Autodesk.Revit.DB.Element>(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Where(
                (familyInstance =>
                {
                    return ((familyInstance as FamilySymbol).Family as Element).Name == familyName;
                })));

            items.AddRange(annotationTypeList.Select((fT) => fT.Name));

            return !items.none();
        }
    }
}
