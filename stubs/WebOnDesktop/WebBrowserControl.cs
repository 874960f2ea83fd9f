// Stand-in for the host UI library's embedded web browser control
// (Autodesk.UI.Windows.WebOnDesktop.Controls.WebBrowserControl, a wrapper over WebView2). No page
// is rendered: setting Address asks the NavigationStarting handlers first and takes the address
// only when none cancels; the first navigation lets the handlers register their host objects;
// messages posted to the page are kept in order (until the browser is closed); the page's loading
// and a failed start are told through the control's events.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Autodesk.UI.Windows.WebOnDesktop.Controls
{
    public class NavigationStartingEventArgs : EventArgs
    {
        public NavigationStartingEventArgs(string uri) { Uri = uri; }
        public string Uri { get; }
        public bool Cancel { get; set; }
    }

    public class NewWindowRequestedEventArgs : EventArgs
    {
        public NewWindowRequestedEventArgs(string uri) { Uri = uri; }
        public string Uri { get; }
        public bool Handled { get; set; }
    }

    public class RegisterHostObjectsEventArgs : EventArgs
    {
        private readonly IDictionary<string, object> m_objects;
        internal RegisterHostObjectsEventArgs(IDictionary<string, object> objects) { m_objects = objects; }
        public void RegisterHostObject(string name, object hostObject) { m_objects[name] = hostObject; }
    }

    public class IsBrowerInitializedChangedEventArgs : EventArgs
    {
        public IsBrowerInitializedChangedEventArgs(bool initialized) { IsBrowserInitialized = initialized; }
        public bool IsBrowserInitialized { get; }
    }

    public class BrowserInitializationFailedArgs : EventArgs
    {
        public BrowserInitializationFailedArgs(string reason) { Reason = reason; }
        public string Reason { get; }
    }

    public class FrameLoadedEventArgs : EventArgs
    {
        public FrameLoadedEventArgs(bool isMainFrame, bool success) { IsMainFrame = isMainFrame; Success = success; }
        public bool IsMainFrame { get; }
        public bool Success { get; }
    }

    public class WebBrowserControl : UserControl
    {
        /// <summary>Whether new browsers offer the developer tools.</summary>
        public static bool EnableDevTools { get; set; }

        public bool EnableDomElementEvents { get; set; } = true;
        /// <summary>Closed browsers take no more messages.</summary>
        internal bool IsClosed { get; private set; }

        public event EventHandler<IsBrowerInitializedChangedEventArgs> IsBrowserInitializedChanged;
        public event EventHandler<BrowserInitializationFailedArgs> BrowserInitializationFailed;
        public event EventHandler<FrameLoadedEventArgs> FrameLoaded;

        /// <summary>What the page does once loaded: tells that the browser started and the main frame loaded.</summary>
        internal void Loaded(bool success)
        {
            IsBrowserInitializedChanged?.Invoke(this, new IsBrowerInitializedChangedEventArgs(true));
            FrameLoaded?.Invoke(this, new FrameLoadedEventArgs(true, success));
        }

        /// <summary>What the browser does when its render process fails to start.</summary>
        internal void FailToStart(string reason) => BrowserInitializationFailed?.Invoke(this, new BrowserInitializationFailedArgs(reason));

        /// <summary>Places the browser's window on the control again (no window here).</summary>
        public void UpdateWindowPos() { }

        public void CloseBrowser(bool forceClose) => IsClosed = true;

        private string m_address;
        private bool m_hostObjectsRegistered;

        /// <summary>The objects the page can call, by name.</summary>
        internal readonly Dictionary<string, object> HostObjects = new Dictionary<string, object>();
        /// <summary>The messages posted to the page, oldest first.</summary>
        internal readonly List<string> PostedMessages = new List<string>();

        public string ProfileName { get; set; }
        public string UserAgent { get; set; }

        public event EventHandler<NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<NewWindowRequestedEventArgs> NewWindowRequested;
        public event EventHandler<RegisterHostObjectsEventArgs> RegisterHostObjects;

        public string Address
        {
            get => m_address;
            set
            {
                var e = new NavigationStartingEventArgs(value);
                NavigationStarting?.Invoke(this, e);
                if (e.Cancel)
                    return;
                if (!m_hostObjectsRegistered)
                {
                    m_hostObjectsRegistered = true;
                    RegisterHostObjects?.Invoke(this, new RegisterHostObjectsEventArgs(HostObjects));
                }
                m_address = value;
            }
        }

        /// <summary>What the page does when a link asks for a new window.</summary>
        internal bool RequestNewWindow(string uri)
        {
            var e = new NewWindowRequestedEventArgs(uri);
            NewWindowRequested?.Invoke(this, e);
            return e.Handled;
        }

        public void PostWebMessage(string message)
        {
            if (!IsClosed)
                PostedMessages.Add(message);
        }
    }
}
