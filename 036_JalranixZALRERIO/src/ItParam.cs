using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// The host parameters of an area reinforcement the precast code sets, and the values of its
    /// layout rule parameter.
    /// </summary>
    public static class ItParam
    {
        public const BuiltInParameter _ParameterAR_COVER_OFFSET_LEFT = BuiltInParameter.REBAR_SYSTEM_ADDL_EXTERIOR_OFFSET;
        public const BuiltInParameter _ParameterAR_COVER_OFFSET_RIGHT = BuiltInParameter.REBAR_SYSTEM_ADDL_INTERIOR_OFFSET;
        public const BuiltInParameter _ParameterAR_LAY_RULE = BuiltInParameter.REBAR_SYSTEM_LAYOUT_RULE;

        public const int _TypeAR_LAY_RULE_NumbNoEnds = (int)Autodesk.Revit.DB.Structure.RebarLayoutRule.FixedNumber;
        public const int _TypeAR_LAY_RULE_MaxSpacing = (int)Autodesk.Revit.DB.Structure.RebarLayoutRule.MaximumSpacing;
    }
}
