// Stand-in for the host's WPF child window base (Autodesk.UI.Windows.ChildWindow): a window that
// offers context help on F1 through OnContextHelp and is owned by a host window.
using System.Windows;
using System.Windows.Input;

namespace Autodesk.UI.Windows
{
    public class ChildWindow : Window
    {
        /// <summary>Shows the window's help; true when it was shown.</summary>
        protected virtual bool OnContextHelp() => false;

        /// <summary>Makes the window a child of the given host window.</summary>
        public void SetParent(System.IntPtr parent) => new System.Windows.Interop.WindowInteropHelper(this).Owner = parent;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F1)
                e.Handled = OnContextHelp();
            else
                base.OnKeyDown(e);
        }
    }
}
