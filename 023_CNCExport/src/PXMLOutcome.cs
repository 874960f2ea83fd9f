namespace CNCExport
{
    public enum PXMLOutcome
    {
        /// <summary>
        /// Success, Failed and InvalidDirectory are the only outcomes an export can report.
        /// </summary>
        Success,
        Failed,
        InvalidDirectory,
        // The name the machine-data exporter (043) uses for a save that threw.
        Exception = InvalidDirectory,
    }
}
