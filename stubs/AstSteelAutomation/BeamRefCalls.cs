// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): the [in,out]
// form of IBeam.getCutOuterCS that the joint-design modules call with ref arguments (the physical
// system by default). It sits in the global namespace so that it is found wherever the library
// is named through an alias.
using AstSTEELAUTOMATIONLib;

public static class AstBeamRefCalls
{
    public static void getCutOuterCS(this IBeam beam, bool inner, IBeam other, int index, ref ICS3d cs, ref eBeamEnd end, bool physical = true)
    {
        beam.getCutOuterCS(inner, other, index, out cs, out end, physical);
    }
}

/// <summary>The [in,out] form of the polygon's moments of inertia that the joint-design modules call with ref arguments.</summary>
public static class AstPolygonRefCalls
{
    public static void GetMomentsOfInertia(this DSCGEOMCOMLib.AugPolygon3d polygon, ref double moment1, ref double moment2, ref double moment3, ref DSCGEOMCOMLib.Point3d centroid)
    {
        polygon.GetMomentsOfInertia(out moment1, out moment2, out moment3, out centroid);
    }
}
