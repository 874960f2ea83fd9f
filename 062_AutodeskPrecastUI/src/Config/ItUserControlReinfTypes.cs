/*
 * Groups five reinforcement-type grids: wall area and wall perimeter, plus door, opening and
 * lintel. It feeds each grid its own sub-node of one reinforcement-types config node. Each child
 * gets the same document and product type but a fixed ReinforcementType, which decides how that
 * child builds and edits its entries.
 */
namespace Autodesk.Precast.UI.Config
{
    using System.Windows.Forms;


    public partial class ItUserControlReinfTypes : UserControl
    {
        public ItUserControlReinfTypes()
        {
            InitializeComponent();
            // The openings group, with the door, opening and lintel grids, is hidden unless
            // CmdOpeningReinforcement is set. initDialog still fills those grids either way.
            if (!Jalranix.ZALRERIO.DbgModesContainer.Instance().CmdOpeningReinforcement)
            {
                groupBoxReinfTypesForOpenings.Hide();
            }
            RalraNia.Localisation.Localise(this);
        }

        public void initDialog(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypes, Jalranix.ZALRERIO.ProductType productType)
        {
            // With no root node, every child grid stays empty and unbound.
            if(null == nodeReinfTypes)
                return;

            // The sub-path comes from ItConfig for each reinforcement type. A missing sub-node is
            // tolerated, because the child's initDialog returns without rows when its node is
            // null.
            Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypeWall = nodeReinfTypes[Jalranix.ZALRERIO.Config.ItConfig.getSubPathReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA)];
            this.userControlReinfTypesWallArea.initDialog(doc, nodeReinfTypeWall, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA, productType);

            Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypePerimeter = nodeReinfTypes[Jalranix.ZALRERIO.Config.ItConfig.getSubPathReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PERIMETER)];
            this.userControlReinfTypesWallPerimeter.initDialog(doc, nodeReinfTypePerimeter, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PERIMETER, productType);

            Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypeDoor = nodeReinfTypes[Jalranix.ZALRERIO.Config.ItConfig.getSubPathReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.DOOR)];
            this.userControlReinfTypesDoor.initDialog(doc, nodeReinfTypeDoor, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.DOOR, productType);

            Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypeOpening = nodeReinfTypes[Jalranix.ZALRERIO.Config.ItConfig.getSubPathReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OPENING)];
            this.userControlReinfTypesOpening.initDialog(doc, nodeReinfTypeOpening, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OPENING, productType);

            Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypeLintel = nodeReinfTypes[Jalranix.ZALRERIO.Config.ItConfig.getSubPathReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.LINTEL)];
            this.userControlReinfTypesLintel.initDialog(doc, nodeReinfTypeLintel, Jalranix.ZALRERIO.Reinforcement.ReinforcementType.LINTEL, productType);
        }
    }
}
