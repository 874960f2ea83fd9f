using System;
using System.Threading;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using DataStorageServices;

namespace Autodesk.Revit.CloudWorksharing.ModelData.ModelService
{
    /// <summary>
    /// Waits patiently for a model another user holds: tries the access again at intervals until it is
    /// done, the central-locked callback says to stop waiting, or the attempts run out.
    /// </summary>
    public static class PatientModelAccessService
    {
        public static TimeSpan RetryInterval { get; set; } = TimeSpan.FromSeconds(5);
        public static int MaxAttempts { get; set; } = 120;

        public static void invokePatientModelAccess(IAccessSurrogate accessSurrogate, ServiceModelSessionToken sessionToken, string accessDescription, ICentralLockedCallBackWrapper centralLockedCallBackWrapper)
        {
            for (int attempt = 1; ; attempt++)
            {
                accessSurrogate.doAccess();
                if (accessSurrogate.IsDone)
                {
                    return;
                }

                DataStorageClientUtils.LogMessage($"Patient access '{accessDescription}' (operation {sessionToken?.OperationGUID}): model in use, attempt {attempt}.");
                if (attempt >= MaxAttempts || (centralLockedCallBackWrapper != null && !centralLockedCallBackWrapper.ContinueWaiting(accessDescription, attempt)))
                {
                    accessSurrogate.cancel();
                    return;
                }

                Thread.Sleep(RetryInterval);
            }
        }
    }
}
