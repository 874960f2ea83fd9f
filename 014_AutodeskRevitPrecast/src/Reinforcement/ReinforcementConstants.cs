using Jalranix.ZALRERIO;

namespace Autodesk.RevitPrecast.Reinforcement
{
    /// <summary>
    /// ReinforcementConstants new to this version of the API.
    /// </summary>
    public static class ReinforcementConstants
    {
        /// <summary>
        /// Gets the minimum rebar length for the API.
        /// </summary>
        public static double MinimumRebarSegmentLength => ItConstants.RebarMinLength;
    }
}
