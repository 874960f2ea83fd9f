namespace Autodesk.Revit.CloudWorksharing.UI.Properties
{
    /// <summary>
    /// The strings of the cloud worksharing user interface.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Two placeholders: both must stay when the text is edited.
        /// </summary>
        internal static string String_Revit_ModelinUseMainInstruction => "{0} is using {1}.";
        internal static string String_Revit_ModelinUseMainContent => "The model can be opened when its current user has closed it.";
        /// <summary>
        /// File dialog filter: the text before the bar is shown, the pattern after it selects
        /// files.
        /// </summary>
        internal static string FileSaveDialogRevit => "Project Files (*.rvt)|*.rvt";
        internal static string FileSaveDialogAlreadyOpenedTitle => "Save the version as";
        internal static string FileSaveDialogAlreadyOpenedInstruction => "The file is open.";
        internal static string FileSaveDialogAlreadyOpenedDescription => "Close the file or choose another name, then save the version again.";
        internal static string String_Revit_TroubleshootModelCorrupted => "Troubleshoot a corrupted model";
        internal static string String_Revit_TroubleshootInternetConnection => "Troubleshoot the internet connection";
        internal static string String_Revit_TroubleshootLowDiskSpace => "Troubleshoot low disk space";
        /// <summary>
        /// These values are identifiers rather than sentences; changing one changes what it refers
        /// to.
        /// </summary>
        internal static string String_Revit_ModelCorrupted_ResourceId => "HID_CLOUD_MODEL_CORRUPTED";
        internal static string String_Revit_InternetConnectionIssue_ResourceId => "HID_CLOUD_CONNECTION_ISSUE";
        internal static string TroubleShootingHelpResourceId => "HID_CLOUD_OPEN_TROUBLESHOOTING";
        internal static string String_SingleUserTroubleShootingResourceId => "HID_CLOUD_SINGLE_USER_TROUBLESHOOTING";
        /// <summary>
        /// Formatted with only the model name as {0}; a {1} or higher here would make String.Format
        /// throw FormatException.
        /// </summary>
        internal static string String_Revit_OpenFailed => "{0} could not be opened.";
        internal static string String_Revit_ModelCorrupted => "{0} could not be opened because the model in the cloud is corrupted.";
        internal static string String_Revit_ServerCommunication => "{0} could not be opened because the cloud could not be reached. Check the internet connection.";
        internal static string String_Revit_LowDiskSpace => "{0} could not be opened because there is not enough disk space.";
        internal static string String_Revit_ModelMissing => "{0} could not be opened because it is no longer in the cloud.";
        internal static string String_Revit_ModelInUse => "{0} could not be opened because another user is using it.";
    }
}
