// Stand-in for the host's proxy-layer exceptions (Autodesk.Revit.Proxy.Exceptions): what the proxies
// over native objects throw. Each one is the host API exception that a caller of the API sees (the
// native core translates one into the other); FunctionIdProxy names the throwing function.
namespace Autodesk.Revit.Proxy.Exceptions
{
    internal class FunctionIdProxy
    {
        internal FunctionIdProxy(string file, int line, string function) { File = file; Line = line; Function = function; }
        internal string File { get; }
        internal int Line { get; }
        internal string Function { get; }

        internal Autodesk.Revit.Exceptions.FunctionId ToFunctionId() => new Autodesk.Revit.Exceptions.FunctionId(File, Line, Function);
    }

    internal class InvalidObjectExceptionProxy : Autodesk.Revit.Exceptions.InvalidObjectException
    {
        internal InvalidObjectExceptionProxy(FunctionIdProxy id, string message) : base(id.ToFunctionId(), message) { }
    }

    internal class ArgumentNullExceptionProxy : Autodesk.Revit.Exceptions.ArgumentNullException
    {
        internal ArgumentNullExceptionProxy(FunctionIdProxy id, string paramName) : base(id.ToFunctionId(), paramName) { }
        internal ArgumentNullExceptionProxy(FunctionIdProxy id, string paramName, string message) : base(id.ToFunctionId(), message, paramName) { }
    }
}
