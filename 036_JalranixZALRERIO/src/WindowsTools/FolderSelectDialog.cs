using System;
using System.Windows.Forms;

namespace Jalranix.ZALRERIO.WindowsTools
{
    /// <summary>
    /// Lets the user pick a folder. Show returns true when a folder was chosen; FileName holds it.
    /// </summary>
    public class FolderSelectDialog
    {
        public string InitialDirectory { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string FileName { get; private set; } = string.Empty;

        public bool Show()
        {
            return Show(IntPtr.Zero);
        }

        public bool Show(IntPtr hWndOwner)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Title;
                // A null InitialDirectory is passed to the dialog as empty.
                dialog.SelectedPath = InitialDirectory ?? string.Empty;
                // A zero handle shows the dialog with no explicit owner. Any other handle is
                // wrapped so that window owns the dialog.
                DialogResult result = hWndOwner == IntPtr.Zero
                    ? dialog.ShowDialog()
                    : dialog.ShowDialog(new WindowWrapper(hWndOwner));
                // On cancel, FileName keeps whatever it held before.
                if (result != DialogResult.OK)
                    return false;
                FileName = dialog.SelectedPath;
                return true;
            }
        }

        /// <summary>
        /// Only adapts a raw window handle to the IWin32Window that ShowDialog takes.
        /// </summary>
        private sealed class WindowWrapper : IWin32Window
        {
            public WindowWrapper(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }
    }
}
