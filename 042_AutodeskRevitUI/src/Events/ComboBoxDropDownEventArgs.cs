namespace Autodesk.Revit.UI.Events
{
    /// <summary>
    /// Provides information about the ComboBoxDropDownOpened event.
    /// </summary>
    public class ComboBoxDropDownOpenedEventArgs : RibbonItemEventArgs
    {
    }

    /// <summary>
    /// Provides information about the ComboBoxDropDownClosed event.
    /// </summary>
    public class ComboBoxDropDownClosedEventArgs : RibbonItemEventArgs
    {
    }
}
