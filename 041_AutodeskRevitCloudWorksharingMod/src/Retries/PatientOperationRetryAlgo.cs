using System;
using System.ServiceModel;

using Autodesk.Revit.RS.Common.ClientServer.Proxy;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Locks;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using Autodesk.Revit.CloudWorksharing.Shared;
using System.Threading;
using DataStorageClient.Exceptions;
using DataStorageServices;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    // Method of patient retrying (using nested retrying algorithm) when the process is
    // already in patient access status. Call retryMethod to let the nested retry 
    // algorithm decides wether to retry when contention occurs. When a patient operation
    // has started, it incurs patient retrying every certain time intervals.
    public abstract class PatientOperationRetryAlgo : Autodesk.Revit.CloudWorksharing.Shared.IModelAccessRetryAlgorithm, IAccessSurrogate
    {
        /// <summary>
        /// Chains to the full constructor with no base retry algorithm and no central-locked
        /// callback, so doAccess falls back to a GeneralRetryAlgo with a limit of 5.
        /// </summary>
        public PatientOperationRetryAlgo(ServiceModelSessionToken sessionToken, string accessDescription) : this(sessionToken, accessDescription, null, null) {}

        // Allow user to specify the retry algorithm to use when the access operation is
        // not occupying the patient access thread
        public PatientOperationRetryAlgo(ServiceModelSessionToken sessionToken, string accessDescription, IModelAccessRetryAlgorithm baseRetryAlgo, ICentralLockedCallBackWrapper centralLockedCallBackWrapper)
        {
            // A null inner surrogate means doAccess runs the call itself through the base retry
            // algorithm instead of delegating.
            mInnerAccessSurrogate = null;
            mBaseRetryAlgo = baseRetryAlgo;
            SessionToken = sessionToken;
            AccessDescription = accessDescription;
            mCentralLockedCallBackWrapper = centralLockedCallBackWrapper;
        }

        // This constructor is provided for easier chaining of patient operations
        public PatientOperationRetryAlgo(PatientOperationRetryAlgo innerPatientOperationRetryAlgo)
        {
            // base is not needed because it will always invoke the inner surrogates
            mInnerAccessSurrogate = innerPatientOperationRetryAlgo;
            // The chaining constructor leaves the central-locked callback wrapper unset, so
            // retryMethod passes null for it to invokePatientModelAccess.
            mBaseRetryAlgo = null;
            SessionToken = innerPatientOperationRetryAlgo.SessionToken;
            AccessDescription = innerPatientOperationRetryAlgo.AccessDescription;
        }

        /// <summary>
        /// Subclass could override this to decide retrying on exception or returned value. They're not
        /// mutual exclusive. By default no retrying is expected
        /// </summary>

        protected virtual Boolean shouldRetryForException(Exception e)
        {
            // By default, this patient operation does not retry if there is excepton
            return false;
        }

        /// <summary>
        /// Called from IsDone and Succeeded; returning true for a returned value keeps the
        /// operation not done and not succeeded.
        /// </summary>
        protected virtual Boolean shouldRetryForReturnedValue(Object oReturn)
        {
            // By default, this patient operation does not retry if there is returned value (even if that
            // returned value is NULL because nothing is found.)
            return false;
        }

        public ServiceModelSessionToken SessionToken { get; set; }
        public string AccessDescription { get; set; }

        /// <summary>
        /// Stores the delegate and the argument array so doAccess can hand them on, including to an
        /// inner surrogate, without the caller present.
        /// </summary>
        private void setMethodAndArguments(MulticastDelegate delMethod, ref object[] argList)
        {
            mDelegateMethod = delMethod;
            mArguments = argList;
        }

        /// <summary>
        /// Rethrows whatever the last doAccess attempt left behind; a contention fault becomes a
        /// retry-dismissed fault carrying the same message, so callers see that patient retrying
        /// gave up.
        /// </summary>
        private object getReturnedValue()
        {
            //
            // Cache last exception which is only available when retry operation did not
            // entirely retry in the manner of entering & leaving patient access status.
            // This happens when the retry operation is not interrupted at "Enter()" phase.
            if (mLastException != null)
            {
                // Convert ModelAccessContention to RetryDismissed
                if (mLastException is FaultException<ModelAccessContentionFault>)
                    throw new FaultException<ModelAccessContentionRetryDismissedFault>(
                                                new ModelAccessContentionRetryDismissedFault(),
                                                new FaultReason(mLastException.Message));

                // Otherwise simply throw the encounted exception
                throw mLastException;
            }
            // Returned value should always available otherwise exception would
            // have been thrown above
            return mReturnedValue;
        }

        /// <summary>
        /// Precondition: server-based operations must be allowed and SessionToken must be set. Each
        /// call stamps a fresh OperationGUID on the shared token, so concurrent calls with one
        /// token overwrite each other's value.
        /// </summary>
        public virtual object retryMethod(MulticastDelegate del, ref object[] argList)
        {
            if (!RevitDBService.serverBasedOperationIsAllowed())
                throw new ServerCommandSkippedException();

            setMethodAndArguments(del, ref argList);

            var sToken = this.SessionToken;
            if (sToken == null)
            {
                throw new NotSupportedException("SessionToken should not be empty, is it possible used by PAC?");
            }

            // Set a (GUID + Thread ID) key for each operation in order to track things in log later on
            sToken.OperationGUID = Guid.NewGuid().ToString();
            DataStorageClientUtils.LogServiceSessionToken("PatientOperationRetryAlgo.retryMethod", sToken);

            // Cleared before each run so a cancel from an earlier call does not count against this
            // one.
            mIsCancelled = false;
            // This call drives doAccess, IsDone and cancel through the surrogate interface; the
            // result is only read afterward through getReturnedValue.
            PatientModelAccessService.invokePatientModelAccess(this, this.SessionToken, this.AccessDescription, this.mCentralLockedCallBackWrapper);
            // Cancelled yet done is only logged; the outcome still comes from getReturnedValue.
            if (mIsCancelled && this.IsDone)
            {
                DataStorageClientUtils.LogMessage("Unexpected situation when canceling patient operation");
            }
            return getReturnedValue();
        }

        public void doAccess()
        {
            // Resets the outcome before each attempt so IsDone and Succeeded never reflect an
            // earlier try.
            mIsReturned = false;
            mReturnedValue = null;
            mLastException = null;
            try
            {
                if (mInnerAccessSurrogate != null)
                {
                    PatientOperationRetryAlgo innerPRAlgo = mInnerAccessSurrogate as PatientOperationRetryAlgo;
                    // Passes the arguments by ref so out values written by the inner algorithm
                    // reach this object's array.
                    innerPRAlgo.setMethodAndArguments(mDelegateMethod, ref mArguments);
                    innerPRAlgo.doAccess();
                    // getReturnedValue rethrows the inner failure, so it lands in the catch below
                    // as this object's last exception.
                    mReturnedValue =innerPRAlgo.getReturnedValue();
                }
                else
                    mReturnedValue = (mBaseRetryAlgo ?? new GeneralRetryAlgo(5u)).retryMethod(mDelegateMethod, ref mArguments);
                mIsReturned = true;
            }
            catch (Exception e)
            {
                // Clears the proxy cache on any failure, so the next attempt builds fresh proxies.
                ProxyProvider.Instance.ClearProxyCache();
                mLastException = e;
                mIsReturned = false;
            }
        }

        /// <summary>
        /// Done when the inner surrogate, if any, is done and the subclass declines to retry the
        /// exception or the returned value. With the default overrides this is always true after
        /// doAccess.
        /// </summary>
        public bool IsDone
        {
            get
            {
                return (mInnerAccessSurrogate == null || mInnerAccessSurrogate.IsDone) &&
                ((!mIsReturned && !shouldRetryForException(mLastException)) ||
                 (mIsReturned && !shouldRetryForReturnedValue(mReturnedValue)));
            }
        }
        /// <summary>
        /// Succeeded requires a returned value, not an exception, that the subclass accepts, plus
        /// inner success when chained.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return (mInnerAccessSurrogate == null || mInnerAccessSurrogate.Succeeded) &&
                    (mIsReturned && !shouldRetryForReturnedValue(mReturnedValue));
            }
        }

        /// <summary>
        /// Only records the request; nothing here stops an attempt in progress.
        /// </summary>
        public void cancel()
        {
            mIsCancelled = true;
            return;
        }

        private IAccessSurrogate mInnerAccessSurrogate;
        private IModelAccessRetryAlgorithm mBaseRetryAlgo;
        private MulticastDelegate mDelegateMethod;
        private Object[] mArguments;
        private Object mReturnedValue;
        private Exception mLastException;
        private Boolean mIsReturned;
        private Boolean mIsCancelled;
        ICentralLockedCallBackWrapper mCentralLockedCallBackWrapper;
    }
}
