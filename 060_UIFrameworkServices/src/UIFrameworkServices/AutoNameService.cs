namespace UIFrameworkServices;

/// <summary>
/// The product's names and numbers as the native side knows them.
/// </summary>
public class AutoNameService
{
    public static string getProductReleaseNumber()
    {
        return Module1.productReleaseNumber();
    }

    public static string getProductReleaseSubNumber()
    {
        return Module1.productReleaseSubNumber();
    }

    public static string getAutodesk()
    {
        return Module1.vendorFolderName();
    }

    public static string getProductRootName()
    {
        return Module1.productRootName();
    }
}
