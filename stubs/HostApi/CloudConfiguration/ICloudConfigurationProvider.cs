// Stand-in for the host's cloud configuration (Autodesk.Revit.CloudConfiguration): the default
// region, and where the cloud services of this machine are. The cloud services are not reached
// here: their local replacement (stubs/CloudServices) reads its data from the file the setting
// HOST_CLOUD_DATA names; the user profile service's, the one HOST_PROFILE_URL names.
using System;

namespace Autodesk.Revit.CloudConfiguration
{
    public interface ICloudConfigurationProvider
    {
        string DefaultRegion { get; }

        /// <summary>The address of the cloud services of a region.</summary>
        string GetServiceUrl(string region);

        /// <summary>The address of the user profile service.</summary>
        System.Threading.Tasks.Task<string> GetProfileOriginAsync();
    }

    public class CloudConfigurationProvider : ICloudConfigurationProvider
    {
        public string DefaultRegion { get; set; } = "US";

        /// <summary>The data file of the local replacement of the cloud services.</summary>
        public string LocalServiceData { get; set; } = Environment.GetEnvironmentVariable("HOST_CLOUD_DATA");

        public string GetServiceUrl(string region) => LocalServiceData;

        /// <summary>The local replacement of the user profile service, named by the setting HOST_PROFILE_URL.</summary>
        public string ProfileOrigin { get; set; } = Environment.GetEnvironmentVariable("HOST_PROFILE_URL");

        public System.Threading.Tasks.Task<string> GetProfileOriginAsync() => System.Threading.Tasks.Task.FromResult(ProfileOrigin);
    }
}
