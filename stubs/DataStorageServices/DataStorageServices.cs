// Stand-in for the model data storage client's services (DataStorageServices): its log, the mapping
// of failures to the journal, the classification of service faults, and the host's switch that allows
// server-based operations.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;

namespace DataStorageServices
{
    public static class DataStorageClientUtils
    {
        /// <summary>The storage client's log of this session.</summary>
        internal static readonly List<string> Log = new List<string>();

        public static void LogMessage(string message)
        {
            lock (Log)
                Log.Add(message);
        }

        public static void LogMessage(Exception exception) => LogMessage(exception?.GetType().Name + ": " + exception?.Message);

        public static void LogServiceSessionToken(string where, ServiceSessionToken token) =>
            LogMessage($"{where}: operation {token?.OperationGUID} user {token?.UserName}");
    }

    public static class DataStorageExceptionHanlder
    {
        /// <summary>The failures reported to the journal.</summary>
        internal static readonly List<string> Journal = new List<string>();

        public static void outputExceptionMessageToJournal(Exception exception)
        {
            if (exception == null)
                return;
            lock (Journal)
                Journal.Add(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public static class DataStorageExceptionHandlerUtility
    {
        /// <summary>A fault the service sent (other than the model-specific faults the callers test first).</summary>
        public static bool IsGeneralServiceFault(Exception exception) =>
            exception is FaultException && !(exception.GetType().IsGenericType);

        /// <summary>The service could not be reached or the connection broke.</summary>
        public static bool IsServiceCommunicationException(Exception exception) =>
            exception is CommunicationException && !(exception is FaultException) || exception is TimeoutException
            || exception is DataStorageClient.Exceptions.ServerCommunicationException;
    }

    public static class RevitDBService
    {
        /// <summary>Off while the host runs without cloud access (e.g. a journal replay offline).</summary>
        internal static bool ServerBasedOperationsAllowed { get; set; } = true;

        public static bool serverBasedOperationIsAllowed() => ServerBasedOperationsAllowed;
    }
}
