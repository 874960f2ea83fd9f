// Stand-in for the host's proxy-layer conversion parameter (Autodesk.Revit.Proxy): what a converter
// from a managed proxy to its native object is told about the argument (its name, and whether a
// null proxy is accepted and becomes a null native pointer). The option has had six names over
// the versions; all of them stand for "null is accepted".
namespace Autodesk.Revit.Proxy
{
    internal enum ManagedProxyToNativeOption
    {
        NULL_IS_ACCEPTED = 1,
        SetToNull = NULL_IS_ACCEPTED,
        SetNativeObjAsNull = NULL_IS_ACCEPTED,
        AllowNull = NULL_IS_ACCEPTED,
        ArgumentNullAllowed = NULL_IS_ACCEPTED,
        Optional = NULL_IS_ACCEPTED,
    }

    internal class ManagedProxyToNativeParameter
    {
        internal ManagedProxyToNativeParameter(string argName, ManagedProxyToNativeOption option = default(ManagedProxyToNativeOption))
        {
            ArgName = argName;
            Option = option;
        }

        internal string ArgName { get; }
        internal ManagedProxyToNativeOption Option { get; }

        /// <summary>The message of the error raised when the argument is null but may not be.</summary>
        public override string ToString() => "The input argument \"" + ArgName + "\" of function is null.";
    }
}
