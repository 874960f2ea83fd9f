/*
 * Reinforcement record for lintel girders; it differs from its base only in the XData type it
 * reports.
 */
namespace Jalranix.ZALRERIO {
    public class ItReinforcementLintelGirder : ItReinforcement {
        public ItReinforcementLintelGirder() {
        }

        public override XDataType getXDataType() {
            return XDataType.ItReinforcementLintelGirder;
        }
    }
} // namespace Jalranix.ZALRERIO
