// Stand-in for the host's proxy of a native event's arguments: whether the event can be cancelled
// and the document it is about (if any).
namespace Autodesk.Revit.Proxy
{
    internal interface IEventArgsProxy
    {
        bool Cancellable { get; }
        Autodesk.Revit.DB.Document Document { get; }
    }
}
