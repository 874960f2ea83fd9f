using Autodesk.Revit.DB;

namespace Autodesk.RevitPrecast.ShopDrawing
{
    /// <summary>
    /// This event is raised each time a shop drawing view is begin detailed
    /// </summary>
    public sealed class DetailingViewsEventArgs : ShopDrawingEventArgs
    {
        /// <summary>
        /// The public wrapper is built fresh from the internal event data on each raise, so
        /// handlers see only what the constructor copies here.
        /// </summary>
        internal DetailingViewsEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.DetailingViewsIntEventArgs internalEventArgs) : base(internalEventArgs)
        {
            IsFinalRun = internalEventArgs.IsFinalRun;
            // Every raise starts uncancelled. A handler can set Cancel to true, and a later
            // handler can set it back.
            Cancel = false;
        }

        /// <summary>
        /// Gets whether or not this is the last detail view run
        /// </summary>
        public bool IsFinalRun { get; }

        /// <summary>
        /// Gets or sets whether or not the detailing should be cancelled.  A cancel here is not gauranteed and is implementation specific.
        /// </summary>
        public bool Cancel
        {
            // Cancel is a view onto the shared InternalCancel flag in the base class. That flag is
            // how a handler's choice reaches the code that raised the event.
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }

    /// <summary>
    /// Event is fired when the Viewer has to fit its contents.
    /// </summary>
    public sealed class PositioningViewerEventArgs : ShopDrawingWithViewportDataEventArgs
    {
        /// <summary>
        /// The second base argument is false for every viewport-data event in this file.
        /// </summary>
        internal PositioningViewerEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.PositioningViewerIntEventArgs internalEventArgs) : base(internalEventArgs, false) 
        {
            // If the internal event has no viewer, ViewerId is null rather than an invalid id, so
            // handlers must check for null.
            ViewerId = internalEventArgs.Viewer?.Id;
            Cancel = false;
        }

        /// <summary>
        /// Id of the viewer being fit. It is null when the internal event carries no viewer.
        /// </summary>
        public ElementId ViewerId { get; }

        /// <summary>
        /// Gets or sets whether or not the viewer should be positioned.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }


    /// <summary>
    /// Raised after the viewer has been fit to its contents.
    /// </summary>
    public sealed class PositionedViewerEventArgs : ShopDrawingWithViewportDataEventArgs
    {
        internal PositionedViewerEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.PositioningViewerIntEventArgs internalEventArgs) : base(internalEventArgs, false)
        {
            // As with PositioningViewerEventArgs, this is null when the internal event has no
            // viewer.
            ViewerId = internalEventArgs.Viewer?.Id;
        }

        /// <summary>
        /// Id of the viewer that was fit. It is null when the internal event carried no viewer.
        /// </summary>
        public ElementId ViewerId { get; }
    }

    /// <summary>
    /// Raised before each section of viewports are positioned on a sheet.
    /// </summary>
    public sealed class MovingViewportsEventArgs : ShopDrawingEventArgs
    {
        /// <summary>
        /// Each raise covers one section of viewports, so a cancel applies to that section only.
        /// </summary>
        internal MovingViewportsEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.MovingViewsIntEventArgs internalEventArgs) : base(internalEventArgs)
        {
            Cancel = false;
        }

        /// <summary>
        /// Gets or sets whether or not the positioning should be cancelled.  This may not be possible due to built in assumptions and is dependant on the implementation.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }

    /// <summary>
    /// Raised after each section of viewports is positioned on a sheet.
    /// </summary>
    public sealed class MovedViewportsEventArgs : ShopDrawingEventArgs
    {
        /// <summary>
        /// This event only reports progress. It has no Cancel, because the move has already
        /// happened.
        /// </summary>
        internal MovedViewportsEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.MovingViewsIntEventArgs internalEventArgs) : base(internalEventArgs) { }
    }


    /// <summary>
    /// Raised before each viewport is detail tagged.
    /// </summary>
    public sealed class TaggingViewEventArgs : ShopDrawingWithViewportDataEventArgs
    {
        /// <summary>
        /// IsFinalRun lets handlers act once on the last tagging pass instead of on every repeated
        /// pass.
        /// </summary>
        internal TaggingViewEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.TaggingViewIntEventArgs internalEventArgs) : base(internalEventArgs, false)
        {
            IsFinalRun = internalEventArgs.IsFinalRun;
            Cancel = false;
        }

        /// <summary>
        /// Gets whether or not this is the last tag dimension run.
        /// </summary>
        public bool IsFinalRun { get; }

        /// <summary>
        /// Gets or sets whether or not tagging for this viewport should be cancelled.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }

    /// <summary>
    /// Raised after to each viewport is detail tagged.
    /// </summary>
    public sealed class TaggedViewEventArgs : ShopDrawingWithViewportDataEventArgs
    {
        /// <summary>
        /// The Tagging and Tagged events are built from the same internal args type, so IsFinalRun
        /// has the same meaning in both.
        /// </summary>
        internal TaggedViewEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.TaggingViewIntEventArgs internalEventArgs) : base(internalEventArgs, false)
        {
            IsFinalRun = internalEventArgs.IsFinalRun;
        }


        /// <summary>
        /// Gets whether or not this is the last tag dimension run.
        /// </summary>
        public bool IsFinalRun { get; }
    }
    
    /// <summary>
    /// Raised before each viewport is dimensioned.
    /// </summary>
    public sealed class DimensioningViewEventArgs : ShopDrawingWithViewportDataEventArgs
    {
        /// <summary>
        /// Dimensioning can run more than once per viewport, and IsFinalRun marks the last run.
        /// </summary>
        internal DimensioningViewEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.DimensioningViewIntEventArgs internalEventArgs) : base(internalEventArgs, false)
        {
            IsFinalRun = internalEventArgs.IsFinalRun;
            Cancel = false;
        }

        /// <summary>
        /// Gets whether or not this is the last dimension run.
        /// </summary>
        public bool IsFinalRun { get; }

        /// <summary>
        /// Gets or sets whether or not dimensioning for this viewport should be cancelled.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }


    /// <summary>
    /// Raised after to each viewport is dimensioned.
    /// </summary>
    public sealed class DimensionedViewEventArgs : ShopDrawingWithViewportDataEventArgs
    {
        internal DimensionedViewEventArgs(Jalranix.ZALRERIO.ShopDrawing.Events.DimensioningViewIntEventArgs internalEventArgs) : base(internalEventArgs, false)
        {
            IsFinalRun = internalEventArgs.IsFinalRun;
        }


        /// <summary>
        /// Gets whether or not this is the last dimension run.
        /// </summary>
        public bool IsFinalRun { get; }
    }

}
