using Autodesk.Revit.CloudWorksharing.Shared;
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    public class ModelAccessRetrier : IModelAccessRetrier
    {
        public List<object> Retry(IModelAccessRetryAlgorithm retryAlgo, MulticastDelegate methodToRetry, params object[] methodArgs)
        {
            // The general algorithm with count 1 is the innermost layer: two plain attempts with
            // no other logic.
            Retry retry = new Retry(new GeneralRetryAlgo(1), false); //this will always be the inner most retry which just retries the method with no additional logic
            // Disposing the patient retry at the end of the using block ends that layer once the
            // call has finished or failed.
            using (PatientOperationRetry patientRetry = new PatientOperationRetry(retry, retryAlgo))
            {
                return retry.WorkerMethodForRetrying(methodToRetry, methodArgs);
            }
        }
    }
}
