/*
 * Reads four slab splitting values (MinElementWidth, MaxElementWidth, MaxWeight, GapWidth) from a
 * configuration node into the designer's label text boxes, and later writes them back the same
 * way. load fills the boxes and attaches range checks, and btnOk_Click stores each box's
 * DoubleValue as a config string. Both methods return at once when the node is null.
 */
using Jalranix.ZALRERIO;

namespace Autodesk.Precast.UI.Config
{
    public partial class ItUserControlSplittingSlab : ValidatableUserControl
    {
        public ItUserControlSplittingSlab()
        {
            InitializeComponent();
            RegisterValidatingEvent();
        }

        public void load(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.Config.ItCfgNode nodeSplitting)
        {
            if (nodeSplitting.isNull())
                return;

            // Each entry is converted with asDoubleCfg and shown in the box for its key. The
            // length, shutter width and opening distance boxes keep their designer defaults
            // because nothing here sets them.
            itUserControlMinSlabElementWidth.DoubleValue = nodeSplitting["MinElementWidth"].value.asDoubleCfg();
            itUserControlMaxSlabElementWidth.DoubleValue = nodeSplitting["MaxElementWidth"].value.asDoubleCfg();
            itUserControlMaxSlabElementWeight.DoubleValue = nodeSplitting["MaxWeight"].value.asDoubleCfg();
            itUserControlSlabElementGap.DoubleValue = nodeSplitting["GapWidth"].value.asDoubleCfg();

            //Add against entry of wrong data
            itUserControlMinSlabElementWidth.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Gt, 0, UiValidator.msgMustBeGreaterThan);
            itUserControlMaxSlabElementWidth.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Gt, 0, UiValidator.msgMustBeGreaterThan);
            itUserControlMaxSlabElementWeight.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Gt, 0, UiValidator.msgMustBeGreaterThan);
            // Only the gap uses Ge, so a gap of 0 is accepted. A width or weight of 0 fails Gt and
            // shows msgMustBeGreaterThan.
            itUserControlSlabElementGap.addDoubleValidityCheck(Jalranix.ZALRERIO.ItBaseExtensions.Ge, 0, UiValidator.msgMustBeGreaterThenOrEqual);
        }
        public void btnOk_Click(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.Config.ItCfgNode nodeSplitting)
        {
            if (nodeSplitting.isNull())
                return;

            // A key missing from the node is skipped rather than created, so only entries that
            // already exist are overwritten.
            Jalranix.ZALRERIO.Config.ItCfgNode node = nodeSplitting["MinElementWidth"];
            if (node.isNotNull())
                node.value = itUserControlMinSlabElementWidth.DoubleValue.toStringCfg();

            node = nodeSplitting["MaxElementWidth"];
            if (node.isNotNull())
                node.value = itUserControlMaxSlabElementWidth.DoubleValue.toStringCfg();

            node = nodeSplitting["MaxWeight"];
            if (node.isNotNull())
                node.value = itUserControlMaxSlabElementWeight.DoubleValue.toStringCfg();

            node = nodeSplitting["GapWidth"];
            if (node.isNotNull())
                node.value = itUserControlSlabElementGap.DoubleValue.toStringCfg();
        }
    }
}
