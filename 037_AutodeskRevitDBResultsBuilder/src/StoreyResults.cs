namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Results of one storey (level) in one load case; the package hands out an empty one.
    /// </summary>
    public class StoreyResults
    {
    }
}
