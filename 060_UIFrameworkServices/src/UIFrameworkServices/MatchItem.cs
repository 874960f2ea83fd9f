/*
 * Records one match as a source index plus a start offset and length within that source.
 */
namespace UIFrameworkServices;

public class MatchItem
{
    private int m_sourceIndex;

    private int m_start;

    private int m_length;

    public int Start
    {
        get
        {
            return m_start;
        }
        set
        {
            m_start = value;
        }
    }

    public int Length
    {
        get
        {
            return m_length;
        }
        set
        {
            m_length = value;
        }
    }

    /// <summary>
    /// Inclusive last position: start 3 and length 4 give 3 + 4 - 1 = 6; a zero length yields start
    /// - 1.
    /// </summary>
    public int End => m_length - 1 + m_start;

    public int SourceIndex
    {
        get
        {
            return m_sourceIndex;
        }
        set
        {
            m_sourceIndex = value;
        }
    }

    public MatchItem(int sourceIndex, int start, int length)
    {
        m_sourceIndex = sourceIndex;
        m_start = start;
        m_length = length;
    }
}
