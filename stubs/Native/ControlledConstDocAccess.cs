// Stand-in for the native core's read access to a document (ControlledConstDocAccess): it holds the
// (weak) handle of the stand-in's document.
internal struct ControlledConstDocAccess
{
    internal System.IntPtr Document;
}
