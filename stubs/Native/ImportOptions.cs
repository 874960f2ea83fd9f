// Stand-in for the native core's import options of the CAD and mesh formats.
internal struct DGNImportOptions
{
    private long m_data;
}

internal struct DWGImportOptions
{
    private long m_data;
}

internal struct ImportOptions3DM
{
    private long m_data;
}

internal struct OBJImportOptions
{
    private long m_data;
}

internal struct SATImportOptions
{
    private long m_data;
}

internal struct SKPImportOptions
{
    private long m_data;
}

internal struct STEPImportOptions
{
    private long m_data;
}

internal struct STLImportOptions
{
    private long m_data;
}
