/*
 * Carries the document and the id of a newly created assembly instance to internal event handlers.
 * Handlers cannot cancel it: Cancel always reads false, and setting it throws.
 */
using System;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class CreatedAssemblyIntEventArgs : EventArgs, IInternalEventArgs
    {
        #region Properties

        /// <summary>
        /// Never assigned, so it always stays false.
        /// </summary>
        public bool IsCancelable { get; }

        public Document Document { get; }

        public ElementId AssemblyInstanceId { get; }

        /// <summary>
        /// Not Implemented;
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public bool Cancel
        {
            get
            {
                return false;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        #region Constructors

        public CreatedAssemblyIntEventArgs(Document document, ElementId assemblyInstanceId)
        {
            Document = document;
            AssemblyInstanceId = assemblyInstanceId;
        }
        #endregion
    }
}
