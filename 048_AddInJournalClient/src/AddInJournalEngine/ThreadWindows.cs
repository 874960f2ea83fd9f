using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using AddInJournalClient;

namespace AddInJournalEngine
{
    /// <summary>Finds the WPF host windows of this thread that a journal line names.</summary>
    public class ThreadWindows
    {
        /// <summary>
        /// Only sources owned by the calling thread and not yet disposed, so each one's RootVisual
        /// and Handle can be read here.
        /// </summary>
        static HwndSource[] Sources()
        {
            return PresentationSource.CurrentSources.OfType<HwndSource>().Where(s => s.CheckAccess() && !s.IsDisposed).ToArray();
        }

        public IntPtr FindWPFWindowByName(string name)
        {
            // IntPtr.Zero when no window matches; with two windows of the same name, the first
            // source listed wins.
            return Sources().FirstOrDefault(s => s.RootVisual is Window w && WPFNamingHelper.IsWindowValid(w) && w.Name == name)?.Handle ?? IntPtr.Zero;
        }

        public IntPtr FindWPFWindowByTitle(string title)
        {
            return Sources().FirstOrDefault(s => s.RootVisual is Window w && WPFNamingHelper.IsWindowValid(w) && w.Title == title)?.Handle ?? IntPtr.Zero;
        }

        public IntPtr FindWPFPopupWindow(string name)
        {
            return Sources().FirstOrDefault(s => s.RootVisual is FrameworkElement host && host.Parent is Popup popup && WPFNamingHelper.GetControlJournalingId(popup) == name)?.Handle ?? IntPtr.Zero;
        }

        public IntPtr FindWPFHostOnApiDockablePane(string appId)
        {
            return Sources().FirstOrDefault(s =>
            {
                string id = null;
                // A source matches only when GetWPFDockablePane finds a pane for its handle and
                // sets id to appId.
                return WindowUtil.GetWPFDockablePane(s.Handle, ref id) != IntPtr.Zero && id == appId;
            })?.Handle ?? IntPtr.Zero;
        }
    }
}
