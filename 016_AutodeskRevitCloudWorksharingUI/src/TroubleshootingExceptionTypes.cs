namespace Autodesk.Revit.CloudWorksharing.UI
{
    /// <summary>
    /// The kind of failure an open ran into, which picks the troubleshooting help shown for it.
    /// </summary>
    public enum TroubleshootingExceptionTypes
    {
        StandardException,
        ModelCorrupted,
        RevitServerCommunication,
        InsufficientResourcesException,
    }
}
