/*
 * Lets the user pick the split type of selected floors: hollowcore, solid or girder slab. The
 * product type comes from the first floor and maps to a combo index on load, and each change in
 * the combo maps it back. On OK, a slab object of the chosen type is created for each floor and
 * saved onto it. Hollowcore slabs are first given thickness, product type, and family names taken
 * from config, then saved, and the HC type and strands type instances are created for the floor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.PrecastSlab;
using Jalranix.ZALRERIO.Config;
using System.Diagnostics;
using RalraNia;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.PrecastSlab.SolidSlab;
using Jalranix.ZALRERIO.PrecastSlab.GirderSlab;

namespace Autodesk.Precast.UI.Slab
{
    public partial class DlgSlabProperties : System.Windows.Forms.Form
    {
        private static readonly string helpLink = Localisation.Localise("DlgSplitTypeHelpLink");


        private List<Floor> m_floors;

        private const string _strWrongParameter =
            "getInstance of DlgSlabProperties should have at least one floor as parameter";

        private ProductType m_productType;

        private Document m_document;

        private UnitLengthType m_unitType;

        private double m_dThickness;



        private const string _strNoValidType = "no valid slab type selected";

        private const string _strNoValidInstance = "no valid instance for ItSlab";




        /// <summary>
        /// Non-floor elements are ignored. With no floor in the list, it asserts and returns null.
        /// </summary>
        public static DlgSlabProperties Create(List<Element> elements) {
            var floors = elements.OfType<Floor>().ToList();

            if (floors.none()) {
                ItDebug.assert(false, _strWrongParameter);
                return null;
            }

            return new DlgSlabProperties(elements);
        }

        #region ----------- Constructors -----------

        private DlgSlabProperties() {
            InitializeComponent();
            Localisation.Localise(this);
            userControlSplitType1.SpliTypeModified += EventHandlerFunc_SplitTypeModified;
        }

        private DlgSlabProperties(List<Element> floors) : this() {
            // Filtered again because Create passes the unfiltered element list.
            m_floors = floors.OfType<Floor>().ToList();
            // The first floor alone supplies the document, the initial product type and the
            // thickness.
            var floor = m_floors.ElementAt(0);
            m_document = floor.Document;
            m_productType = floor.productType();
            computeInfo(floor);
        }

        #endregion

        /// <summary>
        /// Event handler for when the form is loaded into Revit.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DlgSlabProperties_Load(object sender, EventArgs e) {
            userControlSplitType1.IndexSelected = getSelectedIndex();
        }

        /// <summary>
        /// Keeps m_productType in step with the combo, so OK saves whatever type is shown at that
        /// moment.
        /// </summary>
        public void EventHandlerFunc_SplitTypeModified(object sender, EventArgs a) {
            m_productType = getSelectedProductType();
        }

        private void cmdOk_Click(object sender, EventArgs e) {
            foreach (var floor in m_floors) {
                // Reset for each floor, so every floor receives its own new slab instance.
                ItSlab slab = null;
                DialogResult = DialogResult.OK;

                switch (m_productType) {
                case ProductType.ProductType_PrecastElementSolidSlab:
                case ProductType.ProductType_PrecastElementGirderSlab:
                    createInstanceAndSave(ref slab, floor);

                    break;

                case ProductType.ProductType_PrecastElementHollowcoreSlab:
                    saveSlabHCToExtendedData(ref slab, floor);

                    break;

                // An unknown product type saves nothing and ends the dialog as Cancel.
                default:
                    DialogResult = DialogResult.Cancel;

                    break;
                }
            }

            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Inverse of getSelectedProductType: hollowcore 0, solid 1, girder 2; any other type shows
        /// as solid.
        /// </summary>
        private int getSelectedIndex() {
            switch (m_productType) {
            case ProductType.ProductType_PrecastElementSolidSlab:
                return 1;

            case ProductType.ProductType_PrecastElementGirderSlab:
                return 2;

            case ProductType.ProductType_PrecastElementHollowcoreSlab:
                return 0;

            default:
                return 1;
            }
        }

        private ProductType getSelectedProductType() {
            int ind = userControlSplitType1.IndexSelected;

            switch (ind) {
            case 0:
                return ProductType.ProductType_PrecastElementHollowcoreSlab;

            case 1:
                return ProductType.ProductType_PrecastElementSolidSlab;

            case 2:
                return ProductType.ProductType_PrecastElementGirderSlab;

            default:

                ItDebug.assert(false, _strNoValidType);
                return ProductType.ProductType_PrecastElementSolidSlab;
            }
        }

        private ItSlab getInstance() {
            switch (m_productType) {
            case ProductType.ProductType_PrecastElementSolidSlab:
                return new ItSlabSD();

            case ProductType.ProductType_PrecastElementGirderSlab:
                return new ItSlabGD();

            case ProductType.ProductType_PrecastElementHollowcoreSlab:
                return new ItSlabHC();
            default:
                ItDebug.assert(false, _strNoValidInstance);
                return null;
            }
        }

        /// <summary>
        /// Creates an instance only when none is passed in. When getInstance returns null for an
        /// unknown type, nothing is saved.
        /// </summary>
        private void createInstanceAndSave(ref ItSlab slab, Floor floor) {
            if (slab == null) {
                slab = getInstance();
            }

            if (slab != null) {
                floor.save(slab);
            }
        }

        /// <summary>
        /// Saves the fresh slab, then fills in the hollowcore fields and saves it again. After that
        /// it creates the HC type and strands type instances for the floor.
        /// </summary>
        private void saveSlabHCToExtendedData(ref ItSlab slabHC, Floor floor) {
            createInstanceAndSave(ref slabHC, floor);
            var itSlabHC = slabHC as ItSlabHC;

            if (itSlabHC.isNotNull()) {
                itSlabHC.thickness = floor.heightLoadBearingLayer();
                itSlabHC.productType = ProductType.ProductType_PrecastElementHollowcoreSlab;
                var nodeFamSlab = ItConfig.getSplittingNode(m_document, ProductType.ProductType_PrecastElementHollowcoreSlab, "HCSlabFamily");

                if (nodeFamSlab.isNotNull()) {
                    var node = nodeFamSlab["FamilyName"];
                    var node2 = nodeFamSlab["FamilyType"];

                    // Family name and strands type are set only when both config nodes exist and
                    // the family name is non-empty. Otherwise they keep their defaults.
                    if (node.isNotNull() && node2.isNotNull() && !string.IsNullOrEmpty(node.value)) {
                        itSlabHC.slabTypeName = node.value;
                        itSlabHC.strandsTypeName = new ItHCStrandsTypeString(node.value, node2.value);
                    }
                }
            }

            floor.save(itSlabHC);
            ItHCType.CreateInstance(floor);
            ItHCStrandsType.CreateInstance(floor);
        }

        /// <summary>
        /// Takes the thickness from the width of the floor type's structural layer. A negative
        /// structural index means no such layer, so m_dThickness stays 0.
        /// </summary>
        private void computeInfo(Floor floor) {
            FloorType ft = floor.FloorType;
            CompoundStructure compStruct = ft.GetCompoundStructure();
            int index = compStruct.StructuralMaterialIndex;
            var layer = index < 0 ? null : compStruct.GetLayers()[index];

            if (layer.isNotNull()) {
                m_dThickness = layer.Width;
            }

            m_unitType = floor.Document.getLengthUnitType();
        }
        private void DlgSlabProperties_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Process.Start(helpLink);
        }
    }
}
