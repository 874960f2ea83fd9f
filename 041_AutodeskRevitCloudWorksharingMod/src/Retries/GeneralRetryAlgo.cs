/*
 * Runs a delegate through DynamicInvoke with a bounded number of retries and logs each call and
 * its return with a timestamp. DynamicInvoke wraps whatever the target throws, so the catch block
 * classifies the inner exception to decide between retrying and rethrowing. General service faults
 * and communication errors are retried. Quota errors, missing models and every other error are
 * rethrown at once. When the retries run out, the first retryable exception seen is thrown, not
 * the last one.
 */
using Autodesk.Http;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using Autodesk.Revit.RS.Common.ClientServer.Proxy;
using DataStorageClient.Exceptions;
using DataStorageServices;
using System;
using System.ServiceModel;
using System.Threading;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Retries
{
    public class GeneralRetryAlgo : IModelAccessRetryAlgorithm
    {
        /// <summary>
        /// Number of retries after the first attempt, so retryMethod makes up to m_nRetryCount + 1
        /// attempts.
        /// </summary>
        private uint m_nRetryCount = 1;

        public GeneralRetryAlgo(uint nRetryCount)
        {
            m_nRetryCount = nRetryCount;
        }

        /// <summary>
        /// Returns the delegate's result from the first attempt that does not throw. Before any
        /// attempt, it throws ServerCommandSkippedException when server-based operations are not
        /// allowed.
        /// </summary>
        public virtual object retryMethod(MulticastDelegate del, ref object[] argList)
        {
            if (RevitDBService.serverBasedOperationIsAllowed() == false)
            {
                throw new ServerCommandSkippedException();
            }

            object rtnVal = null;
            int retryNum = 0;
            Exception cachedThatOne = null;
            // retryNum counts the failed attempts so far. With m_nRetryCount 2, the loop runs for
            // retryNum 0, 1 and 2.
            while (retriesLeft(retryNum))
            {
                // Delays start only from the fourth attempt: retryNum 3 sleeps 2000 ms and
                // retryNum 4 sleeps 4000 ms, while the first three attempts run back to back.
                if (shouldDelayRetry(retryNum))
                {
                    //just in case something is wrong in the network, let's take a breath before we return to the surface...
                    System.Threading.Thread.Sleep((retryNum - 2) * 2000);
                }

                try
                {
                    // A call that carries a RestClientContext is logged by its request type name.
                    // Any other call is logged by the delegate's method name plus the session
                    // correlation id.
                    RestClientContext restClientContext = GetRestClientContext(argList);
                    if (restClientContext != null)
                    {
                        string methodName = restClientContext.RequestContext.Request.GetType().ToString();
                        DateTime dt = DateTime.Now;
                        DataStorageClientUtils.LogMessage(string.Format("Time: {0}:{1:d3} Calling: {2})", dt.ToString("M/d/yyyy HH:mm:ss"), dt.Millisecond, methodName));
                        rtnVal = del.DynamicInvoke(argList);
                        DateTime dt2 = DateTime.Now;
                        DataStorageClientUtils.LogMessage(string.Format("Time: {0}:{1:d3} Returned from: {2}", dt2.ToString("M/d/yyyy HH:mm:ss"), dt2.Millisecond, methodName));
                    }
                    else
                    {
                        string correlationId = GetCorrelationId(argList);
                        DateTime dt = DateTime.Now;
                        DataStorageClientUtils.LogMessage(string.Format("Time: {0}:{1:d3} Calling: {2} (Correlation ID = {3})", dt.ToString("M/d/yyyy HH:mm:ss"), dt.Millisecond, del.Method.Name, correlationId));
                        rtnVal = del.DynamicInvoke(argList);
                        DateTime dt2 = DateTime.Now;
                        DataStorageClientUtils.LogMessage(string.Format("Time: {0}:{1:d3} Returned from: {2}", dt2.ToString("M/d/yyyy HH:mm:ss"), dt2.Millisecond, del.Method.Name));
                    }
                }
                catch (Exception e)
                {
                    // Runs on every failure, including failures that are rethrown further down.
                    ProxyProvider.Instance.ClearProxyCache();
                    Exception innerE = e.InnerException;

                    // With no inner exception there is nothing to classify, so the exception is
                    // logged and rethrown as is, without a retry.
                    if (null == innerE)
                    {
                        DataStorageClientUtils.LogMessage("Model Service communication failed with no inner exception");
                        DataStorageClientUtils.LogMessage(e); // throw without logging would throw into WER
                        throw;
                    }

                    if (retriesLeft(retryNum))
                    {
                        if (ShouldRetry(innerE))
                        {
                            // A retryable fault whose cause is a QuotaExceededException is not
                            // retried; the quota exception itself is thrown.
                            if ((innerE.InnerException != null) && (innerE.InnerException is QuotaExceededException))
                            {
                                //if we throw a quota exceeded error, don't keep on retrying
                                DataStorageClientUtils.LogMessage(innerE.InnerException);
                                throw innerE.InnerException;
                            }

                            if (cachedThatOne == null)
                            {
                                //cache the first retryable exception as the return when retries are exhausted
                                cachedThatOne = innerE;
                            }
                        }
                        else
                        {
                            // For a non-retryable error, a missing model is logged to the client
                            // log and any other error is written to the journal. In both cases the
                            // inner exception is rethrown.
                            if ((innerE is FaultException<ModelMissingFault>) || (innerE is ServerModelMissingException))
                            {
                                DataStorageClientUtils.LogMessage(innerE);
                                throw innerE;
                            }

                            DataStorageExceptionHanlder.outputExceptionMessageToJournal(innerE);
                            throw innerE;
                        }
                    }

                    // Reached only for retryable failures, and each one is written to the journal
                    // before it is counted.
                    DataStorageClientUtils.LogMessage("Retry Count: " + retryNum + " . Caught exception: ");
                    DataStorageExceptionHanlder.outputExceptionMessageToJournal(e.InnerException);

                    // Example with m_nRetryCount 1: attempt 0 fails and is cached, retryNum
                    // becomes 1 and the loop retries. Attempt 1 fails, retryNum becomes 2, 2 > 1,
                    // and the exception from attempt 0 is thrown.
                    retryNum++;
                    if (!retriesLeft(retryNum))
                    {
                        throw cachedThatOne;
                    }
                    continue;
                }

                // Success ends the loop, and rtnVal holds the delegate's return value.
                break;
            }

            return rtnVal;
        }

        private bool retriesLeft(int retryNum)
        {
            return retryNum <= m_nRetryCount;
        }

        private bool shouldDelayRetry(int retryNum)
        {
            return retryNum > 2;
        }

        private bool ShouldRetry(Exception ex)
        {
            return (DataStorageExceptionHandlerUtility.IsGeneralServiceFault(ex) || DataStorageExceptionHandlerUtility.IsServiceCommunicationException(ex));
        }

        /// <summary>
        /// Returns the OperationGUID of the first ServiceSessionToken argument, or an empty string
        /// when args is null or holds no such token.
        /// </summary>
        private string GetCorrelationId(params object[] args)
        {
            string correlationId = string.Empty;
            if (args != null)
            {
                foreach (object arg in args)
                {
                    if (arg is ServiceSessionToken)
                    {
                        ServiceSessionToken sessionToken = arg as ServiceSessionToken;
                        correlationId = sessionToken.OperationGUID;
                        break;
                    }
                }
            }
            return correlationId;
        }

        /// <summary>
        /// Returns the first RestClientContext argument, or null when none is present. Null selects
        /// the correlation-id logging path in retryMethod.
        /// </summary>
        private RestClientContext GetRestClientContext(object[] argList)
        {
            RestClientContext restContext = null;
            if (argList != null)
            {
                foreach (object arg in argList)
                {
                    if (arg is RestClientContext)
                    {
                        restContext = (RestClientContext)arg;
                        break;
                    }
                }
            }
            return restContext;
        }
    }
}
