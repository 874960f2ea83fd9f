using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using RalraNia;

namespace Autodesk.Precast.UI.General
{
    /// <summary>
    /// Lets the user pick a family type of a family group: the families of the group's content
    /// folder and those loaded in the document, limited to the given hosting behaviours. The choice
    /// is remembered per caller; a family not yet in the document is loaded when its type is taken.
    /// </summary>
    public class ItDlgSelectFamilyType : Form
    {
        /// <summary>
        /// Keys under the caller's entry in the recently used data.
        /// </summary>
        private const string _mruFamily = "Family";
        private const string _mruType = "Type";

        private readonly Document doc;
        private readonly ProductType productType;
        private readonly FamilyGroup group;
        private readonly string callerName;
        private readonly FamilyHostingBehavior[] hostingBehaviors;
        private readonly ComboBox cboFamily = new ComboBox { Name = "cboFamily", DropDownStyle = ComboBoxStyle.DropDownList, Left = 12, Top = 12, Width = 300 };
        private readonly ComboBox cboType = new ComboBox { Name = "cboType", DropDownStyle = ComboBoxStyle.DropDownList, Left = 12, Top = 44, Width = 300 };
        private readonly Button cmdOk = new Button { Name = "cmdOk", Text = Localisation.Localise("OK"), Left = 156, Top = 80, DialogResult = DialogResult.OK };
        private readonly Button cmdCancel = new Button { Name = "cmdCancel", Text = Localisation.Localise("Cancel"), Left = 237, Top = 80, DialogResult = DialogResult.Cancel };

        public ItDlgSelectFamilyType(Document doc, ProductType productType, FamilyGroup group, string callerName, string preselectedFamily, FamilyHostingBehavior[] hostingBehaviors)
        {
            this.doc = doc;
            this.productType = productType;
            this.group = group;
            this.callerName = callerName;
            this.hostingBehaviors = hostingBehaviors;
            Name = "ItDlgSelectFamilyType";
            Text = Localisation.Localise("titleSelectFamilyType");
            ClientSize = new System.Drawing.Size(324, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { cboFamily, cboType, cmdOk, cmdCancel });
            AcceptButton = cmdOk;
            CancelButton = cmdCancel;

            cboFamily.Items.AddRange(familyNames().Cast<object>().ToArray());
            // Subscribed before a family is selected, so setting SelectedItem below fills the
            // types before the remembered type is looked up.
            cboFamily.SelectedIndexChanged += (s, e) => fillTypes();
            var remembered = ItRecentlyUsed.getRecentlyUsedData().getLiveDict(callerName);
            // An explicit preselectedFamily wins over the remembered one.
            string family = preselectedFamily ?? (remembered.TryGetValue(_mruFamily, out var f) ? f : null);
            // A family that is no longer offered falls back to the first name, or to none when the
            // list is empty.
            cboFamily.SelectedItem = family != null && cboFamily.Items.Contains(family) ? family : cboFamily.Items.Cast<object>().FirstOrDefault();
            // The remembered type is taken only when the chosen family still has it; otherwise the
            // first type chosen by fillTypes stays.
            if (remembered.TryGetValue(_mruType, out var type) && cboType.Items.Contains(type))
                cboType.SelectedItem = type;
            // Only OK stores the choice; Cancel leaves the remembered values untouched.
            cmdOk.Click += (s, e) => remember();
        }

        /// <summary>
        /// A null hostingBehaviors admits every loaded family.
        /// </summary>
        private IEnumerable<Family> loadedFamilies() =>
            new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>()
                .Where(f => hostingBehaviors == null || hostingBehaviors.Contains(f.getHostingBehavior()));

        /// <summary>
        /// Names from the group's content folder plus the filtered loaded families, without
        /// duplicates and sorted.
        /// </summary>
        private List<string> familyNames() =>
            FamiliesProvider.GetFamilyNames(productType, group, out _, false)
                .Concat(loadedFamilies().Select(f => f.Name)).Distinct().OrderBy(n => n).ToList();

        private void fillTypes()
        {
            cboType.Items.Clear();
            string family = cboFamily.SelectedItem as string;
            if (family == null)
                return;
            var types = FamiliesProvider.GetFamilyTypes(doc, null, family, group, out _, out _);
            if (types.Count == 0)
                types = FamiliesProvider.GetTypesFromSpecificFamily(familyFile(family) ?? string.Empty);
            cboType.Items.AddRange(types.Cast<object>().ToArray());
            if (cboType.Items.Count > 0)
                cboType.SelectedIndex = 0;
        }

        private string familyFile(string family) =>
            Jalranix.ZALRERIO.FileIO.RevitFamilies.GetFamiliesInFolder(FamiliesProvider.GetFamiliesPath(group))
                .FirstOrDefault(file => Path.GetFileNameWithoutExtension(file) == family);

        private void remember()
        {
            var remembered = ItRecentlyUsed.getRecentlyUsedData().getLiveDict(callerName);
            // A missing selection is stored as an empty string.
            remembered[_mruFamily] = cboFamily.SelectedItem as string ?? string.Empty;
            remembered[_mruType] = cboType.SelectedItem as string ?? string.Empty;
            ItRecentlyUsed.getRecentlyUsedData().saveRecentlyUsedData(true);
        }

        /// <summary>
        /// The chosen type; its family is loaded from the content folder first when the document
        /// does not hold it. Null without a choice or when the family cannot be loaded.
        /// </summary>
        public FamilySymbol getSelectedFamilySymbol()
        {
            string family = cboFamily.SelectedItem as string;
            string type = cboType.SelectedItem as string;
            if (family == null || type == null)
                return null;
            // Only families that pass the hosting filter are searched in the document; otherwise
            // the family is loaded from its file.
            Family loaded = loadedFamilies().FirstOrDefault(f => f.Name == family);
            if (loaded == null)
            {
                string file = familyFile(family);
                if (file == null || FamiliesProvider.LoadFamilyFile(doc, file, LoadMethod.methodKeepFamily, out loaded) != FamiliesProvider.LoadFamilyResult.ok)
                    return null;
            }
            // Null when the family has no type of that name.
            return loaded.GetFamilySymbolIds().Select(id => doc.GetElement(id)).OfType<FamilySymbol>().FirstOrDefault(s => s.Name == type);
        }
    }
}
