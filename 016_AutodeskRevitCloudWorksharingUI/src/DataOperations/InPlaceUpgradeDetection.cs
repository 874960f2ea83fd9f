using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Revit.CloudWorksharing.Shared;
using System;
using System.Threading;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    /// <summary>
    /// Detects whether opening a cloud model should be routed through the in-place upgrade path: the last release
    /// recorded for the model is older than the one running now.
    /// Returns false when the ids, the running release or the model data are not available.
    /// </summary>
    internal sealed class InPlaceUpgradeDetection : IInPlaceUpgradeDetection
    {
        // Releases older than this are never upgrade candidates.
        private const int OldestCloudReleaseVersion = 2015;

        private readonly IProductInfoProvider _productInfoProvider;
        private readonly ICloudWorksharingClientProvider<Autodesk.C4R.Model.Client.IModelsDataClient> _modelsClientProvider;

        public InPlaceUpgradeDetection(IProductInfoProvider productInfoProvider,
                                       ICloudWorksharingClientProvider<Autodesk.C4R.Model.Client.IModelsDataClient> modelsClientProvider)
        {
            _productInfoProvider = productInfoProvider;
            _modelsClientProvider = modelsClientProvider;
        }

        public bool IsInPlaceUpgradeCandidate(string region, Guid projectGuid, Guid modelGuid)
        {
            // An empty project or model GUID cannot identify a model, so the service is not
            // called.
            if (Guid.Empty == projectGuid || Guid.Empty == modelGuid)
                return false;

            // A missing provider yields 0, which is below the oldest release and so returns false.
            int runningReleaseVersionYear = _productInfoProvider?.GetReleaseVersionYear() ?? 0;
            if (runningReleaseVersionYear < OldestCloudReleaseVersion)
                return false;

            Model model = GetModel(region, projectGuid, modelGuid);
            if (null == model)
                return false;

            // A model with no recorded release is never a candidate.
            return IsOlderRelease(GetLastRevitVersion(model), runningReleaseVersionYear);
        }

        internal static bool IsOlderRelease(int? lastRevitVersion, int runningReleaseVersionYear)
        {
            // Example: last saved with 2023 while 2025 is running gives true; 2025 running against
            // 2025 gives false.
            return lastRevitVersion.HasValue && lastRevitVersion.Value < runningReleaseVersionYear;
        }

        private Model GetModel(string region, Guid projectGuid, Guid modelGuid)
        {
            // A missing provider or a region with no client means "not a candidate".
            Autodesk.C4R.Model.Client.IModelsDataClient modelsClient = _modelsClientProvider?.GetClient(region);
            if (null == modelsClient)
                return null;

            GetModelRequest request = new GetModelRequest
            {
                ProjectId = projectGuid,
                ModelId = modelGuid
            };

            // A non-success response is taken as "not a candidate".
            GetModelResponse response = System.Threading.Tasks.Task.Run(
                () => modelsClient.GetModelAsync(request, CancellationToken.None)).GetAwaiter().GetResult();

            // Covers both a null response and a failed status.
            if (true != response?.IsSuccessStatusCode)
                return null;

            return response.Model;
        }

        /// <summary>Reads the last Revit release recorded for the model; null when it is not known.</summary>
        internal static int? GetLastRevitVersion(Model model) => model?.LastRevitVersion;
    }
}
