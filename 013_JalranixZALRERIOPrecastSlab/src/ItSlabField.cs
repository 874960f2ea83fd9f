using RalraNia;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Extended data class for prestressing wires.
    /// </summary>
    // vi: language=cs
    [DataContract]
    public class ItSlabField : ItBase, IItSlabBase
    {
        #region Data_Members
        /// <summary>
        /// Get or set the shifting direction symbol Id.
        /// </summary>
        [DataMember]
        public string shiftingDirectionSymbolId { get; set; }

        /// <summary>
        /// Get or set the boolean created by user
        /// </summary>
        [DataMember]
        public bool createdByUser
        {
            get
            {
                return m_bCreatedByUser;
            }
            set
            {
                m_bCreatedByUser = value;
            }
        }
        private bool m_bCreatedByUser;

        /// <summary>
        /// Get or set the shifting direction in WCS (ItGeVector3d).
        /// The shifting direction is perpendicular to the wire direction.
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
        /// Get and Set the Index Layer
        /// </summary>
        public int m_indexLayer = -1;
        /// <summary>
        /// m_indexLayer is public and starts at -1, so -1 marks a field with no layer assigned.
        /// </summary>
        [DataMember]
        public int indexLayer
        {
            get
            {
                return m_indexLayer;
            }
            set
            {
                m_indexLayer = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ItSlabField() : base()
        {
            // Fields made through these constructors count as user-created; the split code sets
            // this to false on the parts it creates.
            m_bCreatedByUser = true;
            this.m_shiftingDirection = new ItGeVector3d(ItGeVector3d.kXAxis);
            this.m_shiftingDirectionSwitched = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="productType">product type</param>
        public ItSlabField(ProductType productType) :
            base(productType)
        {
            m_bCreatedByUser = true;
            this.m_shiftingDirection = new ItGeVector3d(ItGeVector3d.kXAxis);
            this.m_shiftingDirectionSwitched = false;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="orig">original</param>
        public ItSlabField(ItSlabField orig)
            : base(orig)
        {
            createdByUser = orig.createdByUser;
            // The shifting direction is assigned by reference, so original and copy share the same
            // vector object.
            shiftingDirection = orig.shiftingDirection;
            shiftingDirectionSwitched = orig.shiftingDirectionSwitched;
            shiftingDirectionSymbolId = orig.shiftingDirectionSymbolId;
            indexLayer = orig.indexLayer;
        }

        /// <summary>
        /// Constructor with slab
        /// </summary>
        /// <param name="slab">ItSlab</param>
        public ItSlabField(ItSlab slab) : base(slab.productType)
        {

            // A field built from a slab takes over the slab's shifting settings but not its
            // thickness or gap.
            createdByUser = true;
            shiftingDirection = slab.shiftingDirection;
            shiftingDirectionSwitched = slab.shiftingDirectionSwitched;
            shiftingDirectionSymbolId = slab.shiftingDirectionSymbolId;
        }
        #endregion




    } // public class ItSlabField
} // namespace Jalranix.ZALRERIO.PrecastSlab
