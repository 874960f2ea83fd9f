/*
 * Declares static before/after event pairs for six shop drawing stages (creating views, detailing,
 * dimensioning, tagging, moving viewports, positioning the viewer) together with raiser methods
 * for them. Each raiser packs its inputs into a stage-specific argument object. It then passes the
 * event, that object and a post-condition delegate to EventHelper.Invoke. The before raisers
 * surface Invoke's cancel flag through an out parameter, and the after raisers discard it. Only
 * view creation supplies a real post-condition; every other stage passes TrueCondition. The events
 * are static, so their subscribers are shared by every shop drawing run in the process.
 */
using Jalranix.ZALRERIO.Events;
using Autodesk.Revit.DB;
using System;

namespace Jalranix.ZALRERIO.ShopDrawing.Events;

/// <summary>
/// Internal shop drawing events.
/// </summary>
internal static class ShopDrawingIntEvents {
    // Creating view (Element will be NULL)
    internal static event EventHandler<CreatingViewIntEventArgs> CreatingView;
    /// <summary>
    /// Raised after the view exists.
    /// </summary>
    internal static event EventHandler<CreatedViewIntEventArgs> CreatedView;

    // Detailing view (Element will be NULL)
    internal static event EventHandler<DetailingViewsIntEventArgs> DetailingViews;
    /// <summary>
    /// Detailing and detailed share one argument type; OnDetailedViews tells them apart only by the
    /// extra trailing false constructor argument.
    /// </summary>
    internal static event EventHandler<DetailingViewsIntEventArgs> DetailedViews;

    // Dimensioning view (Element will be NULL)
    internal static event EventHandler<DimensioningViewIntEventArgs> DimensioningView;
    internal static event EventHandler<DimensioningViewIntEventArgs> DimensionedView;

    // Tagging view (Element will be NULL)
    internal static event EventHandler<TaggingViewIntEventArgs> TaggingView;
    internal static event EventHandler<TaggingViewIntEventArgs> TaggedView;

    // Moving viewports (Element will be NULL)
    internal static event EventHandler<MovingViewsIntEventArgs> MovingViewports;
    internal static event EventHandler<MovingViewsIntEventArgs> MovedViewports;

    // Positionig viewer (Element will be viewer view)
    internal static event EventHandler<PositioningViewerIntEventArgs> PositioningViewer;
    internal static event EventHandler<PositioningViewerIntEventArgs> PositionedViewer;

    // Creating view
    internal static void OnCreatingView(AssemblyInstance assembly, ViewportData viewportData, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, out bool cancel) {
        CreatingViewIntEventArgs arg = new(assembly, options, sheetId, templateData, viewportData);
        EventHelper.Invoke(CreatingView, arg, CreatingViewPostCondition, out cancel);
    }

    /// <summary>
    /// Held in a field so OnCreatingView passes the same delegate instance on every raise.
    /// </summary>
    internal static readonly Func<CreatingViewIntEventArgs, bool> CreatingViewPostCondition = new(ViewPostCondition);
    /// <summary>
    /// Any argument whose Cancel is not true gives true, including a null arg, because the
    /// null-conditional makes the first test false. When a handler set Cancel, the result is false
    /// if Data or its mView is missing, if the view is a template, or if the view has a
    /// VIEW_DESCRIPTION value that is blank or whitespace. Example: Cancel true on a non-template
    /// view with description "  " gives false, while description "A" gives true.
    /// </summary>
    internal static bool ViewPostCondition(CreatingViewIntEventArgs arg) {
        if(arg?.Cancel == true) {
            if(arg.Data?.mView == null || arg.Data.mView.IsTemplate) {
                return false;
            }

            // A missing or valueless description parameter leaves the result true; only a present
            // but blank string turns it false.
            Parameter p = arg.Data.mView.get_Parameter(BuiltInParameter.VIEW_DESCRIPTION);
            if(p != null && p.HasValue && string.IsNullOrWhiteSpace(p.AsString())) {
                return false;
            }
        }
        return true;
    }

    internal static void OnCreatedView(AssemblyInstance assembly, ViewportData viewportData, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData) {
        // The trailing false distinguishes this post-creation argument from the CreatingView form,
        // and the cancel result is thrown away.
        CreatedViewIntEventArgs arg = new(assembly, options, sheetId, templateData, viewportData, false);
        EventHelper.Invoke(CreatedView, arg, TrueCondition, out bool _);
    }

