namespace JointDesignUtils
{
    /// <summary>The design resistances of a member's section at a point (a prismatic member has the same all along).</summary>
    public static class BeamExtension
    {
        /// <summary>
        /// A beam that does not implement IDesignEfforts gives null, and every getter below then
        /// returns 0.0.
        /// </summary>
        private static AstSTEELAUTOMATIONLib.IDesignEfforts Efforts(AstSTEELAUTOMATIONLib.IBeam beam) => beam as AstSTEELAUTOMATIONLib.IDesignEfforts;

        /// <summary>
        /// Each value is read for the given standard; a result of 0.0 also means the beam has no
        /// design efforts.
        /// </summary>
        public static double GetMPlastic(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard, AstSTEELAUTOMATIONLib.IPoint3d at) => Efforts(beam)?.get_MPlastic(standard) ?? 0.0;
        public static double GetMElastic(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard, AstSTEELAUTOMATIONLib.IPoint3d at) => Efforts(beam)?.get_MElastic(standard) ?? 0.0;
        public static double GetTRPlastic(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard, AstSTEELAUTOMATIONLib.IPoint3d at) => Efforts(beam)?.get_TRPlastic(standard) ?? 0.0;
        public static double GetTRElastic(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard, AstSTEELAUTOMATIONLib.IPoint3d at) => Efforts(beam)?.get_TRElastic(standard) ?? 0.0;
        public static double GetVR(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard, AstSTEELAUTOMATIONLib.IPoint3d at) => Efforts(beam)?.get_VR(standard) ?? 0.0;
        public static double GetPYielding(AstSTEELAUTOMATIONLib.IBeam beam, AstSTEELAUTOMATIONLib.eDesignEffortsStandard standard, AstSTEELAUTOMATIONLib.IPoint3d at) => Efforts(beam)?.get_PYielding(standard) ?? 0.0;
    }
}
