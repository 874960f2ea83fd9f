using System;

namespace Autodesk.Revit.CloudWorksharing.Shared
{
    /// <summary>
    /// What the signed-in user is entitled to do with cloud models.
    /// </summary>
    [Flags]
    public enum Entitlements
    {
        None = 0,
        CreateModels = 1,
        EditCloudModels = 2,
    }

    public interface IRcmEntitlementAccessor
    {
        System.Threading.Tasks.Task<Entitlements> GetEntitlementsAsync();
    }
}
