namespace Autodesk.Revit.CloudWorksharing.ModelEditingPermissions
{
    /// <summary>
    /// The service that tells what the user may edit in a cloud model.
    /// </summary>
    public interface IModelEditingPermissionsService
    {
    }
}
