// Stand-in for the host API's FailureResolution: the base of the resolutions a failure may offer,
// holding the proxy of its native resolution.
namespace Autodesk.Revit.DB
{
    public class FailureResolution : APIObject
    {
        internal FailureResolution(object proxy) : base(proxy) { }
    }
}
