/*
 * Deletes every inaccurate-sketch-line warning during failure preprocessing without resolving any.
 * Whenever such a message appears and resolution is permitted, FailureHandler returns
 * ProceedWithCommit.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.FailureHandlers
{
    public class InnacurateSketchLineHandler : FailureHandler
    {
        #region Public Static Methods

        private static List<FailureDefinitionId> _watchedFailures = new List<FailureDefinitionId>
        {
            BuiltInFailures.InaccurateFailures.InaccurateSketchLine,
        };

        #endregion


        #region Public Methods

        /// <summary>
        /// Unconditional, unlike DuplicateRebarHandler, which checks the elements before deleting.
        /// </summary>
        public override bool DeleteFailure(FailureMessageAccessor failure)
        {
            return true;
        }

        public override bool HandleFailure(FailureMessageAccessor failure)
        {
            return false;
        }

        public override IList<FailureDefinitionId> WatchedFailures()
        {
            return _watchedFailures;
        }

        #endregion
    }
}
