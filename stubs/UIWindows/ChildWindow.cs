// Stand-in for the host's WPF child window base (Autodesk.UI.Windows.ChildWindow): a window that
// offers context help on F1 through OnContextHelp.
using System.Windows;
using System.Windows.Input;

namespace Autodesk.UI.Windows
{
    public class ChildWindow : Window
    {
        /// <summary>Shows the window's help; true when it was shown.</summary>
        protected virtual bool OnContextHelp() => false;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F1)
                e.Handled = OnContextHelp();
            else
                base.OnKeyDown(e);
        }
    }
}
