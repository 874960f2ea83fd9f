// Stand-in for the sign-in library's environment kinds (Autodesk.Private.InfoCenter
// .AdWebServicesEnvironment): which sign-in environment the user is signed in to.
namespace Autodesk.Private.InfoCenter
{
    public enum AdWebServicesEnvironment
    {
        Production,
        Staging,
        FedRAMP
    }
}
