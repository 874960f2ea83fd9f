/*
 * Republishes the twelve internal shop drawing events of ShopDrawingIntEvents as public events
 * whose arguments are this API's wrapper types. The static constructor attaches one private
 * forwarder to each internal event. Each forwarder wraps the internal arguments in the matching
 * public EventArgs and passes the document, the public event's current delegate, a removal
 * callback, the wrapped arguments and a post-condition to EventHelper.Invoke. The public arguments
 * keep a reference to the internal ones, so a Cancel set by a CreatingView subscriber is written
 * onto the internal argument object that was raised.
 */
#region Namespaces
using System;
using Autodesk.RevitPrecast.Implementations;

#endregion

namespace Autodesk.RevitPrecast.ShopDrawing
{
    /// <summary>
    /// Provides events for Shop Drawing generation.
    /// </summary>
    public static class ShopDrawingEvents
    {
        /// <summary>
        /// Raised before a view is created.
        /// </summary>
        public static event EventHandler<CreatingViewEventArgs> CreatingView;

        /// <summary>
        /// Raised after a view is created.
        /// </summary>
        public static event EventHandler<CreatedViewEventArgs> CreatedView;

        /// <summary>
        /// Raised before details have been added to a views.  This maybe called multiple times depending on implementation.
        /// </summary>
        public static event EventHandler<DetailingViewsEventArgs> DetailingViews;

        /// <summary>
        /// Raised after details have been added to a views. This maybe called multiple times depending on implementation.
        /// </summary>
        public static event EventHandler<DetailedViewsEventArgs> DetailedViews;

        /// <summary>
        /// Raised before each viewport is dimensioned.  This may occur before all viewports are dimensioned.  View/Viewport order is implementation defined.
        /// </summary>
        public static event EventHandler<DimensioningViewEventArgs> DimensioningView;

        /// <summary>
        /// Raised after each viewport is dimensioned.  This may occur before all viewports are dimensioned.  View/Viewport order is implementation defined.
        /// </summary>
        public static event EventHandler<DimensionedViewEventArgs> DimensionedView;

        /// <summary>
        /// Raised before each viewport is tagged.  View/validate order is implementation defined.
        /// Depending on implementation this may be called multiple times.
        /// </summary>
        public static event EventHandler<TaggingViewEventArgs> TaggingView;

        /// <summary>
        /// Raised after each viewport is tagged.
        /// </summary>
        public static event EventHandler<TaggedViewEventArgs> TaggedView;

        /// <summary>
        /// Raised before each section of viewports are positioned on a sheet.
        /// </summary>
        public static event EventHandler<MovingViewportsEventArgs> MovingViewports;

        /// <summary>
        /// Raised after each section of viewports are positioned on a sheet.
        /// </summary>
        public static event EventHandler<MovedViewportsEventArgs> MovedViewports;

        /// <summary>
        /// Raised before a viewer is positioned.
        /// </summary>
        public static event EventHandler<PositioningViewerEventArgs> PositioningViewer;

        /// <summary>
        /// Raised after a viewer is positioned.
        /// </summary>
        public static event EventHandler<PositionedViewerEventArgs> PositionedViewer;

        /// <summary>
        /// Runs once, before the first use of any member of this class, such as adding a handler to
        /// one of the events above. Internal events raised before then reach no forwarder, and
        /// nothing in this class detaches these subscriptions again.
        /// </summary>
        static ShopDrawingEvents()
        {
            // Each internal event gets exactly one forwarder. A before/after pair shares one
            // internal argument type; CreatingView and CreatedView both carry
            // CreatingViewIntEventArgs, for example.
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.CreatingView += OnCreatingView;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.CreatedView += OnCreatedView;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.DetailingViews += OnDetailingViews;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.DetailedViews += OnDetailedViews;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.DimensioningView += OnDimensioningView;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.DimensionedView += OnDimensionedView;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TaggingView += OnTaggingView;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TaggedView += OnTaggedView;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.MovingViewports += OnMovingViewports;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.MovedViewports += OnMovedViewports;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.PositioningViewer += OnPositioningViewer;
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.PositionedViewer += OnPositionedViewer;
        }

        /// <summary>
        /// Forwards CreatingView. It is the only forwarder here that passes
        /// CreatingViewPostCondition instead of TrueCondition, and its public arguments are the
        /// only ones in this class with a writable Cancel.
        /// </summary>
        static void OnCreatingView(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.CreatingViewIntEventArgs internalEventArgs)
        {
            // Removes one given handler from the public event. EventHelper.Invoke needs this
            // callback as well as the delegate, because delegates are immutable: removing a
            // handler from the passed delegate value would leave the event itself unchanged.
            Action<EventHandler<CreatingViewEventArgs>> removeHandler = (handler) => CreatingView -= handler;
            // Built with creating set to true, so ViewportData starts in the Init status. The
            // constructor also sets Cancel to false, which clears the internal Cancel flag before
            // any subscriber runs.
            var e = new CreatingViewEventArgs(internalEventArgs);
            // The event is read at this point, which fixes the invocation list. A handler added
            // while subscribers are running does not take part in this raise.
            EventHelper.Invoke(internalEventArgs.Document, CreatingView, nameof(CreatingView), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.CreatingViewPostCondition, nameof(OnCreatingView));
        }


