namespace Autodesk.ExtractorUtility.Progress
{
    /// <summary>
    /// A message that can be reported as progress
    /// </summary>
    public interface IProgressMessage
    {
        /// <summary>
        /// TranslationWorkerLogger writes GetTitle() directly followed by GetMessage(), with no
        /// separator.
        /// </summary>
        string GetMessage();

        string GetTitle();
    }
}
