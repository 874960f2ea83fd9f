/*
 * A Revit-parented WPF dialog that shows the document's site place name. One button posts Revit's
 * Project Location command and closes with a false result; the other closes with true, so the
 * caller can go on to upload. Application settings are saved whenever the dialog closes.
 */
using System.Windows;
using Autodesk.UI.Windows;

namespace EnergyAnalysis.Dialogs
{
    public partial class ProjectLocation : ChildWindow
    {
        Autodesk.Revit.DB.Document m_doc;
        public ProjectLocation(Autodesk.Revit.DB.Document doc)
        {
            this.InitializeComponent();

            var uiapp = new Autodesk.Revit.UI.UIApplication(doc.Application);
            // Makes Revit's main window the dialog's owner.
            SetParent(uiapp.MainWindowHandle);
            m_doc = doc;
            Location.Text = doc.SiteLocation.PlaceName;
        }

        private void ChangeLocation_Click(object sender, RoutedEventArgs e)
        {
            var uiapp = new Autodesk.Revit.UI.UIApplication(m_doc.Application);
            Autodesk.Revit.UI.PostableCommand cmd = Autodesk.Revit.UI.PostableCommand.ProjectLocation;
            Autodesk.Revit.UI.RevitCommandId revitCommand = Autodesk.Revit.UI.RevitCommandId.LookupPostableCommandId(cmd);
            // A posted command runs only after control returns to Revit, so it starts after this
            // dialog has closed; if Revit cannot accept the command, the dialog simply closes.
            if (uiapp.CanPostCommand(revitCommand))
            {
                uiapp.PostCommand(revitCommand);
            }
            this.DialogResult = false;
            this.Close();
        }

        private void UploadModel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Properties.Settings.Default.Save();
        }
    }
}
