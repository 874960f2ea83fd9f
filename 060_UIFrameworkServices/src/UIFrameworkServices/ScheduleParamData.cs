/*
 * Plain record of a schedule parameter's name, id and group name, all kept as strings; properties
 * read and write the fields directly.
 */
namespace UIFrameworkServices;

public sealed class ScheduleParamData
{
    private string m_paramName;

    /// <summary>
    /// A string here, unlike the long id in ScheduleParamAndGroup.
    /// </summary>
    private string m_paramId;

    private string m_paramGroupName;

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

    public string ParamId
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

    public string ParamGroupName
    {
        get
        {
            return m_paramGroupName;
        }
        set
        {
            m_paramGroupName = value;
        }
    }
}
