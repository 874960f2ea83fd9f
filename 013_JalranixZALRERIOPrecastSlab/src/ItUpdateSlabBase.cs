using Jalranix.ZALRERIO.Events;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Update tasks for hosting floor levels.
    /// </summary>
    public class ItUpdateSlabBase : ItUpdate
    {
        protected Floor floor { set; get; }

        protected Element symbol { set; get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItUpdateSlabBase"/> class.
        /// Primary Constructor.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="productType">Product type of floor</param>
        public ItUpdateSlabBase(Document doc, ProductType productType)
            : base(doc, productType)
        {
        }

        /// <summary>
        /// Sets the fields for this updater, this gets passed a combination of the parameters. Some derived classes will just cast and use one of the parameters
        /// </summary>
        /// <param name="todo">ItToDo</param>
        /// <returns>True if successful, otherwise false.</returns>
        public override bool setFieldsFrom(ItToDo todo)
        {
            var result = false;
            if (todo is ItToDoSlab todoSlab && todoSlab.isNotNull())
            {
                // These fields are shared by all slab updaters; the derived setFieldsFrom methods
                // rely on them being set here first.
                this.doc = todoSlab.doc;
                this.floor = todoSlab.floor;
                this.symbol = todoSlab.symbol;

                result = true;
            }

            return result;
        }
    }
}
