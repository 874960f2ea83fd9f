/*
 * Holds the current schedule schema and group as static state, starting at -1 like NO_SCHEMA and
 * NO_GROUP; changeParamGroup overwrites both together.
 */
namespace UIFrameworkServices;

public class ScheduleParamService
{
    public static int NO_SCHEMA;

    public static long NO_GROUP;

    private static long m_groupId;

    private static int m_schemaId;

    static ScheduleParamService()
    {
        NO_GROUP = -1L;
        NO_SCHEMA = -1;
        m_groupId = -1L;
        m_schemaId = -1;
    }

    public static void changeParamGroup(int schemaId, long groupId)
    {
        m_schemaId = schemaId;
        m_groupId = groupId;
    }
}
