/*
 * Plain record of a schedule parameter's name and id together with a group id and a schema id.
 */
namespace UIFrameworkServices;

public sealed class ScheduleParamAndGroup
{
    private string m_paramName;

    private long m_paramId;

    /// <summary>
    /// Stored as a long, the same type as ScheduleParamService.NO_GROUP; the schema id is an int
    /// like NO_SCHEMA.
    /// </summary>
    private long m_groupID;

    private int m_schemaID;

    public string ParamName
    {
        get
        {
            return m_paramName;
        }
        set
        {
            m_paramName = value;
        }
    }

    public long ParamId
    {
        get
        {
            return m_paramId;
        }
        set
        {
            m_paramId = value;
        }
    }

    public long GroupId
    {
        get
        {
            return m_groupID;
        }
        set
        {
            m_groupID = value;
        }
    }

    public int SchemaId
    {
        get
        {
            return m_schemaID;
        }
        set
        {
            m_schemaID = value;
        }
    }
}
