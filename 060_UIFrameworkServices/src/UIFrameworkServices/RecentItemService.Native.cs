namespace UIFrameworkServices;

public abstract partial class RecentItemService
{
    protected virtual void releaseUnmanagedResources()
    {
        // Only the mExtraData reference is dropped here; an override may release more.
        mExtraData = null;
    }
}
