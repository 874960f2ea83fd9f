/*
 * Immutable event-argument object for reinforcement creation. The constructor fixes the document,
 * reinforcement options, assembly instance ids, product type and mode. After that only Cancel can
 * change, so handlers can ask for cancellation while every other value stays as the raiser
 * supplied it.
 */
namespace Jalranix.ZALRERIO.Reinforcement.Events
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Jalranix.ZALRERIO.Events;
    internal class CreatingReinforcementIntEventArgs : IReinforcementIntEventArgsWithAssemblyIdList
    {


        /// <summary>
        /// <see cref="CreatingReinforcementIntEventArgs" />
        /// </summary>
        public CreatingReinforcementIntEventArgs(Document document, IReinforcementApiOptions options, IEnumerable<ElementId> assemblyInstanceIds, ProductType product, ReinforcementMode mode, bool isCancelable = false, bool cancel = false)
        {
            Document = document;
            Options = options;
            // The sequence reference is stored as given and is not enumerated here, so a lazily
            // evaluated sequence runs again each time a handler enumerates it.
            AssemblyInstanceIds = assemblyInstanceIds;
            Product = product;
            Mode = mode;
            // Both flags default to false, so the arguments are neither cancelable nor cancelled
            // unless the raiser says otherwise.
            IsCancelable = isCancelable;
            Cancel = cancel;
        }

        /// <summary>
        /// <inheritdoc cref="ICancelableIntEventArgs.Cancel" />
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// Only the constructor sets this. Nothing in this class stops a handler from setting
        /// Cancel when IsCancelable is false, so whoever reads the arguments must check both.
        /// </summary>
        public bool IsCancelable { get; }
        /// <summary>
        /// <inheritdoc cref="IReinforcementIntEventArgs.Document"/>
        /// </summary>
        public Document Document { get; }
        /// <summary>
        /// <inheritdoc cref="IReinforcementIntEventArgs.Options"/>
        /// </summary>
        public IReinforcementApiOptions Options { get; }
        /// <summary>
        /// <inheritdoc cref="IReinforcementIntEventArgsWithAssemblyIdList.AssemblyInstanceIds"/>
        /// </summary>
        public IEnumerable<ElementId> AssemblyInstanceIds { get; }

        /// <summary>
        /// <inheritdoc cref="IReinforcementIntEventArgs.Product" />
        /// </summary>
        public ProductType Product { get; }

        /// <summary>
        /// <inheritdoc cref="IReinforcementIntEventArgs.Mode" />
        /// </summary>
        public ReinforcementMode Mode { get; }
    }
}
