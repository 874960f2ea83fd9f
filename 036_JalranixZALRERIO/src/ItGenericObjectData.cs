using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   /// <summary>
   ///   Class used to store information specific to children of ItBGObject
   /// </summary>
   [DataContract]
   public class ItGenericObjectData : ItBase
   {
      /// <summary>
      /// Sets all three flags, which makes elementCanBeDeleted true.
      /// </summary>
      public static void Initialise(ItGenericObjectData objectData)
      {
         objectData.hostMayNotBeNull = true;
         objectData.isIdatCreated = true;
         objectData.resetWithPart = true;
      }

      /// <summary>
      ///   Get XDataType
      ///   As default node ID is returned.
      /// </summary>
      /// <intt> The data type. </intt>
      public virtual XDataType getXDataType()
      {
         // Subclasses with another data type must override this.
         return XDataType.NodeId;
      }

      /// <summary>
      ///   Get a list of elements related from this product to be deleted when the part on which the product is attached to is
      ///   reset.
      ///   By default, the below algorithm is used. However, for elements not relying on a host element as assumed in the
      ///   algorithm or for products with more complex deletion criteria (for example multiple stages of deletion if a loop
      ///   hole is removed from wall but the remate loop hole does not have any valid connectors left), getElementsToDelete
      ///   should be overidden in the specific product.
      /// </summary>
      /// <intt>
      ///   Setting isIdatCreated to false not only alters the deletion behaviour, but also prevents the element from being
      ///   returned from GenericHelper.GetAllSpecificIDAT
      ///   Adds the product element to the deletion list if it was created by the template, resetWithPart or
      ///   hostMayNotBeNull is true, and the element has no host.
      /// </intt>
      /// <param name="fi">                     FamilyInstance of product (Not Part Fabricator specific product)  </param>
      /// <param name="elementsToDelete">       List of elements to delete </param>
      public virtual void getElementsToDelete(FamilyInstance fi, List<ElementId> elementsToDelete)
      {
         // The element is added only when the template created it, at least one of the two reset
         // flags is set, and it has no host. Hosted elements are never added here. The list is
         // appended to and not cleared.
         if (isIdatCreated)
            if (resetWithPart || hostMayNotBeNull)
               if (fi.Host is null)
                  elementsToDelete.Add(fi.Id);
      }

      /// <summary>
      /// Same flag test as getElementsToDelete, without the host check.
      /// </summary>
      public bool elementCanBeDeleted() { return isIdatCreated && (resetWithPart || hostMayNotBeNull); }

      // It seems that inheritance on interface has several issues on serialization.
      // Instead of that we switched to a legacy inheritance form.
      public virtual bool isConnection(FamilyInstance mountingPart, Part part1, Part part2) { return false; }

      /// <summary>
      /// True when the mounting part is hosted on one of the two parts and some neighbor is hosted
      /// on the other, so the order of part1 and part2 does not matter. Null parts, a missing host
      /// or an empty list give false. neighborIds itself must not be null.
      /// </summary>
      public bool isConnection(FamilyInstance mountingPart, List<string> neighborIds, Part part1, Part part2)
      {
         if (mountingPart == null || mountingPart.Host == null || part1 == null || part2 == null || neighborIds.Count <= 0) { return false; }

         if (mountingPart.Host.UniqueId == part1.UniqueId)
         {
            for (int i = 0; i < neighborIds.Count; i++)
            {
               // Neighbors are looked up by unique id in the mounting part's document. Ids that no
               // longer resolve, or that are not family instances, are skipped.
               var fiNeighbor = mountingPart.Document.GetElement(neighborIds[i]) as FamilyInstance;
               if (fiNeighbor != null && fiNeighbor.Host != null && fiNeighbor.Host.UniqueId == part2.UniqueId)
               {
                  return true;
               }
            }
         }

         if (mountingPart.Host.UniqueId == part2.UniqueId)
         {
            for (int i = 0; i < neighborIds.Count; i++)
            {
               var fiNeighbor = mountingPart.Document.GetElement(neighborIds[i]) as FamilyInstance;
               if (fiNeighbor != null && fiNeighbor.Host != null && fiNeighbor.Host.UniqueId == part1.UniqueId)
               {
                  return true;
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Null means no neighbors. Callers must expect null from the base class.
      /// </summary>
      public virtual List<string> neighborData()
      {
         return null;
      }

      /// <summary>
      ///   True if this element (was created by the assembly template)
      /// </summary>
      [DataMember]
      public bool isIdatCreated { get; set; }

      /// <summary>
      ///   True if this element requires a host element
      /// </summary>
      [DataMember]
      public bool hostMayNotBeNull { get; set; }

      /// <summary>
      ///   True if the element needs to be reset if the containing part is reset
      /// </summary>
      [DataMember]
      public bool resetWithPart { get; set; }

      /// <summary>
      ///   The element location
      /// </summary>
      [DataMember]
      public ItGePoint3d insertPoint { get; set; }

      /// <summary>
      /// Unique Id of owner element.
      /// </summary>
      [DataMember]
      public string uniqueOwner { get; set; }

      /// <summary>
      /// Modern owner.
      /// </summary>
      [DataMember]
      public long owner { get; set; }
   }
}
