/*
 * Base for a DataGridView button column whose choices depend on the row, which subclasses supply
 * through getItems. getCategoryOrType reads the row's category cell as an ElementId and resolves
 * it either to a built-in category or to an element type in the document.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using ElementType = Autodesk.Revit.DB.ElementType;
using Autodesk.Revit.DB;

namespace Autodesk.Precast.UI.Config
{
    public abstract class ItRowSpecificColumn : DataGridViewButtonColumn
    {
        protected readonly DataGridView view;
        protected readonly int categoryColumnIndex;
        protected readonly Document doc;

        public abstract bool getItems(int row, out List<string> items);

        public ItRowSpecificColumn(DataGridView view, Document doc, int categoryColumnIndex)
        {
            this.view = view;
            this.doc = doc;
            this.categoryColumnIndex = categoryColumnIndex;
            // Each cell shows its own Value rather than the column's Text.
            UseColumnTextForButtonValue = false;
        }

        protected bool getCategoryOrType(int row, out BuiltInCategory builtIn, out ElementType eType)
        {
            // Ids below BuiltInCategory.INVALID are cast directly to a built-in category; any
            // other id is looked up as an ElementType and its category converted. The result is
            // true only when a valid category was found (and, for an element, a type); a null cell
            // gives false.
            var value = DataGridView.Rows[row].Cells[categoryColumnIndex].Value as ElementId;
            builtIn = BuiltInCategory.INVALID;
            eType = null;
            bool bResult;
            if (ItBaseExtensions.isNull(value))
            {
                bResult = false;
            }
            else if (value.Value < (long)BuiltInCategory.INVALID)
            {
                builtIn = (BuiltInCategory)value.Value;
                bResult = ItBaseExtensions.isNotNull(builtIn);
            }
            else
            {
                eType = doc.GetElement(value) as ElementType;
                builtIn = ItBaseExtensions.isNotNull(eType) ? eType.Category.toBuiltIn() : BuiltInCategory.INVALID;
                bResult = ItBaseExtensions.isNotNull(builtIn) && ItBaseExtensions.isNotNull(eType);
            }
            return bResult;
        }
    }
}
