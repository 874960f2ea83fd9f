/*
 * Holds three rebar cover distances, interior, exterior and other, as public fields that default
 * to zero.
 */
namespace Jalranix.ZALRERIO.Reinforcement
{
    public class ItRebarCover
    {
        public double dIntCover;
        public double dExtCover;
        public double dOtherCover;
        public ItRebarCover()
        {
            dExtCover = 0;
            dIntCover = 0;
            dOtherCover = 0;
        }
        /// <summary>
        /// Parameters are ordered interior, exterior, other; the body assigns them in a different
        /// order, which has no effect.
        /// </summary>
        public ItRebarCover(double dIntCover, double dExtCover, double dOtherCover)
        {
            this.dExtCover = dExtCover;
            this.dIntCover = dIntCover;
            this.dOtherCover = dOtherCover;
        }

    }
}
