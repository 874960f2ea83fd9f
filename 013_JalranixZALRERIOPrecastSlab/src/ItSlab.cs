using RalraNia;
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Extended data class for precast slab.
    /// </summary>
    // vi: language=cs
    [DataContract]
    public class ItSlab : ItBase, IItSlabBase, IItBaseMain, IExtensibleDataObject
    {
        #region Data_Members

        /// <summary>
        /// Get or set the shifting direction in WCS (ItGeVector3d).
        /// Public for serialization.
        /// </summary>
        [DataMember]
        public ItGeVector3d shiftingDirection
        {
            get
            {
                return m_shiftingDirection;
            }
            set
            {
                m_shiftingDirection = value;
            }
        }
        private ItGeVector3d m_shiftingDirection;

        /// <summary>
        /// Get or set the thickness.
        /// Public for serialization.
        /// </summary>
        [DataMember]
        public double thickness
        {
            get
            {
                return m_dThickness;
            }
            set
            {
                m_dThickness = value;
            }
        }
        private double m_dThickness;

        /// <summary>
        /// Get or set the gap. Unit: ft.
        /// Public for serialization.
        /// </summary>
        [DataMember]
        public double gap
        {
            get
            {
                return m_dGap;
            }
            set
            {
                m_dGap = value;
            }
        }
        private double m_dGap;

        /// <summary>
        /// True iff the shifting direction is switched, i.e., it is not the length factor but the thickness factor.
        /// Public for serialization.
        /// </summary>
        [DataMember]
        public bool shiftingDirectionSwitched
        {
            get
            {
                return m_shiftingDirectionSwitched;
            }
            set
            {
                m_shiftingDirectionSwitched = value;
            }
        }
        private bool m_shiftingDirectionSwitched;

        /// <summary>
        /// Get or set the shifting direction symbol id.
        /// Public for serialization.
        /// </summary>
        [DataMember]
        public string shiftingDirectionSymbolId { get; set; }

        /// <summary>
        /// Get or set the reinforcement area.
        /// </summary>
        [DataMember]
        public ItReinfTypeAreaSlab reinfTypeArea
        {
            get
            {
                return m_reinfTypeArea;
            }
            set
            {
                // The setter stores a fresh copy, so later changes to the assigned object do not
                // reach this slab; a null value is passed on to copyFrom.
                this.m_reinfTypeArea = new ItReinfTypeAreaSlab();
                this.m_reinfTypeArea.copyFrom(value);
            }
        }
        protected ItReinfTypeAreaSlab m_reinfTypeArea;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ItSlab() : base() { init(); }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="productType">product type</param>
        public ItSlab(ProductType productType) : base(productType) { init(); }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="orig">original</param>
        public ItSlab(ItSlab orig) : base(orig)
        {
            // The reinforcement area is copied through its setter, which stores a fresh copy.
            reinfTypeArea = orig.reinfTypeArea;
            shiftingDirection = orig.shiftingDirection;
            thickness = orig.thickness;
            gap = orig.gap;
            shiftingDirectionSwitched = orig.shiftingDirectionSwitched;
            shiftingDirectionSymbolId = orig.shiftingDirectionSymbolId;
        }

        /// <summary>
        /// Initialize the slab data.
        /// </summary>
        protected void init()
        {
            // Defaults: shift along the X axis, not switched, zero thickness and zero gap; both
            // non-copy constructors run this.
            this.m_shiftingDirection = new ItGeVector3d(ItGeVector3d.kXAxis);
            this.m_shiftingDirectionSwitched = false;
            this.m_dThickness = 0;
            this.m_dGap = 0;
        }
        #endregion

        /// <summary>
        /// Overridable method to create an extendable data element with loop information.
        /// </summary>
        /// <returns>ItBase extendableElement</returns>
        public virtual ItBase createExtendedDataElement()
        {
            // Returns null here; derived slab types override it to supply their own extended data
            // element.
            return null;
        }

        /// <summary>
        /// Overridable method to create an extendable data element (opening) with fixing information.
        /// </summary>
        /// <returns>ItBase extendableElement</returns>
        public virtual ItBase createExtendedDataField()
        {
            return null;
        }

        /// <summary>
        /// Overridable method to create an extendable data element (assembly) with full fixing information.
        /// </summary>
        /// <returns>ItBase extendableElement</returns>
        public virtual ItBase createExtendedDataAssembly()
        {
            return null;
        }

        /// <summary>
        /// Get the switched shifting direction symbol name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getShiftingDirectionSymbolName()
        {
            // The symbol name is looked up through localisation, so it follows the active language
            // rather than being a fixed string.
            return Localisation.Localise("shiftingDirectionSymbolName");
        }
    } // public class ItSlab
} // namespace Jalranix.ZALRERIO.PrecastSlab
