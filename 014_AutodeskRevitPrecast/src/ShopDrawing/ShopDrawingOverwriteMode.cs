namespace Autodesk.RevitPrecast.ShopDrawing;

/// <summary>
/// Specifies the overwrite mode if a sheet with the given sheet name and sheet number already exists.
/// </summary>
public enum ShopDrawingOverwriteMode
{
    /// <summary>
    /// Ask the user.
    /// </summary>
    Ask = 1,

    /// <summary>
    /// Overwrite the existing sheet.
    /// </summary>
    Overwrite = Ask + 1,

    /// <summary>
    /// Change the sheet number and create a new sheet.
    /// </summary>
    CreateAdditional = Overwrite + 1
}
