// Stand-in for the steel engine's settings locations (Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils):
// the folders it searches for resources, joints and .NET add-ins, and the names of its settings
// stores. Each folder list is read from the environment variable of the same name ("" if unset)
// and may be set.
using System;

namespace Autodesk.AdvanceSteel.ASSettings
{
    public static class ASSettingsUtils
    {
        public const string ASSettingsPath_MachineEnvironment = "MachineEnvironment";
        public const string ASSettingsPath_UserEnvironment = "UserEnvironment";

        public static string AdvanceSteelResourcesPath { get; set; } = Environment.GetEnvironmentVariable("AdvanceSteelResourcesPath") ?? "";
        public static string AdvanceSteelJointPath { get; set; } = Environment.GetEnvironmentVariable("AdvanceSteelJointPath") ?? "";
        public static string AdvanceSteelNETAddInsPath { get; set; } = Environment.GetEnvironmentVariable("AdvanceSteelNETAddInsPath") ?? "";
    }
}
