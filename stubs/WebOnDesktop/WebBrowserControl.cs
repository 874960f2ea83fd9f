// Stand-in for the host UI library's embedded web browser control
// (Autodesk.UI.Windows.WebOnDesktop.Controls.WebBrowserControl, a wrapper over WebView2). No page
// is rendered: setting Address asks the NavigationStarting handlers first and takes the address
// only when none cancels; the first navigation lets the handlers register their host objects;
// messages posted to the page are kept in order.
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

    public class WebBrowserControl : UserControl
    {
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

        public void PostWebMessage(string message) => PostedMessages.Add(message);
    }
}
