// Stand-in for the host API's options of opening and saving models (Autodesk.Revit.DB): worksets to
// open, detaching from central, opening a cloud central, saving as a new file or a new central.
namespace Autodesk.Revit.DB
{
    public enum DetachFromCentralOption { DoNotDetach, DetachAndPreserveWorksets, DetachAndDiscardWorksets, ClearTransmittedSaveAsNewCentral }
    public enum WorksetConfigurationOption { OpenAllWorksets, CloseAllWorksets, OpenLastViewed }
    public enum SimpleWorksetConfiguration { AllEditable, AllWorksets, LastViewed, AskUserToSpecify, CloseAll }

    public class WorksetConfiguration
    {
        public WorksetConfiguration(WorksetConfigurationOption option) { Option = option; }
        public WorksetConfigurationOption Option { get; }
    }

    public class OpenOptions
    {
        private WorksetConfiguration m_worksets = new WorksetConfiguration(WorksetConfigurationOption.OpenLastViewed);

        public bool ToOpenCloudCentralModel { get; set; }
        public bool AllowOpeningLocalByWrongUser { get; set; }
        public DetachFromCentralOption DetachFromCentralOption { get; set; }
        public void SetOpenWorksetsConfiguration(WorksetConfiguration config) => m_worksets = config;
        public WorksetConfiguration GetOpenWorksetsConfiguration() => m_worksets;
    }

    public class WorksharingSaveAsOptions
    {
        public bool SaveAsCentral { get; set; }
        public SimpleWorksetConfiguration OpenWorksetsDefault { get; set; }
    }

    public class SaveAsOptions
    {
        private WorksharingSaveAsOptions m_worksharing;

        public bool OverwriteExistingFile { get; set; }
        public void SetWorksharingOptions(WorksharingSaveAsOptions options) => m_worksharing = options;
        public WorksharingSaveAsOptions GetWorksharingOptions() => m_worksharing;
    }
}
