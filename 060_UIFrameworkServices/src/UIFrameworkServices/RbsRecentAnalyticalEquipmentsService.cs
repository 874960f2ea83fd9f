using System.Runtime.InteropServices;

namespace UIFrameworkServices;

public class RbsRecentAnalyticalEquipmentsService : RecentItemService
{
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool useCustomizedRecentItems()
    {
        return true;
    }

    public override void initExtraData()
    {
        mExtraData = new RecentServiceExtraData();
    }
}
