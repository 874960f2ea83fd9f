// Stand-in for the host API's UIApplication opening models (Autodesk.Revit.UI): opens a model and
// makes it the active document of the user interface, before DocumentOpened is raised (a model open already is only activated). The stand-in host has no main window.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        public IntPtr MainWindowHandle => IntPtr.Zero;

        public UIDocument OpenAndActivateDocument(ModelPath modelPath, OpenOptions openOptions, bool detachAndPrompt)
        {
            // A model that is open already is only activated.
            string visible = ModelPathUtils.ConvertModelPathToUserVisiblePath(modelPath);
            Document document = System.Linq.Enumerable.FirstOrDefault(Application.Documents, d => string.Equals(d.PathName, visible, StringComparison.OrdinalIgnoreCase));
            if (document == null)
            {
                // The opened model is the active one when DocumentOpened is raised.
                Application.ActivatesOpenedModel = true;
                try { document = Application.OpenModel(modelPath, openOptions ?? new OpenOptions()); }
                finally { Application.ActivatesOpenedModel = false; }
            }
            UIDocument uiDocument = ActiveUIDocument?.Document == document ? ActiveUIDocument : new UIDocument(document);
            ActiveUIDocument = uiDocument;
            return uiDocument;
        }
    }

    public enum ItemSelectionDialogResult { Canceled, Confirmed }

    /// <summary>
    /// The host's save dialog. The stand-in has no screen: the answer is the path a journal (or test)
    /// gave it beforehand, else the user cancels.
    /// </summary>
    public class FileSaveDialog : IDisposable
    {
        internal static string NextAnswer { get; set; }

        private string m_selected;

        public FileSaveDialog(string filter) { Filter = filter; }

        public string Filter { get; }
        public string InitialFileName { get; set; }

        public ItemSelectionDialogResult Show()
        {
            m_selected = NextAnswer;
            NextAnswer = null;
            return m_selected == null ? ItemSelectionDialogResult.Canceled : ItemSelectionDialogResult.Confirmed;
        }

        public ModelPath GetSelectedModelPath() => m_selected == null ? null : new FilePath(m_selected);

        public void Dispose() { }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        /// <summary>The stand-in host has no main window.</summary>
        public IntPtr MainWindowHandle => IntPtr.Zero;
    }
}
