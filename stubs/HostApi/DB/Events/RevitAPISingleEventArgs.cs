// Stand-in for the host API's base of the event arguments of events that have no pre/post pair
// (Autodesk.Revit.DB.Events.RevitAPISingleEventArgs).
namespace Autodesk.Revit.DB.Events
{
    public class RevitAPISingleEventArgs : RevitAPIEventArgs
    {
        internal RevitAPISingleEventArgs(object proxy) : base(proxy) { }
    }
}
