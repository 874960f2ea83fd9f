/*
 * Shared comparers built through ItComparerFactory from lambdas. ElementIds are ordered with
 * Compare and matched with Equals. Elements are compared through their Ids. Documents are matched
 * by PathName, and References by element id, reference type and global point.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   public static class RvtComparer
   {
      public static readonly IComparer<ElementId> ElementIdComparer = ItComparerFactory
                                                                         .getComparer<ElementId>(
                                                                            (id1, id2) => id1.Compare(id2));

      public static readonly IEqualityComparer<ElementId>
         ElementIdEqualityComparer = ItComparerFactory.getEqualComparer<ElementId>(
            (id, elementId) => id.Equals(elementId),
            id => id.GetHashCode());

      public static readonly IEqualityComparer<Element> ElementEqualityComparer = ItComparerFactory
                                                                                     .getEqualComparer<Element>(
                                                                                        (element1, element2) =>
                                                                                           element1.Id.Equals(
                                                                                              element2.Id),
                                                                                        element1 =>
                                                                                           element1.Id.GetHashCode());

      public static readonly IComparer<Element> ElementComparer = ItComparerFactory
                                                                     .getComparer<Element>((elem1, elem2) =>
                                                                                              elem1.Id.Compare(
                                                                                                 elem2.Id));

      /// <summary>
      /// Every document hashes to 1, so hashed lookups always fall back to the path comparison.
      /// </summary>
      public static readonly IEqualityComparer<Document> DocumentEqualityComparer = ItComparerFactory
                                                                                       .getEqualComparer<Document>(
                                                                                          documentEqualityComparerMethod,
                                                                                          document => 1);

      public static readonly IEqualityComparer<Reference> ReferenceEqualityComparer = ItComparerFactory
                                                                                         .getEqualComparer<Reference>(
                                                                                            referenceEqualComparerMethod,
                                                                                            referenceHashMethod);

      private static bool documentEqualityComparerMethod(Document document, Document document1)
      {
         // If either document is no longer a valid object, the method returns false.
         if (!document.IsValidObject || !document1.IsValidObject) { return false; }

         return document.PathName == document1.PathName;
      }

      private static bool referenceEqualComparerMethod(Reference ref1, Reference ref2)
      {
         bool equal = ref1.ElementId == ref2.ElementId;
         equal = equal && ref1.ElementReferenceType == ref2.ElementReferenceType;
         // The two global points must both be null, or both be set and almost equal.
         equal = equal && (ref1.GlobalPoint == null
                              ? ref2.GlobalPoint == null
                              : ref2.GlobalPoint != null && ref1.GlobalPoint.IsAlmostEqualTo(ref2.GlobalPoint));

         return equal;
      }

      private static int referenceHashMethod(Reference ref1)
      {
         // The global point is left out of the hash, so references equal within tolerance get the
         // same hash.
         return ref1.ElementId.GetHashCode() ^ (int) ref1.ElementReferenceType;
      }
   }
}
