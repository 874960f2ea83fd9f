using System;

namespace Autodesk.RevitPrecast.ShopDrawing;

/// <summary>
/// Defines the result of creating a shop drawing.
/// </summary>
[Flags]
public enum ShopDrawingResults
{
    /// <summary>
    /// None.
    /// </summary>
    None = 0,

    /// <summary>
    /// The ShopDrawing creation succeeded.
    /// </summary>
    Ok = 1,

    /// <summary>
    /// The ShopDrawing creation failed.
    /// </summary>
    Error = 2,

    /// <summary>
    /// If at least one ShopDrawing creation was cancelled during the '-Options-' or '-Place-' processes.
    /// Other ShopDrawing creations in process may have succeeded.
    /// </summary>
    Cancel = 4,

    /// <summary>
    /// Invalid element.
    /// </summary>
    InvalidElement = Cancel + 4,

    /// <summary>
    /// The exception ErrorNoSheetException has been thrown.
    /// </summary>
    ErrorNoSheet = InvalidElement + 8,

    /// <summary>
    /// The exception ErrorParameterException has been thrown.
    /// </summary>
    ErrorParameter = ErrorNoSheet + 16,

    /// <summary>
    /// The exception ErrorNoTemplateException has been thrown.
    /// </summary>
    ErrorNoTemplate = ErrorParameter + 32
}
