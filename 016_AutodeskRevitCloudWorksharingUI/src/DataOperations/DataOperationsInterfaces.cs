using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    /// <summary>
    /// Opening cloud models from the user interface: the latest model, or a local copy of a version.
    /// </summary>
    public interface ICloudWorksharingDataOperationsUiService
    {
        void OpenModel(string region, Guid projectGuid, Guid modelGuid, string modelType, string displayName, OpenOptions oopts);
        void OpenModelAtVerison(string region, Guid projectGuid, Guid modelGuid, string modelType, int modelVersion, string displayName, string strDisplayTime,
                                int displayVersion, OpenOptions oopts);
    }

    /// <summary>
    /// Whether a cloud model was last saved by an older release and is opened through the in-place upgrade.
    /// </summary>
    public interface IInPlaceUpgradeDetection
    {
        bool IsInPlaceUpgradeCandidate(string region, Guid projectGuid, Guid modelGuid);
    }
}
