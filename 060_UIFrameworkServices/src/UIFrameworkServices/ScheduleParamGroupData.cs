/*
 * Plain record of a parameter group's name and id, both stored as strings without validation.
 */
namespace UIFrameworkServices;

public sealed class ScheduleParamGroupData
{
    private string m_groupName;

    private string m_groupId;

    public string GroupName
    {
        get
        {
            return m_groupName;
        }
        set
        {
            m_groupName = value;
        }
    }

    public string GroupId
    {
        get
        {
            return m_groupId;
        }
        set
        {
            m_groupId = value;
        }
    }
}
