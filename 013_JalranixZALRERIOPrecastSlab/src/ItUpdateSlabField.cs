/*
 * Walks a field subtree depth first. Nested ItSlabField children are handled by the same method on
 * this instance, ItSlabElement children go to updateSlabElement, and other children are ignored.
 * Results are OR-combined, and no transaction is opened here. updateReinforcement prunes any field
 * whose RecreateFamilies is false.
 */
using Jalranix.ZALRERIO.Events;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Update task for hosting floor field level.
    /// </summary>
    public class ItUpdateSlabField : ItUpdateSlabBase
    {
        /// <summary>
        /// Shared element updater for all element children in the subtree; it must be set before
        /// any is reached.
        /// </summary>
        protected ItUpdateSlabElement updateSlabElement { set; get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItUpdateSlabField"/> class.
        /// Primary Constructor.
        /// </summary>
        /// <param name="doc">The Revit document.</param>
        /// <param name="productType">Product type of floor</param>
        public ItUpdateSlabField(Document doc, ProductType productType)
            : base(doc, productType)
        {
        }

        public ItUpdate.Result updateNewElement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            // Recursion follows the field tree's depth; elements are delegated one level at a
            // time.
            foreach (ItElemInfo child in elemInfo.children)
            {
                if (child.data is ItSlabField)
                {
                    result |= this.updateNewElement(child, todo);
                }
                else if (child.data is ItSlabElement)
                {
                    result |= this.updateSlabElement.updateNewElement(child, todo);
                }
            }

            return result;
        }

        public ItUpdate.Result updateReinforcement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;
            // Pruning happens per field. If a field is not flagged, nothing below it is visited,
            // even flagged elements: field false with element child true gives Nothing.
            if (!elemInfo.RecreateFamilies)
            {
                return result;
            }

            foreach (ItElemInfo child in elemInfo.children)
            {
                if (child.data is ItSlabField)
                {
                    result |= this.updateReinforcement(child, todo);
                }
                else if (child.data is ItSlabElement && child.RecreateFamilies)
                {
                    result |= this.updateSlabElement.updateReinforcement(child, todo);
                }
            }

            return result;
        }

        public ItUpdate.Result updateModifiedElement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            foreach (ItElemInfo child in elemInfo.children)
            {
                if (child.data is ItSlabField)
                {
                    result |= this.updateModifiedElement(child, todo);
                }
                else if (child.data is ItSlabElement)
                {
                    // The element updater's updateModifiedElement returns Nothing, so element
                    // children add no flags.
                    result |= this.updateSlabElement.updateModifiedElement(child, todo);
                }
            }

            return result;
        }

        public ItUpdate.Result createReinforcement(ItElemInfo elemInfo, ItToDo todo)
        {
            ItUpdate.Result result = ItUpdate.Result.Nothing;

            foreach (ItElemInfo child in elemInfo.children)
            {
                if (child.data is ItSlabField)
                {
                    result |= this.createReinforcement(child, todo);
                }
                else if (child.data is ItSlabElement)
                {
                    // The element updater decides whether each part gets reinforcement.
                    result |= this.updateSlabElement.createReinforcement(child, todo);
                }
            }

            return result;
        }
    }
}
