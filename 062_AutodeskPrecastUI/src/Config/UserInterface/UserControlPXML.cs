/*
 * Copies settings between a configuration node and the fields of this control, and shows a preview
 * of the output file name built from those fields. load stores the node and document, fills every
 * field from node keys and the sub-nodes ProjectDescription, BuildingSite and BuildingOwner, then
 * refreshes the preview. getDataFromDlg writes the same fields back to the same keys, so it only
 * has an effect after load has stored a non-null node. txtFilenameRule_Leave rebuilds the preview
 * whenever a field loses focus. Dates are stored as day.month.year text and shown in a
 * DateTimePicker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

// Jalranix

using Jalranix;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using static Jalranix.ZALRERIO.ItBaseExtensions;

namespace Autodesk.Precast.UI.Config.UserInterface
{
    public partial class UserControlPXML : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Storage format of DrawingDate in the node, e.g. "22.05.2017". ParseDate and DateToString
        /// must both use it, or saved dates fail to parse and load falls back to today.
        /// </summary>
        const string _DateTimeFormat = "dd.MM.yyyy";
        /// <summary>
        /// Formats for the date and time tokens of the file name preview, e.g. 22 May 2017 becomes
        /// "20170522".
        /// </summary>
        const string _DateFormatForFileName = "yyyyMMdd";
        const string _TimeFormatForFileName = "hhmmss";

        /// <summary>
        /// Set by load even when null. getDataFromDlg reads and writes through it and returns early
        /// while it is null.
        /// </summary>
        private ItCfgNode _node;
        /// <summary>
        /// Only read for its PathName in the preview; a null document gives a null path and so a
        /// null ProjectNr token value.
        /// </summary>
        private Document _doc;

        #region [Constructors]
        public UserControlPXML()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the controls it is given already exist.
            RalraNia.Localisation.Localise(this);
        }
        #endregion

        /// <summary>
        /// The document and node are stored before the null check, so a later getDataFromDlg also
        /// skips when a null node was passed. On a null node the fields and preview keep their
        /// current contents.
        /// </summary>
        public void load(ItCfgNode node, Document doc)
        {
            _doc = doc;
            this._node = node;
            if (ItBaseExtensions.isNull(node)) return;

            txtOrderNumber.StringValue = node["OrderNumber"].value;
            txtStorey.StringValue = node["Storey"].value;
            txtComponent.StringValue = node["Component"].value;
            txtDrawingNumber.StringValue = node["DrawingNumber"].value;

            // Generic fields 01 to 04 map to ProjectDescription Line1 to Line4, 05 to 08 to
            // BuildingSite, 09 to 12 to BuildingOwner, and 13 to 20 to flat keys. getDataFromDlg
            // and the preview tokens use the same mapping, so all three must change together.
            ItCfgNode projectDescription = node["ProjectDescription"];
            txtGenericOrderInfo01.StringValue = projectDescription["Line1"].value;
            txtGenericOrderInfo02.StringValue = projectDescription["Line2"].value;
            txtGenericOrderInfo03.StringValue = projectDescription["Line3"].value;
            txtGenericOrderInfo04.StringValue = projectDescription["Line4"].value;

            ItCfgNode buildingSite = node["BuildingSite"];
            txtGenericOrderInfo05.StringValue = buildingSite["Name"].value;
            txtGenericOrderInfo06.StringValue = buildingSite["Street"].value;
            txtGenericOrderInfo07.StringValue = buildingSite["PostCode"].value;
            txtGenericOrderInfo08.StringValue = buildingSite["Place"].value;

            ItCfgNode buildingOwner = node["BuildingOwner"];
            txtGenericOrderInfo09.StringValue = buildingOwner["Name"].value;
            txtGenericOrderInfo10.StringValue = buildingOwner["Street"].value;
            txtGenericOrderInfo11.StringValue = buildingOwner["PostCode"].value;
            txtGenericOrderInfo12.StringValue = buildingOwner["Place"].value;

            txtGenericOrderInfo13.StringValue = node["GenericOrderInfo13"].value;
            txtGenericOrderInfo14.StringValue = node["GenericOrderInfo14"].value;
            txtGenericOrderInfo15.StringValue = node["GenericOrderInfo15"].value;
            txtGenericOrderInfo16.StringValue = node["GenericOrderInfo16"].value;
            txtGenericOrderInfo17.StringValue = node["GenericOrderInfo17"].value;
            txtGenericOrderInfo18.StringValue = node["GenericOrderInfo18"].value;
            txtGenericOrderInfo19.StringValue = node["GenericOrderInfo19"].value;
            txtGenericOrderInfo20.StringValue = node["GenericOrderInfo20"].value;

            ItCfgNode drawingDate = node["DrawingDate"];
            // An empty, blank or unparsable stored date shows today instead.
            dateTimePickerDrawingDate.Value = ParseDate(drawingDate, GetToday());

            txtDrawingAuthor.StringValue = node["DrawingAuthor"].value;
            txtDrawingRevision.StringValue = node["DrawingRevision"].value;
            txtFilenameRule.StringValue = node["FileNameRules"].value;

            // Setting values in code raises no Leave event, so the preview is refreshed directly.
            // The handler ignores its sender, so null is accepted.
            txtFilenameRule_Leave(null, EventArgs.Empty);
        }

        /// <summary>
        /// Takes today's local calendar date and labels midnight of it as UTC. DateToString does
        /// not shift Utc values, so saving it unchanged stores today's date as written.
        /// </summary>
        private static DateTime GetToday()
        {
            var currentTime = DateTime.Today;
            var day = currentTime.Day;
            var month = currentTime.Month;
            var year = currentTime.Year;
            var utcDateTime = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
            return utcDateTime;
        }

        /// <summary>
        /// Writes each field back to the keys load read from. The DrawingDate text is produced by
        /// DateToString.
        /// </summary>
        public void getDataFromDlg()
        {
            if (ItBaseExtensions.isNull(this._node)) return;
            this._node["OrderNumber"].value = this.txtOrderNumber.StringValue;
            this._node["Storey"].value = this.txtStorey.StringValue;
            this._node["Component"].value = this.txtComponent.StringValue;
            this._node["DrawingNumber"].value = this.txtDrawingNumber.StringValue;

            var projectDescription = this._node["ProjectDescription"];
            projectDescription["Line1"].value = this.txtGenericOrderInfo01.StringValue;
            projectDescription["Line2"].value = this.txtGenericOrderInfo02.StringValue;
            projectDescription["Line3"].value = this.txtGenericOrderInfo03.StringValue;
            projectDescription["Line4"].value = this.txtGenericOrderInfo04.StringValue;

            var buildingSite = this._node["BuildingSite"];
            buildingSite["Name"].value = this.txtGenericOrderInfo05.StringValue;
            buildingSite["Street"].value = this.txtGenericOrderInfo06.StringValue;
            buildingSite["PostCode"].value = this.txtGenericOrderInfo07.StringValue;
            buildingSite["Place"].value = this.txtGenericOrderInfo08.StringValue;

            var buildingOwner = this._node["BuildingOwner"];
            buildingOwner["Name"].value = this.txtGenericOrderInfo09.StringValue;
            buildingOwner["Street"].value = this.txtGenericOrderInfo10.StringValue;
            buildingOwner["PostCode"].value = this.txtGenericOrderInfo11.StringValue;
            buildingOwner["Place"].value = this.txtGenericOrderInfo12.StringValue;

            this._node["GenericOrderInfo13"].value = this.txtGenericOrderInfo13.StringValue;
            this._node["GenericOrderInfo14"].value = this.txtGenericOrderInfo14.StringValue;
            this._node["GenericOrderInfo15"].value = this.txtGenericOrderInfo15.StringValue;
            this._node["GenericOrderInfo16"].value = this.txtGenericOrderInfo16.StringValue;
            this._node["GenericOrderInfo17"].value = this.txtGenericOrderInfo17.StringValue;
            this._node["GenericOrderInfo18"].value = this.txtGenericOrderInfo18.StringValue;
            this._node["GenericOrderInfo19"].value = this.txtGenericOrderInfo19.StringValue;
            this._node["GenericOrderInfo20"].value = this.txtGenericOrderInfo20.StringValue;

            var drawingDate = this._node["DrawingDate"];
            // MinDate is passed as the value meaning "no date". A picker left at its minimum
            // stores an empty string, which ParseDate turns back into today on the next load.
            drawingDate.value = DateToString(this.dateTimePickerDrawingDate.Value, this.dateTimePickerDrawingDate.MinDate);

            this._node["DrawingAuthor"].value = this.txtDrawingAuthor.StringValue;
            this._node["DrawingRevision"].value = this.txtDrawingRevision.StringValue;
            this._node["FileNameRules"].value = this.txtFilenameRule.StringValue;
        }

        /// <summary>
        /// Any exception, such as text not matching the format, returns the default rather than
        /// failing the load.
        /// </summary>
        private static DateTime ParseDate(ItCfgNode drawingDateNode, DateTime defaultValue)
        {
            try
            {
                var dateText = drawingDateNode.value;
                if (string.IsNullOrWhiteSpace(dateText))
                    return defaultValue;

                // With AssumeUniversal alone, the text is read as UTC and the result is converted
                // to local time. For example, "22.05.2017" at UTC+2 gives 22.05.2017 02:00 Local,
                // and DateToString turns that back into "22.05.2017".
                return DateTime.ParseExact(dateText, _DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AssumeUniversal);
            }
            catch (Exception ex)
            {
                ex.unused();
                return defaultValue;
            }
        }

        private static string DateToString(DateTime value, DateTime defaultValue)
        {
            // Equality compares ticks only, so any value exactly at the default instant maps to
            // empty whatever its Kind.
            if (value == defaultValue)
                return string.Empty;

            if (value.Kind == DateTimeKind.Unspecified) // DatumKind is unspecified, suggesting that this instance could be converted to local time or Coordinated Universal Time (UTC)
            {
                // Therefore we first convert the timestamp to local time, then back to utc time, so that we have a defined timestamp.
                value = value.ToLocalTime().ToUniversalTime(); // converting unspecified to UTC directly, gives a wrong kind result.
            }
            else if (value.Kind == DateTimeKind.Local) // value is provided as local time
            {
                // thus we convert to universal time.
                value = value.ToUniversalTime();
            }

            // Invariant culture keeps the separators as dots regardless of the user's regional
            // settings.
            return value.ToString(_DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Wired to the Leave event of every field and of the date picker, so the preview follows
        /// the latest edit. load also calls it directly.
        /// </summary>
        private void txtFilenameRule_Leave(object sender, EventArgs e)
        {
            var exampleString = this.txtFilenameRule.StringValue;

            // A blank rule is previewed with a fixed default pattern, but only the field's own
            // value is saved by getDataFromDlg.
            if (string.IsNullOrWhiteSpace(exampleString))
                exampleString = "Element_\"ProdNo\".pxml";

            var filePathRevit = _doc?.PathName;

            // Token names are matched ignoring case, so the same token written in any letter case
            // in the rule resolves to the same field.
            var lststr = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lststr.Add(CNCFilenameTokens.ProjectNr.ToString(), Path.GetFileNameWithoutExtension(filePathRevit));
            // The current clock is used, so the date and time tokens change each time the preview
            // is rebuilt.
            lststr.Add(CNCFilenameTokens.Yyyymmdd.ToString(), DateTime.Now.ToString(_DateFormatForFileName));
            lststr.Add(CNCFilenameTokens.Hhmmss.ToString(), DateTime.Now.ToString(_TimeFormatForFileName));
            // The row count token is always shown as "0" in the preview.
            lststr.Add(CNCFilenameTokens.RowCount.ToString(), "0");
            lststr.Add(CNCFilenameTokens.OrderNumber.ToString(), txtOrderNumber.StringValue);
            lststr.Add(CNCFilenameTokens.Component.ToString(), txtComponent.StringValue);
            lststr.Add(CNCFilenameTokens.Storey.ToString(), txtStorey.StringValue);
            lststr.Add(CNCFilenameTokens.DrawingNumber.ToString(), txtDrawingNumber.StringValue);
            // Uses the picker value, not the stored text, so the token reflects an unsaved date
            // change, e.g. 22 May 2017 gives "20170522".
            lststr.Add(CNCFilenameTokens.DrawingDate.ToString(), dateTimePickerDrawingDate.Value.ToString(_DateFormatForFileName));
            lststr.Add(CNCFilenameTokens.DrawingRevision.ToString(), txtDrawingRevision.StringValue);
            lststr.Add(CNCFilenameTokens.DrawingAuthor.ToString(), txtDrawingAuthor.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo01.ToString(), txtGenericOrderInfo01.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo02.ToString(), txtGenericOrderInfo02.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo03.ToString(), txtGenericOrderInfo03.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo04.ToString(), txtGenericOrderInfo04.StringValue);
            // From field 05 onward the token names follow the building site and owner meaning
            // rather than the field numbers, matching the node keys used in load.
            lststr.Add(CNCFilenameTokens.BuildingSiteName.ToString(), txtGenericOrderInfo05.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingSiteStreet.ToString(), txtGenericOrderInfo06.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingSitePostCode.ToString(), txtGenericOrderInfo07.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingSitePlace.ToString(), txtGenericOrderInfo08.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingOwnerName.ToString(), txtGenericOrderInfo09.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingOwnerStreet.ToString(), txtGenericOrderInfo10.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingOwnerPostCode.ToString(), txtGenericOrderInfo11.StringValue);
            lststr.Add(CNCFilenameTokens.BuildingOwnerPlace.ToString(), txtGenericOrderInfo12.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo13.ToString(), txtGenericOrderInfo13.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo14.ToString(), txtGenericOrderInfo14.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo15.ToString(), txtGenericOrderInfo15.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo16.ToString(), txtGenericOrderInfo16.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo17.ToString(), txtGenericOrderInfo17.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo18.ToString(), txtGenericOrderInfo18.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo19.ToString(), txtGenericOrderInfo19.StringValue);
            lststr.Add(CNCFilenameTokens.GenericOrderInfo20.ToString(), txtGenericOrderInfo20.StringValue);
            // The rule text and token values are handed to FileNameParser.Parse, and its result is
            // shown unchanged in the read-only preview box.
            string filename = Jalranix.ZALRERIO.FileNameParser.Parse(exampleString, lststr, true);
            txtFilenamePreview.Text = filename;
        }
    }
}
