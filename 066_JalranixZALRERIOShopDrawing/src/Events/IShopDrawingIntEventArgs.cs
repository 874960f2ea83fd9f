/*
 * Defines internal event-argument contracts for shop drawing stages, each exposing the assembly
 * instance id, API options, sheet id and template data; the derived interface adds viewport data.
 */
using Jalranix.ZALRERIO.Events;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ShopDrawing.Events;

// Internal version of IShopDrawingEventArgs that provides the options data
internal interface IShopDrawingIntEventArgs : IInternalEventArgs {

    ElementId AssemblyInstanceId { get; }
    IShopDrawingAPIOptions Options { get; }
    ElementId ViewSheetId { get; }
    TemplateData TemplateData { get; }
}

internal interface IShopDrawingIntEventArgsWithViewportData:IShopDrawingIntEventArgs, IInternalEventArgs {

    ViewportData Data { get; }
}
