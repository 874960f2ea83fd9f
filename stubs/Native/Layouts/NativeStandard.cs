// Stand-in for the instantiations of the C++ standard library (and its checked allocators, crs)
// that the UI framework module (026) names: containers, allocators and the slots of owning
// pointers. Only their footprint matters to the managed side: each is one 8-byte slot.
using System.Runtime.CompilerServices;

namespace Native.Layouts
{
    internal static class NativeStandard
    {
        [NativeCppClass] internal struct bs { private long m_slot; }
        [NativeCppClass] internal struct bu { private long m_slot; }
        [NativeCppClass] internal struct bv { private long m_slot; }
        [NativeCppClass] internal struct bx { private long m_slot; }
        [NativeCppClass] internal struct eq { private long m_slot; }
        [NativeCppClass] internal struct fb { private long m_slot; }
        [NativeCppClass]
        internal struct fc
        {
            [NativeCppClass] internal struct _Bxty { private long m_slot; }
        }
        [NativeCppClass] internal struct fd { private long m_slot; }
        [NativeCppClass] internal struct fe { private long m_slot; }
        [NativeCppClass] internal struct gd { private long m_slot; }
        [NativeCppClass] internal struct ge { private long m_slot; }
        [NativeCppClass] internal struct gf { private long m_slot; }
        [NativeCppClass] internal struct gg { private long m_slot; }
        [NativeCppClass] internal struct gh { private long m_slot; }
        [NativeCppClass] internal struct gn { private long m_slot; }
        [NativeCppClass] internal struct hl { private long m_slot; }
        [NativeCppClass] internal struct ht { private long m_slot; }
        [NativeCppClass] internal struct hu { private long m_slot; }
        [NativeCppClass] internal struct iq { private long m_slot; }
        [NativeCppClass] internal struct ir { private long m_slot; }
        [NativeCppClass] internal struct it { private long m_slot; }
        [NativeCppClass] internal struct jc { private long m_slot; }
        [NativeCppClass] internal struct ke { private long m_slot; }
        [NativeCppClass] internal struct kk { private long m_slot; }
        [NativeCppClass] internal struct lb { private long m_slot; }
        [NativeCppClass] internal struct ld { private long m_slot; }
        [NativeCppClass] internal struct WideBlock { private long m_slot; }
        [NativeCppClass] internal struct SlotEta { private long m_slot; }
        [NativeCppClass] internal struct SlotZeta { private long m_slot; }
        [NativeCppClass] internal struct SlotIota { private long m_slot; }
        [NativeCppClass] internal struct SlotEpsilon { private long m_slot; }
        [NativeCppClass] internal struct SlotTheta { private long m_slot; }
    }

    internal static class crs
    {
        [NativeCppClass] internal struct ee { private long m_slot; }
        [NativeCppClass] internal struct ef { private long m_slot; }
        [NativeCppClass] internal struct ei { private long m_slot; }
        [NativeCppClass] internal struct el { private long m_slot; }
        [NativeCppClass] internal struct ft { private long m_slot; }
        [NativeCppClass] internal struct fv { private long m_slot; }
        [NativeCppClass] internal struct fz { private long m_slot; }
        [NativeCppClass] internal struct gc { private long m_slot; }
        [NativeCppClass] internal struct gj { private long m_slot; }
        [NativeCppClass] internal struct gk { private long m_slot; }
        [NativeCppClass] internal struct gl { private long m_slot; }
        [NativeCppClass] internal struct gm { private long m_slot; }
        [NativeCppClass] internal struct hm { private long m_slot; }
        [NativeCppClass] internal struct ho { private long m_slot; }
        [NativeCppClass] internal struct hq { private long m_slot; }
        [NativeCppClass] internal struct hw { private long m_slot; }
        [NativeCppClass] internal struct hx { private long m_slot; }
        [NativeCppClass] internal struct kd { private long m_slot; }
        [NativeCppClass] internal struct kf { private long m_slot; }
        [NativeCppClass] internal struct kg { private long m_slot; }
    }

    /// <summary>The tag types of the placement forms of operator new/delete.</summary>
    internal static class f { internal struct __clr_placement_new_t { } }
    internal static class g { internal struct __clr_placement_new_t { } }
    internal static class i { internal struct __clr_placement_new_t { } }

    internal static class ATL
    {
        /// <summary>An ATL string buffer (the body of an AString).</summary>
        [NativeCppClass] internal struct bm { private long m_slot; }
    }

    /// <summary>Slots holding an owning pointer, a GC handle or a native value, one 8-byte slot each.</summary>
    [NativeCppClass] internal struct bw { private long m_slot; }
    [NativeCppClass] internal struct df { private long m_slot; }
    [NativeCppClass] internal struct ed { private long m_slot; }
    [NativeCppClass] internal struct ff { private long m_slot; }
    [NativeCppClass] internal struct gp { private long m_slot; }
    [NativeCppClass] internal struct gq { private long m_slot; }
    [NativeCppClass] internal struct hn { private long m_slot; }
    [NativeCppClass] internal struct ic { private long m_slot; }
    [NativeCppClass] internal struct ii { private long m_slot; }
    [NativeCppClass] internal struct iy { private long m_slot; }
    [NativeCppClass] internal struct iz { private long m_slot; }
    [NativeCppClass] internal struct jf { private long m_slot; }
    [NativeCppClass] internal struct jl { private long m_slot; }
    [NativeCppClass] internal struct jp { private long m_slot; }
    [NativeCppClass] internal struct kb { private long m_slot; }
    [NativeCppClass] internal struct ll { private long m_slot; }
    [NativeCppClass] internal struct lm { private long m_slot; }
    [NativeCppClass] internal struct ln { private long m_slot; }
    [NativeCppClass] internal struct lo { private long m_slot; }
    [NativeCppClass] internal struct lp { private long m_slot; }
    [NativeCppClass] internal struct lq { private long m_slot; }
    [NativeCppClass] internal struct lr { private long m_slot; }
    [NativeCppClass] internal struct ls { private long m_slot; }
}