    // Detailing views (Element will be NULL)
    internal static void OnDetailingViews(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, bool isFinalRun, out bool cancel) {
        DetailingViewsIntEventArgs arg = new(assembly, options, sheetId, templateData, isFinalRun);
        EventHelper.Invoke(DetailingViews, arg, TrueCondition, out cancel);
    }

    internal static void OnDetailedViews(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, bool isFinalRun) {
        DetailingViewsIntEventArgs arg = new(assembly, options, sheetId, templateData, isFinalRun, false);
        EventHelper.Invoke(DetailedViews, arg, TrueCondition, out bool _);
    }

    // Dimensioning views (Element will be NULL)
    internal static void OnDimensioningView(AssemblyInstance assembly, ViewportData viewportData, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, bool isFinalRun, out bool cancel) {
        DimensioningViewIntEventArgs arg = new(assembly, options, sheetId, templateData, isFinalRun, viewportData);
        EventHelper.Invoke(DimensioningView, arg, TrueCondition, out cancel);
    }

    internal static void OnDimensionedView(AssemblyInstance assembly, ViewportData viewportData, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, bool isFinalRun) {
        DimensioningViewIntEventArgs arg = new(assembly, options, sheetId, templateData, isFinalRun, viewportData, false);
        EventHelper.Invoke(DimensionedView, arg, TrueCondition, out bool _);
    }

    // Tagging views (Element will be NULL)
    internal static void OnTaggingView(AssemblyInstance assembly, ViewportData viewportData, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, bool isFinalRun, out bool cancel) {
        TaggingViewIntEventArgs arg = new(assembly, options, sheetId, templateData, isFinalRun, viewportData);
        EventHelper.Invoke(TaggingView, arg, TrueCondition, out cancel);
    }

    internal static void OnTaggedView(AssemblyInstance assembly, ViewportData viewportData, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, bool isFinalRun) {
        TaggingViewIntEventArgs arg = new(assembly, options, sheetId, templateData, isFinalRun, viewportData, false);
        EventHelper.Invoke(TaggedView, arg, TrueCondition, out bool _);
    }

    // Moving viewports (Element will be NULL)
    internal static void OnMovingViewports(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, out bool cancel) {
        // Unlike the per-view dimensioning and tagging stages, this carries no ViewportData, only
        // assembly, options, sheet id and template data.
        MovingViewsIntEventArgs arg = new(assembly, options, sheetId, templateData);
        EventHelper.Invoke(MovingViewports, arg, TrueCondition, out cancel);
    }

    internal static void OnMovedViewports(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData) {
        MovingViewsIntEventArgs arg = new(assembly, options, sheetId, templateData, false);
        EventHelper.Invoke(MovedViewports, arg, TrueCondition, out bool _);
    }

    // Positioning viewer (Element will be view containing viewer - NOT ViewPlacement on sheet)
    internal static void OnPositioningViewer(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, ViewportData viewportData, Element viewer, out bool cancel) {
        // The argument order differs from the other raisers: viewportData and viewer come after
        // templateData here.
        PositioningViewerIntEventArgs arg = new(assembly, options, sheetId, templateData, viewportData, viewer);
        EventHelper.Invoke(PositioningViewer, arg, TrueCondition, out cancel);
    }

    internal static void OnPositionedViewer(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId sheetId, TemplateData templateData, ViewportData viewportData, Element viewer) {
        PositioningViewerIntEventArgs arg = new(assembly, options, sheetId, templateData, viewportData, viewer, false);
        EventHelper.Invoke(PositionedViewer, arg, TrueCondition, out bool _);
    }

    /// <summary>
    /// Returns true for any input. Func is contravariant in its parameter, so this single
    /// Func&lt;object, bool&gt; converts to the post-condition type for any reference-type argument
    /// class. That lets every stage except view creation share it.
    /// </summary>
    internal static readonly Func<object, bool> TrueCondition = new(static o => true);

    /// <summary>
    /// Overwrites any Cancel a handler set. Cancel becomes true exactly when the document resolves
    /// TemplateId to an element, and false when GetElement returns null. The return value is always
    /// true, so only Cancel carries the outcome.
    /// </summary>
    internal static bool TemplateMissingPostCondition(ViewTemplateMissingIntEventArgs arg) {
        arg.Cancel = arg.Document.GetElement(arg.TemplateId) != null;
        return true;
    }
}
