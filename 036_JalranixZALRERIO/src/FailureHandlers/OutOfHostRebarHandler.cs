/*
 * Removes every outside-of-host rebar warning: DeleteFailure always agrees and HandleFailure
 * always declines. FailureHandler therefore deletes each such message and returns
 * ProceedWithCommit whenever at least one is present and resolution is permitted.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.FailureHandlers
{
    public class OutOfHostRebarHandler : FailureHandler
    {
        #region Public Static Methods

        /// <summary>
        /// Static and shared by all instances; WatchedFailures returns this list itself, not a
        /// copy.
        /// </summary>
        private static List<FailureDefinitionId> _watchedFailures = new List<FailureDefinitionId>
        {
            BuiltInFailures.RebarFailures.OutSideOfHost,
        };
        #endregion

        #region Public Methods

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
