namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum LinearResultType : int
    {
        Unknown = 0,

        /// <summary>
        /// Values count up from 1001 with no gaps: Rz is 1012 and AsRight is 1027. Inserting a
        /// member shifts every later number.
        /// </summary>
        Mx = 1001,
        My,
        Mz,

        Fx,
        Fy,
        Fz,

        Ux,
        Uy,
        Uz,

        Rx,
        Ry,
        Rz,

        Ky,
        Kz,

        Smax,
        Smin,
        SmaxMy,
        SmaxMz,
        SminMy,
        SminMz,

        SFx,
        ShearY,
        ShearZ,

        AsTop,
        AsBottom,
        AsLeft,
        AsRight,

        // Point reactions only
        ReactionMx,
        ReactionMy,
        ReactionMz,

        ReactionFx,
        ReactionFy,
        ReactionFz,

        // Line load only
        LineLoadX,
        LineLoadY,
        LineLoadZ,

        // Point load only
        PointLoadX,
        PointLoadY,
        PointLoadZ,

        ReductionCoefficient,

        // Line reactions only
        LineReactionX,
        LineReactionY,
        LineReactionZ,

        // Moving load
        TransverseDensity
    }
}
