namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum NodeResultType : int
    {
        Unknown = 0,
          
        /// <summary>
        /// Starts at 2001, so Force is 2002 and Rotation is 2004.
        /// </summary>
        Moment = 2001,
        Force,
        Displacement,
        Rotation,
        // The node results the results explorer reads.
        NoResult,
        None,
        Reaction,
        ReactionMoment,
        RotationMoment
    }
}
