// Stand-in for the host's cloud configuration (Autodesk.Revit.CloudConfiguration): the default
// region, and where the cloud services of this machine are. The cloud services are not reached
// here: their local replacement (stubs/CloudServices) reads its data from the file the setting
// HOST_CLOUD_DATA names.
using System;

namespace Autodesk.Revit.CloudConfiguration
{
    public interface ICloudConfigurationProvider
    {
        string DefaultRegion { get; }

        /// <summary>The address of the cloud services of a region.</summary>
        string GetServiceUrl(string region);
    }

    public class CloudConfigurationProvider : ICloudConfigurationProvider
    {
        public string DefaultRegion { get; set; } = "US";

        /// <summary>The data file of the local replacement of the cloud services.</summary>
        public string LocalServiceData { get; set; } = Environment.GetEnvironmentVariable("HOST_CLOUD_DATA");

        public string GetServiceUrl(string region) => LocalServiceData;
    }
}
