namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum MeasurementDependencyType : int
    {
        Unknown = 0,
        LoadCaseDependent = 1,
        LoadCaseIndependent = 2,
        /// <summary>
        /// Any equals 3, the same bits as 1 and 2 combined.
        /// </summary>
        Any = 3,
        // How the results explorer tells measurements apart.
        Envelope = 4,
        Overall = LoadCaseIndependent,
        PerLoadCase = LoadCaseDependent
    }
}
