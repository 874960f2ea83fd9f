/*
 * Recent-item service that opts into customized items and applies a clicked id through Module1.
 */
using System.Runtime.InteropServices;

namespace UIFrameworkServices;

public class RbsRecentAnalyticalEquipmentsService : RecentItemService
{
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool useCustomizedRecentItems()
    {
        return true;
    }

    public override Err itemClickedHandler(long itemId)
    {
        return Module1.rbsApplyRecentAnalyticalEquipment(itemId);
    }

    /// <summary>
    /// Each call replaces earlier extra data with a fresh default instance.
    /// </summary>
    public override void initExtraData()
    {
        mExtraData = new RecentServiceExtraData();
    }
}
