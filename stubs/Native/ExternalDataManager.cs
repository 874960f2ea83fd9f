// Stand-in for the native core's external data manager objects (tools, commands, data items, link server).
internal struct ExternalDataManagerCommand
{
    private long m_data;
}

internal struct ExternalDataManagerDataItem
{
    private long m_data;
}

internal struct ExternalDataManagerDataItemId
{
    private long m_data;
}

internal struct ExternalDataManagerTool
{
    private long m_data;
}

internal struct ExternalDataManagerUtils
{
    private long m_data;
}

internal struct FolderItemInfo
{
    private long m_data;
}

internal struct IManageLinkServerBase
{
    private long m_data;
}

internal struct LinkLoadResult
{
    private long m_data;
}
