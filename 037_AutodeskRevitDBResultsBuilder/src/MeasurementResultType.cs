/*
 * Kinds of measurement result. The base kinds Scalar to LineSurface take the values 1 to 8 in
 * order. The further kinds take explicit values from 100 up.
 */
namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum MeasurementResultType : int
    {
        Unknown = 0,

        Scalar = 1,
        Bar,
        Surface,
        Domain,
        Vector,
        VectorBar,
        VectorSurface,
        LineSurface,
        // The kinds of measurement the results explorer reads (plates are surfaces, bar results bars).
        BarResult = 100,
        CONCENTRATED = 101,
        Force = 102,
        InternodalBarRestraints = 103,
        InternodalSurfaceRestraints = 104,
        LINEAR = 105,
        LINEAR_POINT = 106,
        LinearDiagram = 107,
        LinearForce = 108,
        LinearReaction = 109,
        LinearVectorsAtParameters = 110,
        LumpSumNodalForces = 111,
        Membrane = 112,
        NodalResult = 113,
        POINT = 114,
        /// <summary>
        /// Plate is an alias, not a new member. It shares the value 3 with Surface, so the two
        /// compare equal and a switch cannot use both as labels.
        /// </summary>
        Plate = Surface,
        /// <summary>
        /// ResultBar shares the value 2 with Bar in the same way.
        /// </summary>
        ResultBar = Bar,
        ResultLine = 115,
        ResultSurface = 116,
        ResultSurfaceLine = 117,
        ResultSurfaceNode = 118,
        SURFACE = 119,
        SteelReinforcement = 120,
        SurfaceByNode = 121,
        SurfaceReaction = 122,
        SurfaceResult = 123,
        Tensor = 124
    }
}
