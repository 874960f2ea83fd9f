/*
 * Message severity, numbered implicitly: Information 0, Warning 1, Error 2.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsProviderMessageType : int
    {
        Information,
        Warning,
        Error
    }
}
