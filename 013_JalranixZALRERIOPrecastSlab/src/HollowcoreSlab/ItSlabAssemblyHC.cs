using System.Diagnostics.CodeAnalysis;

using System.Runtime.CompilerServices;

using Jalranix.ZALRERIO.FileIO;
using Jalranix.ZALRERIO.Geometry;

using Autodesk.Revit.DB;

using System.Runtime.Serialization;
using Autodesk.Revit.DB.Structure;


namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// Intended to be saved to the ExtensibleStorage of an AssemblyInstance
    /// Contains all relevant details about the slab.
    /// Never save any instances of revit's db namespace, nor of anything else - difficult to serialize.
    /// </summary>
    [DataContract]
    public class ItSlabAssemblyHC : ItSlabAssembly
    {
        /// <summary>
        /// Possible values for a saw cut for helping to debug a potential error.
        /// Do not localize this. This enum will not be serialized.
        /// PERMANENT_FIELD_COUPLED_WITH_COMBOBOX: if changed, the combobox has to be updated as well. In case of string
        /// manipulation, most checks are valid, so the combobox might contain a different number of elements,
        /// though preventing the erroneous value to be saved.
        /// </summary>
        public enum SawCut
        {
            /// <summary>
            /// The numeric values are what get serialised. Reordering these values changes the
            /// meaning of stored data.
            /// </summary>
            NoSawCut = 0, // PERMANENT_FIELD_COUPLED_WITH_COMBOBOX
            SawCutAtTheBeginning, // PERMANENT_FIELD_COUPLED_WITH_COMBOBOX
            SawCutAtTheEnd // PERMANENT_FIELD_COUPLED_WITH_COMBOBOX
        };

        private SawCut m_sawCut;
        private ItHCStrandsTypeString m_strandsType;

        // keep this opt.
        // it used to be called sawCutData, but created data on load with no data save. this option is not used. may be used in a later version though.
        [DataMember]
        public SawCut sawCut
        {
            get { return m_sawCut; }
            set { m_sawCut = value; }
        }

        [DataMember]
        public string sawCutSymbolId { get; set; }

        [DataMember]
        public ItHCStrandsTypeString strandsTypeName
        {
            get { return m_strandsType; }
            set { m_strandsType = value; }
        }

        [DataMember]
        public string slabTypeName { get; set; }

        public ItSlabAssemblyHC() : base(ProductType.PRECAST_SLAB_TYPE)
        {
            m_sawCut = SawCut.NoSawCut;
        }

        /// <summary>
        /// constructor for copy=paste
        /// </summary>
        /// <param name="itSlabHC"></param>
        public ItSlabAssemblyHC(ItSlabHC itSlabHC) : base(ProductType.PRECAST_SLAB_TYPE)
        {
            m_sawCut = SawCut.NoSawCut;
            // Only the slab type name is copied. The strands type stays null.
            slabTypeName = itSlabHC.slabTypeName;
        }

        public override ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
        {
            return base.checkValidity(assembly, bTestWeight);
        }

        /// <summary>
        /// Method for type specific assembly name.
        /// </summary>
        /// <returns>Assembly name for icon export file</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] // for reading .vcproj file line nr
        public override string getAssemblyName()
        {
            return RalraNia.Localisation.Localise("strAssemblyNameHCS");
        }

        [OnDeserialized()]
        private void onDeserialized(StreamingContext context)
        {
            // Older data without a slab type name falls back to the strands' hcTypeName, when
            // present.
            if (string.IsNullOrWhiteSpace(slabTypeName) && m_strandsType.isNotNull())
            {
                slabTypeName = m_strandsType.hcTypeName;
            }
        }

        /// <summary>
        /// Konvertierung von der HC-Schicht der Schalungselemente
        /// in die HC-Schicht der Fertigteilelemente.
        /// </summary>
        /// <param name="elementData">Das Speicherobjekt für die HC-Schicht der Schalungselemente.</param>
        public override void convertAssemblyData(ItBase elementData)
        {
            base.convertAssemblyData(elementData);
        }
    }
}
