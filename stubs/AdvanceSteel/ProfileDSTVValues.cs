// Stand-in for the steel engine's DSTV profile classification (Autodesk.AdvanceSteel.Profiles).
namespace Autodesk.AdvanceSteel.Profiles
{
    [System.Serializable]
    public class ProfileDSTVValues
    {
        /// <summary>The section's web (or wall) thickness.</summary>
        public double TS;

        /// <summary>The DSTV section kinds (I, U, L, T, round and rectangular tubes, bars, ...).</summary>
        public enum eDSTVType
        {
            kUnknown = -1,
            kI = 0,
            kU,
            kL,
            kT,
            kRO,
            kRU,
            kM,
            kB,
            kC,
            kSO,
            kZ,
        }
    }
}
