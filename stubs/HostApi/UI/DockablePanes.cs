// Stand-in for the host API's dockable panes (Autodesk.Revit.UI): the providers add-ins register
// under a pane id (the built-in ones included, which the add-in's pane then replaces), what a
// provider sets up (its content and first state), the pane events, and the other session events of
// UIControlledApplication the panes listen to (theme, view activated), with the session's
// UIApplication. The stand-in host keeps the registered panes and prints them at start.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public enum DockPosition { Top = 56, Left = 59, Right = 57, Bottom = 58, Tabbed = 60, Floating = 61 }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; } = DockPosition.Tabbed;
        public int MinimumWidth { get; set; }
        public int MinimumHeight { get; set; }
    }

    public class DockablePaneProviderData
    {
        public System.Windows.FrameworkElement FrameworkElement { get; set; }
        public bool VisibleByDefault { get; set; } = true;
        public DockablePaneState InitialState { get; set; }
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static DockablePaneId ViewBrowser { get; } = new DockablePaneId(new Guid("{D7C963CE-B7CA-426A-8D51-6E8254D21157}"));
            public static DockablePaneId PropertiesPalette { get; } = new DockablePaneId(new Guid("{9B9F6C1A-42B2-4AB8-9E0F-5AFD7B3A8F0E}"));
        }
    }

    /// <summary>A pane an add-in registered: its id, title, provider and the first state the provider set up.</summary>
    internal class RegisteredPane
    {
        internal DockablePaneId Id;
        internal string Title;
        internal IDockablePaneProvider Provider;
        internal bool VisibleByDefault;
        internal DockPosition DockPosition;
        internal int MinimumWidth;
    }

    public partial class UIControlledApplication
    {
        /// <summary>The panes registered in this session, in order.</summary>
        internal readonly List<RegisteredPane> Panes = new List<RegisteredPane>();

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (id == null || provider == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(id == null ? "id" : "provider");
            if (Panes.Exists(p => p.Id.Guid == id.Guid))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A dockable pane with this id is registered already.");
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            DockablePaneState state = data.InitialState ?? new DockablePaneState();
            Panes.Add(new RegisteredPane { Id = id, Title = title, Provider = provider, VisibleByDefault = data.VisibleByDefault, DockPosition = state.DockPosition, MinimumWidth = state.MinimumWidth });
        }

        public event EventHandler<DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged;
        public event EventHandler<DockableFrameFocusChangedEventArgs> DockableFrameFocusChanged;
        public event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        /// <summary>Raised in every view of the session when the user interface activates a view.</summary>
        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add => ControlledApplication.Application.ViewActivated += value;
            remove => ControlledApplication.Application.ViewActivated -= value;
        }

        internal void RaiseDockableFrameVisibilityChanged(DockablePaneId id, bool shown) =>
            DockableFrameVisibilityChanged?.Invoke(this, new DockableFrameVisibilityChangedEventArgs(id, shown));

        internal void RaiseDockableFrameFocusChanged(DockablePaneId id, bool gained) =>
            DockableFrameFocusChanged?.Invoke(this, new DockableFrameFocusChangedEventArgs(id, gained));

        /// <summary>The theme was switched: the session tells the add-ins.</summary>
        internal void RaiseThemeChanged() =>
            ThemeChanged?.Invoke(this, new ThemeChangedEventArgs(new Autodesk.Revit.Proxy.UI.Events.ThemeChangedEventArgsProxy(null)));

        /// <summary>The session's user interface, as add-ins see it outside start-up.</summary>
        public UIApplication getUIApplication() => new UIApplication(ControlledApplication.Application);

        public AddInId ActiveAddInId => ControlledApplication.Application.ActiveAddInId;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class DockableFrameVisibilityChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPIEventArgs
    {
        internal DockableFrameVisibilityChangedEventArgs(DockablePaneId paneId, bool shown) { PaneId = paneId; DockableFrameShown = shown; }
        public DockablePaneId PaneId { get; }
        public bool DockableFrameShown { get; }
    }

    public class DockableFrameFocusChangedEventArgs : Autodesk.Revit.DB.Events.RevitAPIEventArgs
    {
        internal DockableFrameFocusChangedEventArgs(DockablePaneId paneId, bool gained) { PaneId = paneId; FocusGained = gained; }
        public DockablePaneId PaneId { get; }
        public bool FocusGained { get; }
    }

    public partial class ViewActivatedEventArgs
    {
        /// <summary>The view that was active before; null when none was.</summary>
        public Autodesk.Revit.DB.View PreviousActiveView { get; internal set; }
    }
}
