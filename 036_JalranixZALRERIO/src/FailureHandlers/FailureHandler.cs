/*
 * Base class for Revit failure preprocessors that act on a fixed set of failure definitions.
 * PreprocessFailures first stores the document in Doc. For each watched message, it then lets the
 * subclass resolve it through HandleFailure and remove it through DeleteFailure. It returns
 * ProceedWithCommit only when it resolved or deleted something.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.FailureHandlers
{
    public abstract class FailureHandler : IFailuresPreprocessor
    {
        #region Properties

        protected Document Doc { get; set; }

        #endregion


        #region Public Methods

        public abstract IList<FailureDefinitionId> WatchedFailures();
        public abstract bool HandleFailure(FailureMessageAccessor failure);

        public abstract bool DeleteFailure(FailureMessageAccessor failure);

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            if (!failuresAccessor.IsFailureResolutionPermitted())
            {
                return FailureProcessingResult.Continue;
            }

            // Set before any subclass callback runs, because DeleteFailure implementations read
            // elements through Doc.
            Doc = failuresAccessor.GetDocument();

            bool canceled = false;

            IList<FailureDefinitionId> watchedFailures = WatchedFailures();

            IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();

            foreach (FailureMessageAccessor failure in failures)
            {
                if (!watchedFailures.Contains(failure.GetFailureDefinitionId()))
                {
                    continue;
                }

                // HandleFailure is only consulted for messages that have resolutions, but
                // DeleteFailure runs for every watched message, even one that was just resolved.
                if (failure.HasResolutions() && HandleFailure(failure))
                {
                    failuresAccessor.ResolveFailure(failure);
                    canceled = true;
                }

                if (DeleteFailure(failure))
                {
                    failuresAccessor.DeleteWarning(failure);
                    canceled = true;
                }
            }

            // If nothing was resolved or deleted, the method returns Continue and leaves failure
            // processing unchanged.
            if (!canceled)
            {
                return FailureProcessingResult.Continue;
            }

            return FailureProcessingResult.ProceedWithCommit;
        }

        #endregion
    }
}