        /// <summary>
        /// Forwards CreatedView. It takes the same internal argument type as OnCreatingView but
        /// builds CreatedViewEventArgs with creating false. Its ViewportData is therefore in the
        /// Complete status, and its arguments offer no Cancel.
        /// </summary>
        static void OnCreatedView(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.CreatingViewIntEventArgs internalEventArgs)
        {
            Action<EventHandler<CreatedViewEventArgs>> removeHandler = (handler) => CreatedView -= handler;
            var e = new CreatedViewEventArgs(internalEventArgs);
            // TrueCondition is passed here and in every forwarder below, in place of the
            // post-condition used for CreatingView.
            EventHelper.Invoke(internalEventArgs.Document, CreatedView, nameof(CreatedView), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnCreatedView));
        }

        /// <summary>
        /// Forwards DetailingViews. A new public argument object is built on every internal raise,
        /// so several runs for one drawing never share arguments.
        /// </summary>
        static void OnDetailingViews(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.DetailingViewsIntEventArgs internalEventArgs)
        {
            Action<EventHandler<DetailingViewsEventArgs>> removeHandler = (handler) => DetailingViews -= handler;
            var e = new DetailingViewsEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, DetailingViews, nameof(DetailingViews), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnDetailingViews));
        }

        /// <summary>
        /// Forwards DetailedViews. The public arguments copy IsFinalRun from the shared
        /// DetailingViewsIntEventArgs, which lets a subscriber tell which run of a repeated
        /// sequence is the last.
        /// </summary>
        static void OnDetailedViews(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.DetailingViewsIntEventArgs internalEventArgs)
        {
            Action<EventHandler<DetailedViewsEventArgs>> removeHandler = (handler) => DetailedViews -= handler;
            var e = new DetailedViewsEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, DetailedViews, nameof(DetailedViews), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnDetailedViews));
        }

        /// <summary>
        /// Forwards DimensioningView, one raise per viewport. It shares
        /// DimensioningViewIntEventArgs with OnDimensionedView.
        /// </summary>
        static void OnDimensioningView(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.DimensioningViewIntEventArgs internalEventArgs)
        {
            Action<EventHandler<DimensioningViewEventArgs>> removeHandler = (handler) => DimensioningView -= handler;
            var e = new DimensioningViewEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, DimensioningView, nameof(DimensioningView), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnDimensioningView));
        }

        /// <summary>
        /// Forwards DimensionedView. It receives the same DimensioningViewIntEventArgs type as the
        /// before-event and wraps it in DimensionedViewEventArgs.
        /// </summary>
        static void OnDimensionedView(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.DimensioningViewIntEventArgs internalEventArgs)
        {
            Action<EventHandler<DimensionedViewEventArgs>> removeHandler = (handler) => DimensionedView -= handler;
            var e = new DimensionedViewEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, DimensionedView, nameof(DimensionedView), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnDimensionedView));
        }


        /// <summary>
        /// Forwards TaggingView. It shares TaggingViewIntEventArgs with OnTaggedView.
        /// </summary>
        static void OnTaggingView(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.TaggingViewIntEventArgs internalEventArgs)
        {
            Action<EventHandler<TaggingViewEventArgs>> removeHandler = (handler) => TaggingView -= handler;
            var e = new TaggingViewEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, TaggingView, nameof(TaggingView), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnTaggingView));
        }

        /// <summary>
        /// Forwards TaggedView, built from the same internal argument type as TaggingView.
        /// </summary>
        static void OnTaggedView(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.TaggingViewIntEventArgs internalEventArgs)
        {
            Action<EventHandler<TaggedViewEventArgs>> removeHandler = (handler) => TaggedView -= handler;
            var e = new TaggedViewEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, TaggedView, nameof(TaggedView), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnTaggedView));
        }


        /// <summary>
        /// Forwards MovingViewports. The internal argument type is named MovingViewsIntEventArgs
        /// even though the public events speak of viewports.
        /// </summary>
        static void OnMovingViewports(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.MovingViewsIntEventArgs internalEventArgs)
        {
            Action<EventHandler<MovingViewportsEventArgs>> removeHandler = (handler) => MovingViewports -= handler;
            var e = new MovingViewportsEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, MovingViewports, nameof(MovingViewports), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnMovingViewports));
        }


        /// <summary>
        /// Forwards MovedViewports, using the same MovingViewsIntEventArgs type as the
        /// before-event.
        /// </summary>
        static void OnMovedViewports(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.MovingViewsIntEventArgs internalEventArgs)
        {
            Action<EventHandler<MovedViewportsEventArgs>> removeHandler = (handler) => MovedViewports -= handler;
            var e = new MovedViewportsEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, MovedViewports, nameof(MovedViewports), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnMovedViewports));
        }


        /// <summary>
        /// Forwards PositioningViewer. It shares PositioningViewerIntEventArgs with
        /// OnPositionedViewer.
        /// </summary>
        static void OnPositioningViewer(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.PositioningViewerIntEventArgs internalEventArgs)
        {
            Action<EventHandler<PositioningViewerEventArgs>> removeHandler = (handler) => PositioningViewer -= handler;
            var e = new PositioningViewerEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, PositioningViewer, nameof(PositioningViewer), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnPositioningViewer));
        }

        /// <summary>
        /// Forwards PositionedViewer, wrapping the shared PositioningViewerIntEventArgs in
        /// PositionedViewerEventArgs.
        /// </summary>
        static void OnPositionedViewer(object sender, Jalranix.ZALRERIO.ShopDrawing.Events.PositioningViewerIntEventArgs internalEventArgs)
        {
            Action<EventHandler<PositionedViewerEventArgs>> removeHandler = (handler) => PositionedViewer -= handler;
            var e = new PositionedViewerEventArgs(internalEventArgs);
            EventHelper.Invoke(internalEventArgs.Document, PositionedViewer, nameof(PositionedViewer), removeHandler, sender, e, Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.TrueCondition, nameof(OnPositionedViewer));
        }
    }
}
