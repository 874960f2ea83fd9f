/*
 * Edits one configuration node of project, site, owner, drawing and file-name settings in the
 * child controls, and shows a live file-name preview built from them. load copies the node into
 * the controls and refreshes the preview; getDataFromDlg writes the controls back into the same
 * node, so load must run first. ParseDate and DateToString convert between the stored text date
 * and the date picker. Every input's Leave event is wired to txtFilenameRule_Leave, so the preview
 * is rebuilt whenever focus leaves any field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;

namespace Autodesk.Precast.UI.Config.UserInterface
{
    public partial class UserControlUnitechnik : UserControl
    {
        /// <summary>
        /// Format of the drawing date as stored in the node, parsed and written with the invariant
        /// culture, e.g. "22.05.2017".
        /// </summary>
        private const string _DateTimeFormat = "dd.MM.yyyy";

        private const string _DateFormatForFileName = "yyyyMMdd";

        /// <summary>
        /// "hh" is the 12-hour clock, so 14:05:09 renders as "020509".
        /// </summary>
        private const string _TimeFormatForFileName = "hhmmss";

        /// <summary>
        /// Order-number length limits applied by IsUnitechnik6: 20 characters when true, 8 when
        /// false.
        /// </summary>
        private const int _orderNoLengthV6 = 20;

        private const int _orderNoLengthV52 = 8;

        public UserControlUnitechnik()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that every child control already exists.
            RalraNia.Localisation.Localise(this);
        }

        [Browsable(true)]
        [Description("If this is set to false, Drawing Author and Revision Fields are not available.")]
        public bool IsUnitechnik6
        {
            get { return _isUnitechnik6; }
            // Only this setter applies the order-number limit and the visibility of author and
            // revision; until it is assigned, the designer's values (MaxLength 20, both fields
            // visible) stay in effect.
            set
            {
                _isUnitechnik6 = value;
                txtOrderNumber.MaxLength = value ? _orderNoLengthV6 : _orderNoLengthV52;
                txtDrawingAuthor.Visible = value;
                txtDrawingRevision.Visible = value;
            }
        }

        private ItCfgNode _node;
        private bool _isUnitechnik6;
        private Autodesk.Revit.DB.Document _doc;

        public void load(ItCfgNode node, Autodesk.Revit.DB.Document doc)
        {
            // The document is kept even when the node is null, because the preview handler reads
            // its path.
            _doc = doc;
            _node = node;
            if (node.isNull())
            {
                return;
            }

            txtOrderNumber.StringValue = node["OrderNumber"].value;
            txtStorey.StringValue = node["Storey"].value;
            txtComponent.StringValue = node["Component"].value;
            txtDrawingNumber.StringValue = node["DrawingNumber"].value;

            var projectDescriptionNode = node["ProjectDescription"];
            txtProjectLine1.StringValue = projectDescriptionNode["Line1"].value;
            txtProjectLine2.StringValue = projectDescriptionNode["Line2"].value;
            txtProjectLine3.StringValue = projectDescriptionNode["Line3"].value;
            txtProjectLine4.StringValue = projectDescriptionNode["Line4"].value;

            var buildingSite = node["BuildingSite"];
            userControlBuildingSite.AddressName = buildingSite["Name"].value;
            userControlBuildingSite.Street = buildingSite["Street"].value;
            userControlBuildingSite.PostCode = buildingSite["PostCode"].value;
            userControlBuildingSite.Place = buildingSite["Place"].value;

            var buildingOwner = node["BuildingOwner"];
            userControlBuildingOwner.AddressName = buildingOwner["Name"].value;
            userControlBuildingOwner.Street = buildingOwner["Street"].value;
            userControlBuildingOwner.PostCode = buildingOwner["PostCode"].value;
            userControlBuildingOwner.Place = buildingOwner["Place"].value;

            var drawingNode = node["DrawingDate"];
            // A missing, blank or unparsable stored date falls back to today at midnight.
            dateTimePickerDrawingDate.Value = ParseDate(drawingNode, GetToday());

            // Author and revision are read only in the version-6 layout; otherwise those controls
            // keep whatever they held.
            if (IsUnitechnik6)
            {
                txtDrawingAuthor.StringValue = node["DrawingAuthor"].value;
                txtDrawingRevision.StringValue = node["DrawingRevision"].value;
            }
            txtFilenameRule.StringValue = node["FileNameRules"].value;
            // Builds the preview once for the freshly loaded values, since no Leave event has
            // fired yet.
            txtFilenameRule_Leave(null, EventArgs.Empty);
        }

        private static DateTime GetToday()
        {
            // Builds today's calendar date at midnight with Kind set to Utc, dropping the time of
            // day.
            DateTime date = DateTime.Today;
            int day = date.Day;
            int month = date.Month;
            int year = date.Year;
            return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
        }

        public void getDataFromDlg()
        {
            // Without a loaded node nothing is written back.
            if (_node.isNull())
            {
                return;
            }

            _node["OrderNumber"].value = txtOrderNumber.StringValue;
            _node["Storey"].value = txtStorey.StringValue;
            _node["Component"].value = txtComponent.StringValue;
            _node["DrawingNumber"].value = txtDrawingNumber.StringValue;

            var projectDescriptionNode = _node["ProjectDescription"];
            projectDescriptionNode["Line1"].value = txtProjectLine1.StringValue;
            projectDescriptionNode["Line2"].value = txtProjectLine2.StringValue;
            projectDescriptionNode["Line3"].value = txtProjectLine3.StringValue;
            projectDescriptionNode["Line4"].value = txtProjectLine4.StringValue;

            var buildingSite = _node["BuildingSite"];
            buildingSite["Name"].value = userControlBuildingSite.AddressName;
            buildingSite["Street"].value = userControlBuildingSite.Street;
            buildingSite["PostCode"].value = userControlBuildingSite.PostCode;
            buildingSite["Place"].value = userControlBuildingSite.Place;

            var buildingOwner = _node["BuildingOwner"];
            buildingOwner["Name"].value = userControlBuildingOwner.AddressName;
            buildingOwner["Street"].value = userControlBuildingOwner.Street;
            buildingOwner["PostCode"].value = userControlBuildingOwner.PostCode;
            buildingOwner["Place"].value = userControlBuildingOwner.Place;

            var drawingNode = _node["DrawingDate"];
            // A picker left at its MinDate is stored as an empty string, which ParseDate later
            // turns back into today.
            drawingNode.value = DateToString(dateTimePickerDrawingDate.Value, dateTimePickerDrawingDate.MinDate);

            // When the flag is false the node's author and revision entries are left untouched
            // rather than cleared.
            if (IsUnitechnik6)
            {
                _node["DrawingAuthor"].value = txtDrawingAuthor.StringValue;
                _node["DrawingRevision"].value = txtDrawingRevision.StringValue;
            }

            _node["FileNameRules"].value = txtFilenameRule.StringValue;
        }

        private static DateTime ParseDate(ItCfgNode drawingDateNode, DateTime defaultValue)
        {
            DateTime value;
            try
            {
                string s = drawingDateNode.value;
                if (String.IsNullOrWhiteSpace(s))
                {
                    return defaultValue;
                }

                // With AssumeUniversal alone the parsed text is taken as UTC and returned
                // converted to local time with Kind Local.
                value = DateTime.ParseExact(s, _DateTimeFormat, CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal);
            }
            catch (Exception ex)
            {
                // Any parse failure, such as "2017-05-22" not matching the format, yields the
                // default instead of an exception.
                ex.unused();
                value = defaultValue;
            }

            return value;
        }

        private static string DateToString(DateTime value, DateTime defaultValue)
        {
            // Equality with the default, the picker's MinDate, marks "no date" and produces an
            // empty string.
            if (value == defaultValue)
            {
                return String.Empty;
            }

            // ToLocalTime treats an Unspecified value as UTC, so converting to local and back
            // leaves the clock value unchanged and only sets Kind to Utc; 22.05.2017 00:00 stays
            // "22.05.2017".
            if (value.Kind == DateTimeKind.Unspecified)
            {
                value = value.ToLocalTime().ToUniversalTime();
            }
            else if (value.Kind == DateTimeKind.Local)
            {
                // A local value is shifted by the machine offset; at UTC+2, 22.05.2017 00:00 local
                // becomes 21.05.2017 22:00 and is written as "21.05.2017".
                value = value.ToUniversalTime();
            }

            return value.ToString(_DateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shared Leave handler for all inputs; load also calls it directly with a null sender, so
        /// it reads only the controls and never uses its arguments.
        /// </summary>
        private void txtFilenameRule_Leave(object sender, EventArgs e)
        {
            string filenameRule = txtFilenameRule.StringValue;
            if (String.IsNullOrWhiteSpace(filenameRule))
            {
                // A blank rule is replaced by a built-in default rule for the preview only; the
                // rule text box and the node keep the blank value.
                filenameRule = "\"FileName:9\".\"ProdNo:3:3:0:r\"";
            }

            // With no document the path is null, and Path.GetFileNameWithoutExtension then returns
            // null for the file-name token.
            string pathName = _doc?.PathName;

            // Token names are looked up case-insensitively; each key comes from the name of a
            // CNCFilenameTokens value, and Add throws if two values give the same name.
            var pairs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            pairs.Add(CNCFilenameTokens.PrecastFileName.ToString(), Path.GetFileNameWithoutExtension(pathName));
            // Date and time are read from the clock separately, so they can straddle a second or
            // midnight boundary.
            pairs.Add(CNCFilenameTokens.Date.ToString(), DateTime.Now.ToString(_DateFormatForFileName));
            pairs.Add(CNCFilenameTokens.Time.ToString(), DateTime.Now.ToString(_TimeFormatForFileName));
            pairs.Add(CNCFilenameTokens.Environment.ToString(), "0");
            pairs.Add(CNCFilenameTokens.OrderNo.ToString(), txtOrderNumber.StringValue);
            pairs.Add(CNCFilenameTokens.Component.ToString(), txtComponent.StringValue);
            pairs.Add(CNCFilenameTokens.Storey.ToString(), txtStorey.StringValue);
            pairs.Add(CNCFilenameTokens.DrawingNumber.ToString(), txtDrawingNumber.StringValue);
            pairs.Add(CNCFilenameTokens.DrawingDate.ToString(),
                dateTimePickerDrawingDate.Value.ToString(_DateFormatForFileName));
            // Revision and author are offered as tokens even when those fields are hidden, using
            // whatever text the controls hold.
            pairs.Add(CNCFilenameTokens.DrawingRevision.ToString(), txtDrawingRevision.StringValue);
            pairs.Add(CNCFilenameTokens.DrawingAuthor.ToString(), txtDrawingAuthor.StringValue);
            pairs.Add(CNCFilenameTokens.ProjectLine1.ToString(), txtProjectLine1.StringValue);
            pairs.Add(CNCFilenameTokens.ProjectLine2.ToString(), txtProjectLine2.StringValue);
            pairs.Add(CNCFilenameTokens.ProjectLine3.ToString(), txtProjectLine3.StringValue);
            pairs.Add(CNCFilenameTokens.ProjectLine4.ToString(), txtProjectLine4.StringValue);
            pairs.Add(CNCFilenameTokens.SiteName.ToString(), userControlBuildingSite.AddressName);
            pairs.Add(CNCFilenameTokens.SiteStreet.ToString(), userControlBuildingSite.Street);
            pairs.Add(CNCFilenameTokens.SitePostCode.ToString(), userControlBuildingSite.PostCode);
            pairs.Add(CNCFilenameTokens.SiteRegion.ToString(), userControlBuildingSite.Place);
            pairs.Add(CNCFilenameTokens.OwnerName.ToString(), userControlBuildingOwner.AddressName);
            pairs.Add(CNCFilenameTokens.OwnerStreet.ToString(), userControlBuildingOwner.Street);
            pairs.Add(CNCFilenameTokens.OwnerPostCode.ToString(), userControlBuildingOwner.PostCode);
            pairs.Add(CNCFilenameTokens.OwnerRegion.ToString(), userControlBuildingOwner.Place);

            // The rule, the token values and the flag go to the parser; its result is shown in the
            // read-only preview box and is not stored in the node.
            string preview = FileNameParser.Parse(filenameRule, pairs, true);

            txtFilenamePreview.Text = preview;
        }
    }
}
