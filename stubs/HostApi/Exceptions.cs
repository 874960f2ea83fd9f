// Stand-in for the host API's exception classes (Autodesk.Revit.Exceptions): the public (message)
// constructors and the internal ones that take the FunctionId of the throwing host function.
namespace Autodesk.Revit.Exceptions
{
    public class FunctionId
    {
        public FunctionId(string file, int line, string function) { File = file; Line = line; Function = function; }
        public string File { get; }
        public int Line { get; }
        public string Function { get; }
    }

    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException() { }
        public ApplicationException(string message) : base(message) { }
        public ApplicationException(string message, System.Exception inner) : base(message, inner) { }
        internal ApplicationException(FunctionId id, string message) : base(message) { FunctionId = id; }
        public FunctionId FunctionId { get; }
    }

    public class InternalException : ApplicationException
    {
        public InternalException(string message) : base(message) { }
        internal InternalException(FunctionId id, string message) : base(id, message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException() { }
        public InvalidOperationException(string message) : base(message) { }
        public InvalidOperationException(string message, System.Exception inner) : base(message, inner) { }
        internal InvalidOperationException(FunctionId id, string message) : base(id, message) { }
    }

    public class InvalidObjectException : InvalidOperationException
    {
        public InvalidObjectException() : base("The referenced object is not valid.") { }
        public InvalidObjectException(string message) : base(message) { }
        internal InvalidObjectException(FunctionId id, string message) : base(id, message) { }
    }

    public class ArgumentException : System.ArgumentException
    {
        public ArgumentException() { }
        public ArgumentException(string message) : base(message) { }
        public ArgumentException(string message, string paramName) : base(message, paramName) { }
        internal ArgumentException(FunctionId id, string message, string paramName) : base(message, paramName) { FunctionId = id; }
        public FunctionId FunctionId { get; }
    }

    public class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException() { }
        public ArgumentNullException(string paramName) : base("The input argument \"" + paramName + "\" of function is null.", paramName) { }
        public ArgumentNullException(string paramName, string message) : base(message, paramName) { }
        internal ArgumentNullException(FunctionId id, string paramName) : this(paramName) { }
        internal ArgumentNullException(FunctionId id, string message, string paramName) : base(id, message, paramName) { }
    }

    public class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException(string paramName) : base("The argument is out of range.", paramName) { }
        public ArgumentOutOfRangeException(string paramName, string message) : base(message, paramName) { }
        internal ArgumentOutOfRangeException(FunctionId id, string message, string paramName) : base(id, message, paramName) { }
    }

    public class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException() { }
        public OperationCanceledException(string message) : base(message) { }
    }

    /// <summary>The document may not be changed now (e.g. in a read-only state).</summary>
    public class ModificationForbiddenException : ApplicationException
    {
        public ModificationForbiddenException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class FileAccessException : ApplicationException
    {
        public FileAccessException(string message) : base(message) { }
    }

    public class FileNotFoundException : FileAccessException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException() : base("Attempt to modify the model outside of transaction.") { }
    }
}
