namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    public enum ResultsProviderOperationType : int
    {
        /// <summary>
        /// Update is 5 and last here, while in ResultsProviderEventType its pair follows Get.
        /// </summary>
        Sequence = 0,
        Get,
        Query,
        Load,
        Action,
        Update,
        Download = Load,
        // Downloading the data of a package.
        DataDownload = Update + 1
    }
}
