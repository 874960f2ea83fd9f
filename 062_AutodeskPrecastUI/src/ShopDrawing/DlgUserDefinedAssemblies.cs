/*
 * Dialog that asks for a shop drawing template and a product type when user-defined assemblies are
 * selected, preselecting both from recently used data. The constructor must call initMRU first,
 * because the list setups need its remembered values to pick their starting entries. Templates
 * from six product types are merged into one combo box whose tooltip follows the selection, and a
 * hidden side list shows the passed assemblies. Callers read Template and ProductType after the
 * dialog closes, and only the OK handler writes the choices back to the recently used store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Autodesk.Precast.UI.General;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using RalraNia;
using MivoVel;


namespace Autodesk.Precast.UI.ShopDrawing
{
    public partial class DlgUserDefinedAssemblies : Form
    {
        /// <summary>
        /// Section and entry keys in the recently used store; initMRU and btnOK_Click must use the
        /// same strings or remembered values are lost.
        /// </summary>
        const string MruKeyName = "ShopDrawing";
        const string KeyLastTemplate = "LastTemplate";
        const string KeyLastProduktType = "LastProductType";

        /// <summary>
        /// Property names used for data binding; they must match the members of the bound items,
        /// such as Text and Value on list helper items and Name and FullPath on template items.
        /// </summary>
        const string _Text = "Text";
        const string _Value = "Value";
        const string _Name = "Name";
        const string _FullPath = "FullPath";
        /// <summary>
        /// Family names removed from every template list so they are never offered as templates.
        /// </summary>
        const string _Viewport = "Viewport";
        const string _Schedule = "Schedule";

        const string _AssemblyTypeName = "AssemblyTypeName";

        /// <summary>
        /// Only builds the controls; with empty lists, Template returns an empty string and
        /// ProductType returns ptUnknown.
        /// </summary>
        public DlgUserDefinedAssemblies()
        {
            InitializeComponent();
        }

        public DlgUserDefinedAssemblies(List<AssemblyInstance> assemblies)
        {
            InitializeComponent();
            
            initMRU(out string lastTemplate, out ProductType lastProductType);
            initAssemblyList(assemblies);
            initTemplateList(lastTemplate);
            initProductTypeList(lastProductType);
        }

        private void initMRU(out string lastTemplate, out ProductType lastProductType)
        {
            ItRecentlyUsed recent = ItRecentlyUsed.getRecentlyUsedData();
            var dict = recent.getLiveDict(MruKeyName);
            // A missing key falls back to an empty string, which fails Enum.TryParse and so yields
            // ptUnknown.
            if (!dict.TryGetValue(KeyLastTemplate, out lastTemplate))
            {
                lastTemplate = String.Empty;
            }
            if (!dict.TryGetValue(KeyLastProduktType, out string lastProduktTypeStr))
            {
                lastProduktTypeStr = String.Empty;
            }
            if (!Enum.TryParse(lastProduktTypeStr, out lastProductType))
            {
                lastProductType = ProductType.ptUnknown;
            }
        }

        private void initProductTypeList(ProductType lastProductType)
        {
            List<Object> ptList = new List<object>()
            {
                ListItemHelper<ProductType>.getItem(ProductType.ptHollowCoreSlab),
                ListItemHelper<ProductType>.getItem(ProductType.ptHollowCoreWall),
                ListItemHelper<ProductType>.getItem(ProductType.ptSandwichPanel),
                ListItemHelper<ProductType>.getItem(ProductType.ptStandardWall),
                ListItemHelper<ProductType>.getItem(ProductType.ptColumn),
                ListItemHelper<ProductType>.getItem(ProductType.ptBeam)
            };

            cboProductType.DataSource = ptList;
            cboProductType.DisplayMember = _Text;
            cboProductType.ValueMember = _Value;
            // FindIndex gives -1 when nothing matches, for example ptUnknown, which is not in the
            // list, so the combo starts with no selection.
            cboProductType.SelectedIndex = cboProductType.Items.OfType<dynamic>().ToList().FindIndex(item => ListItemHelper<ProductType>.getValue(item) == lastProductType);
        }

        private void initTemplateList(string lastTemplate)
        {
            var templateList = getAllTemplates();
            cboTemplateSheet.DataSource = templateList;
            cboTemplateSheet.DisplayMember = _Name;
            cboTemplateSheet.ValueMember = _FullPath;
            cboTemplateSheet.Tag = new ToolTip();
            // Attached after DataSource is set, so binding does not fire it, but the SelectedIndex
            // assignment below does, which sets the tooltip for the preselected template.
            cboTemplateSheet.SelectedIndexChanged += cboTemplateSheet_SelectedIndexChanged;

            // Matches on FullPath, the same value btnOK_Click stores; no match leaves the index at
            // -1.
            cboTemplateSheet.SelectedIndex = cboTemplateSheet.Items.OfType<dynamic>().ToList().FindIndex(item => item.FullPath == lastTemplate);
        }

        private void cboTemplateSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The ToolTip created in initTemplateList is kept in Tag, so the handler has no field
            // to read.
            var tooltip = cboTemplateSheet.Tag as ToolTip;
            if (tooltip == null)
            {
                return;
            }
            tooltip.RemoveAll();
            dynamic item = cboTemplateSheet.SelectedItem;

            if (item != null)
            {
                // Shows the folder path (Path), not FullPath.
                tooltip.SetToolTip(cboTemplateSheet, item.Path);
            }
        }

        private List<object> getAllTemplates()
        {
            // Lists are concatenated in this fixed order, and entries with equal names are kept.
            var allTemplates = getTemplates(ProductType.ptHollowCoreSlab);

            var templateList = getTemplates(ProductType.ptSandwichPanel);
            allTemplates.AddRange(templateList);

            templateList = getTemplates(ProductType.ptHollowCoreWall);
            allTemplates.AddRange(templateList);

            templateList = getTemplates(ProductType.ptBeam);
            allTemplates.AddRange(templateList);

            templateList = getTemplates(ProductType.ptColumn);
            allTemplates.AddRange(templateList);

            templateList = getTemplates(ProductType.ptStandardWall);
            allTemplates.AddRange(templateList);

            return allTemplates;
        }

        private List<object> getTemplates(ProductType productType)
        {
            // The folder arrives through the out parameter and is shared by every name in this
            // list.
            var familyNames = FamiliesProvider.GetFamilyNames(productType, FamilyGroup.fgUserDefinedView, out var path, false);
            _ = familyNames.Remove(_Viewport);
            _ = familyNames.Remove(_Schedule);
            // FullPath joins folder and name, for example Templates and Beam give Templates\Beam;
            // this is what Template returns.
            var provider = familyNames.Select(name => new { Name = name, Path = path, FullPath = Path.Combine(path, name) });
            var templateList = provider.ToList<object>();
            return templateList;
        }

        private void initAssemblyList(List<AssemblyInstance> assemblies)
        {
            lstAssemblies.DisplayMember = _AssemblyTypeName;
            // The AssemblyInstance objects themselves are added, so
            // lstAssemblies_SelectedIndexChanged can cast the selected item back.
            lstAssemblies.Items.AddRange(assemblies.ToArray());
        }

        public string Template
        {
            get
            {
                var template = String.Empty;
                if (cboTemplateSheet.SelectedIndex > -1)
                {
                    // SelectedValue is the FullPath, because ValueMember was set to it.
                    template = cboTemplateSheet.SelectedValue as string;
                }
                return template;
            }
        }

        public ProductType ProductType
        {
            get
            {
                var productType = ProductType.ptUnknown;
                if (cboProductType.SelectedIndex > -1)
                {
                    productType = ListItemHelper<ProductType>.getValue(cboProductType.SelectedItem);
                }
                return productType;
            }
        }

        private void btnShowHide_Click(object sender, EventArgs e)
        {
            // Toggles the form width: wider than 520 counts as expanded and collapses to 520,
            // otherwise it widens to 700 and shows the list.
            if (this.Width > 520)
            {
                lstAssemblies.Visible = false;
                this.Width = 520;
            }
            else
            {
                lstAssemblies.Visible = true;
                this.Width = 700;
            }
        }

        private void lstAssemblies_SelectedIndexChanged(object sender, EventArgs e)
        {
            var assembly = lstAssemblies.SelectedItem as AssemblyInstance;
            if (assembly is null)
            {
                return;
            }
            var cache = CanvasDocument.GetInstance(assembly.Document);
            // GetInstance may return null, in which case nothing is shown.
            cache?.ShowElements(assembly);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ItRecentlyUsed recent = ItRecentlyUsed.getRecentlyUsedData();
            var dict = recent.getLiveDict(MruKeyName);
            // Stores the enum name so that Enum.TryParse in initMRU can read it back; if nothing
            // was selected, ptUnknown and an empty template are stored.
            dict[KeyLastProduktType] = this.ProductType.ToString();
            dict[KeyLastTemplate] = this.Template;
            recent.saveRecentlyUsedData(true);
        }
    }
}
