namespace Autodesk.Revit.DB.ResultsBuilder
{
    public enum SurfaceResultType : int
    {
        Unknown = 0,

        /// <summary>
        /// Numbers run from 1 without gaps: Tyy is 24 and LineReactionZ is 39. Inserting a member
        /// renumbers everything after it.
        /// </summary>
        Mxx = 1,
        Myy,
        Mxy,

        Fxx,
        Fyy,
        Fxy,

        UX,
        UY,
        UZ,

        RX,
        RY,
        RZ,

        Qxx,
        Qyy,
        K,
        AxxTop,
        AxxBottom,
        AyyTop,
        AyyBottom,


        Sxx,
        Syy,
        Sxy,

        Txx,
        Tyy,

        ReactionMX,
        ReactionMY,
        ReactionMZ,

        ReactionFX,
        ReactionFY,
        ReactionFZ,

        LineLoadX,
        LineLoadY,
        LineLoadZ,

        PointLoadX,
        PointLoadY,
        PointLoadZ,

        LineReactionX,
        LineReactionY,
        LineReactionZ
    }
}
