// Stand-in for the model data storage client's exceptions (DataStorageClient.Exceptions).
using System;

namespace DataStorageClient.Exceptions
{
    public class UnauthenticatedClientUserException : Exception
    {
        public UnauthenticatedClientUserException() : base("The user is not signed in.") { }
    }

    public class ServerCommunicationException : Exception
    {
        public ServerCommunicationException() : base("The cloud service could not be reached.") { }
        public ServerCommunicationException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace DataStorageClient.Exceptions
{
    public class ServerCommandSkippedException : Exception
    {
        public ServerCommandSkippedException() : base("Server-based operations are not allowed now.") { }
    }

    public class CentralModelAccessContentionException : Exception
    {
        public CentralModelAccessContentionException() : base("The central model is in use by another user.") { }
    }

    public class ServerModelMissingException : Exception
    {
        public ServerModelMissingException() : base("The model is missing on the server.") { }
    }

    /// <summary>Failures of the central model, and the mapping of server faults to them.</summary>
    public class CentralModelException : Exception
    {
        public CentralModelException(string message) : base(message) { }

        /// <summary>Whether the failure is one of the central model (a model fault or its managed form).</summary>
        public static bool CreateCentralModelException(Exception exception) =>
            exception is CentralModelException || exception is CentralModelAccessContentionException || exception is ServerModelMissingException
            || exception is System.ServiceModel.FaultException<Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess.ModelAccessContentionFault>
            || exception is System.ServiceModel.FaultException<Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess.ModelAccessContentionRetryDismissedFault>
            || exception is System.ServiceModel.FaultException<Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelMissingFault>;
    }

    /// <summary>Failures of the service, and the mapping of server and communication faults to them.</summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message) { }

        /// <summary>Whether the failure is a service fault or a communication failure.</summary>
        public static bool CreateServiceOrServiceCommunicationException(Exception exception) =>
            exception is ServiceException || exception is ServerCommunicationException
            || DataStorageServices.DataStorageExceptionHandlerUtility.IsGeneralServiceFault(exception)
            || DataStorageServices.DataStorageExceptionHandlerUtility.IsServiceCommunicationException(exception);
    }
}

namespace DataStorageClient.ClientServer
{
    /// <summary>The contract of the local cache service that is told of model activity.</summary>
    [System.ServiceModel.ServiceContract]
    public interface IPacService
    {
        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void SendActivity(string eventText, string eventContents);
    }
}
