/*
 * Swaps a Retry object's algorithm for a patient one on construction and puts the saved one back
 * on Dispose, so it fits a using block. A null Retry makes both the swap and the restore do
 * nothing.
 */
using System;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    /// <summary>
    /// A resource class which temporarily changes the retry algorithm
    /// and automatically restores it when leaving the using scope.
    /// </summary>
    public class PatientOperationRetry : IDisposable
    {
        public PatientOperationRetry(Retry retry, Autodesk.Revit.CloudWorksharing.Shared.IModelAccessRetryAlgorithm patientRetryAlgo)
        {
            if (retry == null)
            {
                return;
            }
            mRetryObj = retry;
            // Saved before the swap so Dispose restores exactly the previous value, even when that
            // value was null.
            mOriginalRetryAlgo = retry.RetryAlgorithm;
            retry.RetryAlgorithm = patientRetryAlgo;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && mRetryObj != null)
            {
                mRetryObj.RetryAlgorithm = mOriginalRetryAlgo;
            }
        }

        #region Member Variables
        private Retry mRetryObj;
        private Autodesk.Revit.CloudWorksharing.Shared.IModelAccessRetryAlgorithm mOriginalRetryAlgo;
        #endregion Member Variables
    }
}
