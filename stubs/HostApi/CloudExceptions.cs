// Stand-in for the host API's exceptions of cloud and server models (Autodesk.Revit.Exceptions).
namespace Autodesk.Revit.Exceptions
{
    public class RevitServerCommunicationException : ApplicationException
    {
        public RevitServerCommunicationException() : base("The server could not be reached.") { }
        public RevitServerCommunicationException(string message) : base(message) { }
    }

    public class ServerModelCorruptedException : ApplicationException
    {
        public ServerModelCorruptedException() : base("The model on the server is corrupted.") { }
    }

    public class InsufficientResourcesException : ApplicationException
    {
        public InsufficientResourcesException() : base("There is not enough disk space or memory.") { }
    }

    public class CentralModelMissingException : ApplicationException
    {
        public CentralModelMissingException() : base("The central model is missing.") { }
    }

    public class CentralModelContentionException : ApplicationException
    {
        public CentralModelContentionException() : base("The central model is in use by another user.") { }
    }
}
