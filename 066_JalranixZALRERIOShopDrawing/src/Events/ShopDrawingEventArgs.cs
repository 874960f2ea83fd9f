/*
 * Holds the context passed to shop-drawing event handlers, with one argument class for each stage
 * named by the class. Every constructor reads the assembly's Id and Document and keeps only those,
 * so no object here holds a reference to the AssemblyInstance itself. A null assembly throws
 * NullReferenceException before any property is set. All other inputs are stored as given, without
 * copying or validation. Cancel is settable on every class, and ViewTemplateMissingIntEventArgs
 * also has a settable TemplateId; these are the only settable properties.
 */
using Jalranix.ZALRERIO.Events;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ShopDrawing.Events
{
    /// <summary>
    /// Arguments provided for before a view is created
    /// </summary>
    class CreatingViewIntEventArgs : IShopDrawingIntEventArgsWithViewportData
    {
        /// <summary>
        /// Only the id is kept, so reaching the assembly element again means looking it up in
        /// Document.
        /// </summary>
        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }

        public TemplateData TemplateData { get; } //currenly only used for viewport positioning information

        /// <summary>
        /// Exposed through IShopDrawingIntEventArgsWithViewportData, the interface implemented by
        /// every class here that carries a ViewportData.
        /// </summary>
        public ViewportData Data { get; }

        /// <summary>
        /// Read-only and false unless the caller passes true. Cancel stays settable either way, so
        /// in this class the two values are independent.
        /// </summary>
        public bool IsCancelable { get; }

        public bool Cancel { get; set; }

        public Document Document { get; }

        /// <summary>
        /// The constructor is internal, and its defaults make the event non-cancelable and not
        /// cancelled.
        /// </summary>
        internal CreatingViewIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, 
            ElementId viewSheetId, TemplateData templateData, ViewportData data, bool isCancelable = false, bool cancel = false)
        {
            AssemblyInstanceId = assembly.Id;
            Document = assembly.Document;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            Data = data;
            IsCancelable = isCancelable;
            Cancel = cancel;
        }
    }


    /// <summary>
    /// Arguments provided after a view is created
    /// </summary>
    class CreatedViewIntEventArgs : CreatingViewIntEventArgs
    {
        /// <summary>
        /// Has the same data and constructor as CreatingViewIntEventArgs. The separate type is the
        /// only thing that tells after-creation arguments apart from before-creation ones.
        /// </summary>
        internal CreatedViewIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options,
            ElementId viewSheetId, TemplateData templateData, ViewportData data, bool isCancelable = false, bool cancel = false)
            : base(assembly, options, viewSheetId, templateData, data, isCancelable, cancel)
        {
        }
    }


    /// <summary>
    /// Typed argument for breaking up selection
    /// </summary>
    class DetailingViewsIntEventArgs : IShopDrawingIntEventArgs
    {
        /// <summary>
        /// Unlike the CreatingViewIntEventArgs constructor, this one is public, although the class
        /// is internal. It carries no ViewportData, only the sheet id, the template data and the
        /// IsFinalRun flag.
        /// </summary>
        public DetailingViewsIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId viewSheetId, TemplateData templateData, bool isFinalRun, bool isCancelable = false, bool cancel = false)
        {
            AssemblyInstanceId = assembly.Id;
            Document = assembly.Document;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            IsFinalRun = isFinalRun;
            IsCancelable = isCancelable;
            Cancel = cancel;
        }

        public Document Document { get; }
        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }
        public TemplateData TemplateData { get; }
        public bool IsFinalRun { get; }

        public bool IsCancelable { get; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Typed argument for breaking up selection
    /// </summary>
    class DimensioningViewIntEventArgs : IShopDrawingIntEventArgsWithViewportData
    {
        /// <summary>
        /// Has the same members and assignments as TaggingViewIntEventArgs. It pairs the IsFinalRun
        /// flag of DetailingViewsIntEventArgs with a ViewportData.
        /// </summary>
        public DimensioningViewIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId viewSheetId, TemplateData templateData, bool isFinalRun, ViewportData data, bool isCancelable = false, bool cancel = false)
        {
            AssemblyInstanceId = assembly.Id;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            Cancel = cancel;
            IsFinalRun = isFinalRun;
            Data = data;
            IsCancelable = isCancelable;
            Document = assembly.Document;
        }

        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }
        public TemplateData TemplateData { get; }
        public bool Cancel { get; set; }
        public bool IsFinalRun { get; }
        public Document Document { get; }

        public ViewportData Data { get; }

        public bool IsCancelable { get; }
    }

    /// <summary>
    /// Typed argument for breaking up selection
    /// </summary>
    class TaggingViewIntEventArgs : IShopDrawingIntEventArgsWithViewportData
    {
        public TaggingViewIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId viewSheetId, TemplateData templateData, bool isFinalRun, ViewportData data, bool isCancelable = false, bool cancel = false)
        {
            AssemblyInstanceId = assembly.Id;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            Cancel = cancel;
            IsFinalRun = isFinalRun;
            Data = data;
            IsCancelable = isCancelable;
            Document = assembly.Document;
        }

        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }
        public TemplateData TemplateData { get; }
        public bool Cancel { get; set; }
        public bool IsFinalRun { get; }
        public Document Document { get; }

        public ViewportData Data { get; }

        public bool IsCancelable { get; }
    }

    /// <summary>
    /// Typed argument for final sheet adjustments
    /// </summary>
    class MovingViewsIntEventArgs : IShopDrawingIntEventArgs
    {
        /// <summary>
        /// Has the same shape as DetailingViewsIntEventArgs, minus IsFinalRun and with no
        /// ViewportData.
        /// </summary>
        public MovingViewsIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId viewSheetId, TemplateData templateData, bool isCancelable = false, bool cancel = false)
        {
            AssemblyInstanceId = assembly.Id;
            Document = assembly.Document;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            IsCancelable = isCancelable;
            Cancel = cancel;
        }

        public Document Document { get; }
        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }
        public TemplateData TemplateData { get; }

        public bool IsCancelable { get; }

        public bool Cancel { get; set; }
    }

    class PositioningViewerIntEventArgs : IShopDrawingIntEventArgsWithViewportData
    {
        /// <summary>
        /// Adds the viewer element to the viewport-level data. The element is stored as given and
        /// is not checked for null.
        /// </summary>
        public PositioningViewerIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId viewSheetId, TemplateData templateData, ViewportData viewportData, Element viewer, bool isCancelable = false, bool cancel = false)
        {
            AssemblyInstanceId = assembly.Id;
            Document = assembly.Document;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            Data = viewportData;
            IsCancelable = isCancelable;
            Cancel = cancel;
            Viewer = viewer;
        }

        public Document Document { get; }
        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }
        public TemplateData TemplateData { get; }

        public ViewportData Data { get; }

        public bool IsCancelable { get; }

        public bool Cancel { get; set; }

        public Element Viewer { get; }
    }

    class ViewTemplateMissingIntEventArgs : IShopDrawingIntEventArgsWithViewportData
    {
        /// <summary>
        /// Takes no cancel parameters. This event is always cancelable and always starts
        /// uncancelled.
        /// </summary>
        public ViewTemplateMissingIntEventArgs(AssemblyInstance assembly, IShopDrawingAPIOptions options, ElementId viewSheetId, TemplateData templateData, ViewportData viewportData)
        {
            AssemblyInstanceId = assembly.Id;
            Document = assembly.Document;
            Options = options;
            ViewSheetId = viewSheetId;
            TemplateData = templateData;
            Data = viewportData;
            IsCancelable = true;
            Cancel = false;
            // InvalidElementId marks that no replacement template has been set yet. TemplateId is
            // settable, so a template can be assigned after construction.
            TemplateId = ElementId.InvalidElementId;
        }
        public Document Document { get; }
        public ElementId AssemblyInstanceId { get; }
        public IShopDrawingAPIOptions Options { get; }
        public ElementId ViewSheetId { get; }

        public TemplateData TemplateData { get; }

        public ViewportData Data { get; }

        public bool IsCancelable { get; }

        public bool Cancel { get; set; }

        public ElementId TemplateId { get; set; }
        /// <summary>
        /// Read from Data on every access. A null ViewportData is accepted by the constructor but
        /// makes this property throw NullReferenceException.
        /// </summary>
        public string TemplateName => Data.mTemplate;
    }
}
