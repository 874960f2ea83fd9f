// Stand-in for the native core's id of an external data manager command (its GUID).
internal struct ExternalDataManagerCommandId
{
    private System.Guid m_guid;
}
