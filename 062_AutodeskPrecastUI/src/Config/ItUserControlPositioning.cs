namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// The positioning page of the configuration dialog: ItUserControlPositioningPT under the
    /// names the dialog uses.
    /// </summary>
    public class ItUserControlPositioning : ItUserControlPositioningPT
    {
        /// <summary>Which product the page is for ("Wall" or "Slab").</summary>
        public string myName { get; set; }

        /// <summary>Whether the project data is shown on the page.</summary>
        public bool projektdatenAnzeige { get; set; }

        public void getDataFromDlg()
        {
            getDataFromControl();
        }
    }
}
