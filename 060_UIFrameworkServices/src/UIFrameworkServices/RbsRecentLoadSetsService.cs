/*
 * Recent-item service that passes a clicked item id to Module1.rbsApplyRecentLoadSet.
 */
namespace UIFrameworkServices;

public class RbsRecentLoadSetsService : RecentItemService
{
    public override Err itemClickedHandler(long itemId)
    {
        return Module1.rbsApplyRecentLoadSet(itemId);
    }
}
