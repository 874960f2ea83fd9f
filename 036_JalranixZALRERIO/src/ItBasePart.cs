/*
 * Serializable data for a part, built on ItBase. All three constructors set the same defaults:
 * createdByUser is true, indexLayer is -1, reinfStatus is its default value, and no reinforcement
 * type area is set. The reinforcement type area is kept in a private field and reached through a
 * property that stores a DeepClone of whatever is assigned.
 */
using System.Runtime.Serialization;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   [DataContract]
   public class ItBasePart : ItBase
   {
      /// <summary>
      /// Excluded from serialization; the reinfTypeArea property is the data member, so stored
      /// values pass through its setter.
      /// </summary>
      [IgnoreDataMember] private ItReinfTypeArea m_reinfTypeArea;

      /// <summary>
      /// Only the base data (ExtensionData and product type) comes from orig; the part fields are
      /// reset to defaults, not copied.
      /// </summary>
      protected ItBasePart(ItBasePart orig) : base(orig)
      {
         createdByUser = true;
         // Stays -1 until an order inside an assembly is assigned.
         indexLayer = -1;
         reinfStatus = default(ReinforcementStatus);
         m_reinfTypeArea = null;
      }

      public ItBasePart(ProductType productType) : base(productType)
      {
         createdByUser = true;
         indexLayer = -1;
         reinfStatus = default(ReinforcementStatus);
         m_reinfTypeArea = null;
      }

      public ItBasePart()
      {
         createdByUser = true;
         indexLayer = -1;
         reinfStatus = default(ReinforcementStatus);
         m_reinfTypeArea = null;
      }

      public virtual ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
      {
         return ValidityResult.Valid;
      }

      public override void convertPartData(ItBase elementData) { }

      // Order of the part inside an assembly.
      [DataMember]
      public int indexLayer { get; set; }

      // true if user has explicitly created this part, false if it has been created along.
      [DataMember]
      public bool createdByUser { get; set; }

      [DataMember]
      public string precastComponentUId { get; set; }

      [DataMember]
      public ItGeRectangle partExtents { get; set; }

      [DataMember]
      public ReinforcementStatus reinfStatus { get; set; }

      [DataMember]
      public ItReinfTypeArea reinfTypeArea
      {
         get { return m_reinfTypeArea; }
         set
         {
            // Keeps the DeepClone result rather than the passed object; null clears the field.
            m_reinfTypeArea = value != null ? value.DeepClone() : null;
         }
      }
   }
}
