/*
 * Serializable assembly data built on ItBase, with stored unique ids for the main, sheet,
 * viewing-side symbol, dummy and identity elements, plus a tag flag. Its virtual methods are
 * neutral defaults: validity is always Valid, the name is null, and girder writing and assembly
 * data conversion do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   [DataContract]
   public class ItAssembly : ItBase
   {
      public ItAssembly() { }

      public ItAssembly(ProductType productType) : base(productType) { }

      /// <summary>
      /// The base version ignores both the assembly and bTestWeight and reports Valid.
      /// </summary>
      public virtual ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
      {
         return ValidityResult.Valid;
      }

      /// <summary>
      /// Callers must expect null unless an override returns a name.
      /// </summary>
      public virtual string getAssemblyName()
      {
         return null;
      }

      // Do nothing as to match an identity, we would have to maintain all ItBaseAssembly subclasses in this function.
      public override void convertAssemblyData(ItBase elementData) { }

      /// <summary>
      /// No-op in the base class, so calling it on plain ItAssembly data changes nothing.
      /// </summary>
      public virtual void writeGirderData(List<Tuple<double, double, double>> createdGirders, ItOffsetArea offsetArea) { }

      [DataMember]
      public string mainElementUid { get; set; }

      [DataMember]
      public string sheetUid { get; set; }

      [DataMember]
      public string viewingSideSymbolUid { get; set; }

      [DataMember]
      public bool tagCreated { get; set; }

      [DataMember]
      public string dummyElementUid { get; set; }

      [DataMember]
      public string identityElementUid { get; set; }
   }
}
