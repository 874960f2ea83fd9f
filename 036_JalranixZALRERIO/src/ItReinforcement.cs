/*
 * Serializable reinforcement record with a type, a layer position and an outside flag. On
 * deserialization it fills the owner fields from older stored entries named uniqueOwner and owner
 * when the current values are still empty.
 */
using System;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO {
    [DataContract]
    public class ItReinforcement : ItGenericObjectData {
        private const string strUniqueOwner = "uniqueOwner";  // kept for backward compability
        private const string strOwner = "owner";  // kept for backward compability

        [DataMember]
        public ReinforcementType reinforcementType { get; set; }
        [DataMember]
        public PosReinfLayer LayerPosition { get; set; }
        [DataMember]
        public bool IsOutside { get; set; }


        /// <summary>
        /// Defaults mean no owner (null uid and id 0), undefined type and layer, and not outside.
        /// </summary>
        public ItReinforcement() {
            uniqueOwner = null;
            owner = 0L;

            reinforcementType = ReinforcementType.NotDefined;
            LayerPosition = PosReinfLayer.Undefined;
            IsOutside = false;
        }

        [OnDeserialized]
        void onDeserialized( StreamingContext context ) {
            // Values come from the extension data kept for unknown members. A stored value only
            // fills a field that is still empty, so current members take precedence.
            string storedUniqueOwner = ExtensionData.getData<string>( ItReinforcement.strUniqueOwner,true );
            if( !String.IsNullOrEmpty( storedUniqueOwner ) && String.IsNullOrEmpty( uniqueOwner ) )
                uniqueOwner = storedUniqueOwner;

            string sOwner = ExtensionData.getData<string>( ItReinforcement.strOwner,true );
            // For example, stored owner text "42" with owner still 0 sets owner to 42.
            if( !String.IsNullOrEmpty( sOwner ) && owner == 0 ) {
                // If the text does not parse as an int, including values outside the int range,
                // storedOwner is 0 and owner stays 0.
                int.TryParse( sOwner,out int storedOwner );
                owner = (long)storedOwner;
            }
        }

        public override XDataType getXDataType() {
            return XDataType.ItReinforcement;
        }
    }
} // namespace Jalranix.ZALRERIO
