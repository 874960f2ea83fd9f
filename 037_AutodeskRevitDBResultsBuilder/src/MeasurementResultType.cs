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
        LineSurface,
        // The kinds of measurement the results explorer reads.
        BarResult,
        CONCENTRATED,
        Force,
        InternodalBarRestraints,
        InternodalSurfaceRestraints,
        LINEAR,
        LINEAR_POINT,
        LinearDiagram,
        LinearForce,
        LinearReaction,
        LinearVectorsAtParameters,
        LumpSumNodalForces,
        Membrane,
        NodalResult,
        POINT,
        Plate = Surface,
        ResultBar = Bar,
        ResultLine,
        ResultSurface = Surface,
        ResultSurfaceLine,
        ResultSurfaceNode,
        SURFACE,
        SteelReinforcement,
        SurfaceByNode,
        SurfaceReaction,
        SurfaceResult,
        Tensor
    }
}
