// Stand-in for the cloud client interop library's access to the host's extended API
// (RSCloudClientInterop.ExtendedRevitApiAccessor): the accessor the add-in installs for the interop
// code. Only the installed instance is called here.
namespace RSCloudClientInterop
{
    public abstract class ExtendedRevitApiAccessor
    {
        public static ExtendedRevitApiAccessor Instance { get; set; }
    }
}
