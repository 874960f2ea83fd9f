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
    }
}
