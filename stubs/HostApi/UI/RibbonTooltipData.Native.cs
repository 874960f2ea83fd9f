// Stand-in for the host's ribbon tooltip glue (ab.RibbonTooltipData), the half that the part 042
// lacks: the tooltip of an API ribbon item is kept as the ribbon library's RibbonToolTip of its
// ribbon item.
using Autodesk.Revit.UI;

namespace ab
{
    internal partial class RibbonTooltipData
    {
        internal static RibbonTooltipData getTooltip(RibbonItem item)
        {
            var tip = item.getRibbonItem().ToolTip as Autodesk.Windows.RibbonToolTip;
            return tip == null ? new RibbonTooltipData(null, null, null) : new RibbonTooltipData(tip.Content as string, tip.ExpandedContent as string, tip.ExpandedImage);
        }

        internal static void setTooltip(RibbonItem item, RibbonTooltipData data)
        {
            item.getRibbonItem().ToolTip = new Autodesk.Windows.RibbonToolTip
            {
                Title = item.ItemText,
                Content = data.Content,
                ExpandedContent = data.ExpendedContent,
                ExpandedImage = data.ExpendedImage
            };
        }
    }
}
