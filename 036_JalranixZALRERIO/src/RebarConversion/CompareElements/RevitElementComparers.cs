/*
 * Factory methods that build IEqualityComparer instances through
 * ItComparerFactory.getEqualComparer, each from an equality lambda and a hash lambda. The
 * rebar-descriptor comparer drives the Except call that separates the two bar sets in
 * CFSRebarValidations. Each hash uses only fields that are compared exactly, so objects that count
 * as equal within epsilon always produce the same hash.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.FilterElements;
using System.Collections;
using MivoVel;
using Jalranix.ZALRERIO;

namespace Jalranix.ZALRERIO.RebarConversion.CompareElements
{
   public class RevitElementComparers
   {
      // creates Element comparer
      public static IEqualityComparer<T> GetElementEqualityComparer<T>() where T : Element
      {
         // Equality is by element id, not by object reference, so two wrappers of the same element
         // compare equal.
         return ItComparerFactory.getEqualComparer<T>(
                                     (elem1, elem2) => elem1.Id == elem2.Id,
                                     elem1 => elem1.Id.GetHashCode()
               );
      }

      // creates FabricWireItem comparer
      public static IEqualityComparer<FabricWireItem> GetFabricWireEqualityComparer(double epsilon)
      {
         // The hash uses only WireType because the distance, offset and length are compared with a
         // tolerance and cannot be hashed consistently.
         return ItComparerFactory.getEqualComparer<FabricWireItem>(
                                     (wire1,wire2) =>  wire1.WireType == wire2.WireType &&
                                                       wire1.Distance.Eq(wire2.Distance, epsilon) &&
                                                       wire1.OffsetAlongWire.Eq(wire2.OffsetAlongWire, epsilon) &&
                                                       wire1.WireLength.Eq(wire2.WireLength, epsilon),
                                     wire => wire.WireType.Value.GetHashCode()
                                 );
      }

      // creates FabricSheetType comparer
      public static IEqualityComparer<FabricSheetType> GetFabricSheetTypeEqualityComparer(double epsilon)
      {
         // The hash combines only the wire counts; for example, minor 10 and major 20 give 10 * 31
         // + 20 = 330, while the lengths and overhangs are matched within epsilon.
         return ItComparerFactory.getEqualComparer<FabricSheetType>(
                                     (sheet1, sheet2) => sheet1.OverallLength.Eq(sheet2.OverallLength, epsilon) &&
                                                         sheet1.OverallWidth.Eq(sheet2.OverallWidth, epsilon) &&
                                                         sheet1.MinorStartOverhang.Eq(sheet2.MinorStartOverhang, epsilon) &&
                                                         sheet1.MajorStartOverhang.Eq(sheet2.MajorStartOverhang, epsilon) &&
                                                         sheet1.MinorNumberOfWires == sheet2.MinorNumberOfWires &&
                                                         sheet1.MajorNumberOfWires == sheet2.MajorNumberOfWires,
                                     sheet => (sheet.MinorNumberOfWires * 31 + sheet.MajorNumberOfWires).GetHashCode()
                                 );
      }

      // creates Rebar comparer
      public static IEqualityComparer<RebarDescriptor> GetRebarDescIdEqualityComparer()
      {
         // Descriptors are equal exactly when they refer to the same rebar id, whatever their
         // other contents.
         return ItComparerFactory.getEqualComparer<RebarDescriptor>(
                                  (desc1, desc2) => desc1.RebarId == desc2.RebarId,
                                  desc1 => desc1.RebarId.GetHashCode());
      }
   }
}
