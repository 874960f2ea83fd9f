/*
 * Stores the reinforcement area of a slab assembly and checks assemblies. setReinforcementType
 * copies that area from the slab data saved on a floor. checkValidity runs the base check first,
 * then each part's own check.
 */
using RalraNia;
using Jalranix.ZALRERIO.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;


namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Slab assembly class.
    /// </summary>
    // vi: language=cs
    [DataContract]
    public class ItSlabAssembly : ItAssembly, IItSlabBase
    {
        #region Data_Members

        /// <summary>
        /// Get or set the reinforcement area.
        /// Public for serialization.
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
                // The setter builds a new object and copies the value into it, so the assembly
                // never holds the caller's instance.
                this.m_reinfTypeArea = new ItReinfTypeAreaSlab();
                this.m_reinfTypeArea.copyFrom(value);
            }
        }
        /// <summary>
        /// The backing field is left out of the contract; it is serialized through the property.
        /// </summary>
        [IgnoreDataMember]
        private ItReinfTypeAreaSlab m_reinfTypeArea;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public ItSlabAssembly() : base() { }

        public ItSlabAssembly(ProductType productType) : base(productType) { }

        #endregion
        #region Methods

        /// <summary>
        /// A null floor, a floor without saved slab data, or slab data without an area leaves the
        /// current area unchanged.
        /// </summary>
        public void setReinforcementType(Floor floor)
        {
            if (floor == null)
            {
                return;
            }
            ItSlab slab = floor.load<ItSlab>();
            if (slab != null && slab.reinfTypeArea != null)
            {
                // Through the setter this stores a copy of an empty area; the next line then fills
                // that stored copy with the slab's area.
                reinfTypeArea = new ItReinfTypeAreaSlab();
                reinfTypeArea.copyFrom(slab.reinfTypeArea);
            }
        }

        /// <summary>
        /// Returns the first result that is not Valid. The base check comes first, then each part's
        /// ItBasePart data in list order. Parts without such data are skipped.
        /// </summary>
        public override ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
        {
            ValidityResult result = base.checkValidity(assembly, bTestWeight);
            if (result != ValidityResult.Valid)
            {
                return result;
            }
            List<RevitElement<Part>> parts = assembly.getParts();
            foreach (RevitElement<Part> part in parts)
            {
                if (part.load<ItBasePart>() is ItBasePart extElemPart)
                {
                    result = extElemPart.checkValidity(part, bTestWeight);
                    if (result != ValidityResult.Valid)
                    {
                        return result;
                    }
                }
            }
            return ValidityResult.Valid;
        }
        #endregion
    } // public class ItSlabAssembly
} // namespace Jalranix.ZALRERIO.PrecastSlab
