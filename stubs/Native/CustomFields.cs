// Stand-in for the native core's custom-field objects (data, graphics, information, values, rows).
internal struct CustomFieldData
{
    private long m_data;
}

internal struct CustomFieldDataHandle
{
    private long m_data;
}

internal struct CustomFieldGraphics
{
    private long m_data;
}

internal struct CustomFieldInformation
{
    private long m_data;
}

internal struct CustomFieldNecessaryData
{
    private long m_data;
}

internal struct CustomFieldOneRowData
{
    private long m_data;
}

internal struct CustomFieldOneRowDataHandle
{
    private long m_data;
}

internal struct CustomFieldValue
{
    private long m_data;
}
