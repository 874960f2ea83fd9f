namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Reduced (integrated) results of a surface element; the package hands out an empty one.
    /// </summary>
    public class SurfaceReducedResults
    {
    }
}
