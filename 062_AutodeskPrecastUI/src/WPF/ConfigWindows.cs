using System.Windows;
using System.Windows.Forms.Integration;
using Autodesk.Precast.UI.Config;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Config;

namespace Autodesk.Precast.UI.WPF
{
    /// <summary>
    /// The WPF window of the reinforcement (CFS) settings: it holds the settings page of
    /// DlgCFSConfig and closes with it.
    /// </summary>
    public class CFSConfigWnd : Window
    {
        public static CFSConfigWnd Create(Document document)
        {
#pragma warning disable CS0618 // the settings page is the old dialog's
            var page = new DlgCFSConfig(document) { TopLevel = false, FormBorderStyle = System.Windows.Forms.FormBorderStyle.None };
#pragma warning restore CS0618
            return new CFSConfigWnd().Hold(page);
        }

        internal CFSConfigWnd Hold(System.Windows.Forms.Form page)
        {
            Title = page.Text;
            Width = page.Width + 16;
            Height = page.Height + 39;
            Content = new WindowsFormsHost { Child = page };
            page.FormClosed += (s, e) => Close();
            page.Show();
            return this;
        }
    }

    /// <summary>
    /// The WPF window of the precast configuration: it holds the configuration tree of ItDlgConfig
    /// on the document's configuration and closes with it.
    /// </summary>
    public class ConfigWnd : Window
    {
        public static ConfigWnd Create(Document document)
        {
            var config = new ItConfig(document);
            ItXmlConfig xConfig = config.GetOrCreate(false);
            var page = new ItDlgConfig(document, config, ref xConfig) { TopLevel = false, FormBorderStyle = System.Windows.Forms.FormBorderStyle.None };
            var window = new ConfigWnd { Title = page.Text, Width = page.Width + 16, Height = page.Height + 39, Content = new WindowsFormsHost { Child = page } };
            page.FormClosed += (s, e) => window.Close();
            page.Show();
            return window;
        }
    }
}
