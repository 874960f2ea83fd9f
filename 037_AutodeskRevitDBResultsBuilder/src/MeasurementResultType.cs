namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum MeasurementResultType : int
    {
        Unknown = 0,

        /// <summary>
        /// Members after Scalar count up by one, so LineSurface is 8.
        /// </summary>
        Scalar = 1,
        Bar,
        Surface,
        Domain,
        Vector,
        VectorBar,
        VectorSurface,
        LineSurface
    }
}
