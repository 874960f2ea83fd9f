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
