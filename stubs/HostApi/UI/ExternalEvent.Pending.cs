// Stand-in for the host API's ExternalEvent.IsPending: whether the event was raised and its handler
// has not run yet.
namespace Autodesk.Revit.UI
{
    public partial class ExternalEvent
    {
        public unsafe bool IsPending => getValidObject()->Pending != 0;
    }
}
