using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture; // RoomExtension

using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.FileIO;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// Hollowcore slab data.
    /// This class will be serialized and stored with the slab.
    /// </summary>
    [DataContract]
    public class ItSlabHC : ItSlab
    {
        [MethodImpl(MethodImplOptions.NoInlining)] // for reading .vcproj file line nr
        public static string getSawCutSymbolName()
        {
            return RalraNia.Localisation.Localise("strSawCutSymbolName");
        }

        private ItHCStrandsTypeString m_sStrandsTyp;

        [DataMember]
        public ItHCStrandsTypeString strandsTypeName { [DebuggerStepThrough] get => m_sStrandsTyp; [DebuggerStepThrough] set => m_sStrandsTyp = value; }

        /// <summary>
        /// Expresses the type of hc slab in a string (used only in combination with UI)
        /// </summary>
        [DataMember]
        public string slabTypeName { get; set; }

        /// <summary>
        /// The slab is valid only when it has a non-blank slab type name.
        /// </summary>
        public bool isValid { get { return !string.IsNullOrWhiteSpace(slabTypeName); } }


        public ItSlabHC()
        {
            this.productType = ProductType.PRECAST_SLAB_TYPE;
            this.slabTypeName = null;
            m_sStrandsTyp = null;
        }

        /// <summary>
        /// The copy keeps slabTypeName but not the strands type.
        /// </summary>
        public ItSlabHC(ItSlabHC orig) : base(orig)
        {
            slabTypeName = orig.slabTypeName;
        }

        #region creation of extensible data objects
        /// <summary>
        /// Returns an ExtensionData element
        /// </summary>
        /// <returns></returns>
        public override ItBase createExtendedDataElement()
        {
            return new ItSlabElementHC();
        }

        /// <summary>
        /// Returns an ExtensionData assembly
        /// </summary>
        /// <returns></returns>
        public override ItBase createExtendedDataAssembly()
        {
            return new ItSlabAssemblyHC(this);
        }


        public override ItBase createExtendedDataField()
        {
            return new ItSlabFieldHC(this);
        }
        #endregion

        [OnDeserialized()]
        private void onDeserialized(StreamingContext context)
        {
            if (string.IsNullOrWhiteSpace(slabTypeName))
            {
                if (this.thickness > ItConstants.Epsilon)
                {
                    // When no name is stored, one is derived from the thickness in centimetres.
                    // For example, 0.2 m gives 20.0 + 0.1, truncated to "hbd_20". The + 0.1 guards
                    // against a value like 19.999 truncating to 19.
                    slabTypeName = "hbd_" + ((int)(this.thickness.FeetToMeter() * 100 + 0.1)).ToString();
                }
                else
                {
                    // this should be an error case
                    // this element is incomplete
                    slabTypeName = string.Empty;
                }
            };
        }

        private const string _hbd = "hbd_";

        #region heatmap

        static public ItSlabFieldHC updateSlabFieldData(Part part)
        {
            ItSlabHC slab = part.load<ItSlabHC>(ItBase.guid);
            ItSlabFieldHC slabField = null;

            if (slab != null)
            {
                slabField = new ItSlabFieldHC(slab);
                // The old slab data is deleted before the field data is saved under the same guid,
                // so the part afterwards holds only field data.
                part.deleteData(ItBase.guid);
                part.save(slabField, ItBase.guid);
            }
            return slabField;
        }
        #endregion
    }
}
