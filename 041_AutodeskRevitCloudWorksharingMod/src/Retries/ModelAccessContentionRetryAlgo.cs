/*
 * Adds model access contention to the exceptions a patient retry keeps retrying. A FaultException
 * carrying ModelAccessContentionFault, or a CentralModelAccessContentionException, counts as
 * retryable. Any other exception is judged by PatientOperationRetryAlgo.
 */
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using DataStorageClient.Exceptions;
using System;
using System.ServiceModel;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    public class ModelAccessContentionRetryAlgo : PatientOperationRetryAlgo
    {
        /// <summary>
        /// Same as the four-argument constructor, with null passed as the base retry algorithm.
        /// </summary>
        public ModelAccessContentionRetryAlgo(ServiceModelSessionToken sessionToken,
                                              string accessDesc,
                                              ICentralLockedCallBackWrapper centralLockedCallBackWrapper)
            : this(sessionToken, accessDesc, null, centralLockedCallBackWrapper)
        {
        }

        public ModelAccessContentionRetryAlgo(ServiceModelSessionToken sessionToken,
                                              string accessDesc,
                                              Autodesk.Revit.CloudWorksharing.Shared.IModelAccessRetryAlgorithm baseRetryAlgo,
                                              ICentralLockedCallBackWrapper centralLockedCallBackWrapper)
            : base(sessionToken, accessDesc, baseRetryAlgo, centralLockedCallBackWrapper)
        {
        }

        /// <summary>
        /// Wraps an existing patient retry algorithm instead of building one from a session token.
        /// </summary>
        public ModelAccessContentionRetryAlgo(PatientOperationRetryAlgo innerPatientOperationRetryAlgo)
            : base(innerPatientOperationRetryAlgo)
        {
        }

        protected override bool shouldRetryForException(Exception e)
        {
            if ((e is FaultException<ModelAccessContentionFault>) || (e is CentralModelAccessContentionException))
            {
                return true;
            }

            return base.shouldRetryForException(e);
        }
    }
}
