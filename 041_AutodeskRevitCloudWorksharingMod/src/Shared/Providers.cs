namespace Autodesk.Revit.CloudWorksharing.Shared
{
    /// <summary>
    /// The signed-in user.
    /// </summary>
    public interface IUserInfoProvider
    {
        string GetUserName();
    }

    /// <summary>
    /// The running product.
    /// </summary>
    public interface IProductInfoProvider
    {
        string GetProductName();
        int GetReleaseVersionYear();
    }
}
