namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the results at one bar node.
    /// </summary>
    public class NodeResults: PointResults
    {
    }
}
