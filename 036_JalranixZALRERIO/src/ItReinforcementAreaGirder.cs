/*
 * Reinforcement record for area girders; it differs from its base only in the XData type it
 * reports.
 */
namespace Jalranix.ZALRERIO {
    public class ItReinforcementAreaGirder : ItReinforcement {
        public ItReinforcementAreaGirder() {
        }

        public override XDataType getXDataType() {
            return XDataType.ItReinforcementAreaGirder;
        }
    }
} // namespace Jalranix.ZALRERIO
