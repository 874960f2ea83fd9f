// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): the [in,out]
// form of IBeam.getCutOuterCS that the joint-design modules call with ref arguments (the physical
// system by default).
namespace AstSTEELAUTOMATIONLib
{
    public static class BeamRefCalls
    {
        public static void getCutOuterCS(this IBeam beam, bool inner, IBeam other, int index, ref ICS3d cs, ref eBeamEnd end, bool physical = true)
        {
            beam.getCutOuterCS(inner, other, index, out cs, out end, physical);
        }
    }
}
