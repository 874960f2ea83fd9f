/*
 * An exception that carries, besides its message, the id of the Revit element involved, so code
 * that catches it can look that element up in the document.
 */
using System;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Exceptions
{
    public class SplitByOpeningNotSupportedException : Exception
    {
        #region Properties

        public ElementId ElementId { get; }

        #endregion

        #region Constructors

        public SplitByOpeningNotSupportedException(string message, ElementId elementId)
            : base(message)
        {
            ElementId = elementId;
        }

        #endregion
    }
}
