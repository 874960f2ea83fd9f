/*
 * Wraps an ItUserControlSplitting and adds boxes for the minimum distance to openings and the
 * profile overlap height, all driven by one config node. load and btnOk_Click first pass the node
 * to the inner control, then handle MinDistanceToOpenings and OverlappingHeightProfile themselves.
 */
using Jalranix.ZALRERIO;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlSplittingWall : ValidatableUserControl
    {
        public ItUserControlSplittingWall()
        {
            InitializeComponent();
            RegisterValidatingEvent();

        }

        public void load(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.Config.ItCfgNode nodeSplitting)
        {
            if (nodeSplitting.isNull())
                return;

            itUserControlSplitting.load(doc, nodeSplitting);
            itUserControlMinDistanceToOpening.DoubleValue = nodeSplitting["MinDistanceToOpenings"].value.asDoubleCfg();
            // If the OverlappingHeightProfile key is absent, the box is hidden instead of being
            // filled. Its validity check is still attached below.
            if (nodeSplitting["OverlappingHeightProfile"] != null)
                itUserControlOverlappingHeightProfile.DoubleValue = nodeSplitting["OverlappingHeightProfile"].value.asDoubleCfg();
            else
                itUserControlOverlappingHeightProfile.Visible = false;

            // Both checks use Ge, so 0 is valid for these two distances and negative values are
            // rejected.
            itUserControlMinDistanceToOpening.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Ge, 0, UiValidator.msgMustBeGreaterThenOrEqual);
            itUserControlOverlappingHeightProfile.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Ge, 0, UiValidator.msgMustBeGreaterThenOrEqual);
        }
        public void btnOk_Click(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.Config.ItCfgNode nodeSplitting)
        {
            if (nodeSplitting.isNull())
                return;

            // The inner control writes its own entries into the same node before the two keys
            // below.
            itUserControlSplitting.btnOk_Click(doc, nodeSplitting);


            Jalranix.ZALRERIO.Config.ItCfgNode node = nodeSplitting["MinDistanceToOpenings"];
            if (node.isNotNull())
                node.value = itUserControlMinDistanceToOpening.DoubleValue.toStringCfg();

            // An absent OverlappingHeightProfile key is skipped here, which matches load hiding
            // that box.
            node = nodeSplitting["OverlappingHeightProfile"];
            if (node.isNotNull())
                node.value = itUserControlOverlappingHeightProfile.DoubleValue.toStringCfg();
        }
    }
}
