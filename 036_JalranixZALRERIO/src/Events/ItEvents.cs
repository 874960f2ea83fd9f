/*
 * Declares cancellable event-argument contracts; the internal one adds the Revit document and an
 * IsCancelable flag.
 */
namespace Jalranix.ZALRERIO.Events
{
    public interface ICancelableIntEventArgs
    {
        bool Cancel { get; set; }
    }

    public interface IInternalEventArgs
    {
        Autodesk.Revit.DB.Document Document { get; }
        bool IsCancelable { get; }
        bool Cancel { get; set; }
    }
}
