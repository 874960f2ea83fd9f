/*
 * Slab project data whose splitting limits are read from the project configuration on every
 * property access, with nothing cached. The GD, HC and SD subclasses set productType in
 * initValues, and the getters use that value to pick the product's splitting node. Every
 * construction path goes through initValues, which stores the document and sets the view direction
 * to Down. A missing configuration value comes back as NaN rather than as an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Autodesk.Revit.DB;
using System.Windows;
using Wall = Autodesk.Revit.DB.Wall;
using Floor = Autodesk.Revit.DB.Floor;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.ProjectData
{
   [DataContract]
   public class ItProjDataSlab : ItProjDataBase, IItProjDataProductType
   {
      /// <summary>
      /// Each read builds a new ItConfig for the current document, loads or creates its XML, takes
      /// the slab level entries and copies each tuple with false appended as the fourth item.
      /// </summary>
      public List<Tuple<string, double, int, bool>> startPositionsNumber2
      {
         get
         {
            ItConfig config = new ItConfig(this.doc);
            var xml = config.GetOrCreate();
            var list = ItConfig.getLevelConfigForElementType(xml.rootNode, ElementType.Slab);
            return list.Select(t => new Tuple<string, double, int, bool>(t.Item1, t.Item2, t.Item3, false)).ToList();
         }
      }

      // produt config
      public double minElementWidth
      {
         get
         {
            var node = ItConfig.getSplittingNode(doc, productType, "MinElementWidth");
            // NaN marks a missing node; comparisons against NaN are always false, so callers need
            // double.IsNaN to detect it.
            if (!node.isNotNull()) return double.NaN;

            return node.valueAsDouble;
         }
      }
      public double maxElementWidth
      {
         get
         {
            var node = ItConfig.getSplittingNode(doc, productType, "MaxElementWidth");
            if (!node.isNotNull()) return double.NaN;

            return node.valueAsDouble;
         }
      }
      public double maxWeight
      {
         get
         {
            var node = ItConfig.getSplittingNode(doc, productType, "MaxWeight");
            if (!node.isNotNull()) return double.NaN;

            return node.valueAsDouble;
         }
      }
      public double gap
      {
         get
         {
            var node = ItConfig.getSplittingNode(doc, productType, "GapWidth");
            if (!node.isNotNull()) return double.NaN;

            return node.valueAsDouble;
         }
      }

      public ElementType elementType { get { return ElementType.Slab; } }

      public ItProjDataSlab() : base() { }

      // user when read from file
      public ItProjDataSlab(Autodesk.Revit.DB.Document doc) : base(doc)
      {}

      /// <summary>
      /// Runs from both constructors: the base sets doc first, then slabs default to a downward
      /// plan view.
      /// </summary>
      public override void initValues(Autodesk.Revit.DB.Document doc = null)
      {
         base.initValues(doc);
         viewDirection = PlanViewDirection.Down;
      }

      /// <summary>
      /// DataContractSerializer does not run constructors, so initValues is skipped for
      /// deserialized instances; only data members such as viewDirection are restored, and doc
      /// stays null until it is assigned.
      /// </summary>
      [OnDeserialized]
      public void OnDeserialized(StreamingContext context) { }
   }

   [DataContract]
   public class ItProjDataSlabGD : ItProjDataSlab
   {
      public ItProjDataSlabGD() 
      { }

      // user when read from file
      public ItProjDataSlabGD(Autodesk.Revit.DB.Document doc) : base(doc)
      {}
      /// <summary>
      /// productType chosen here is the key the inherited splitting getters pass to the
      /// configuration lookup.
      /// </summary>
      public override void initValues(Autodesk.Revit.DB.Document doc = null)
      {
         productType = ProductType.GDSlab;
         base.initValues(doc);
      }
   }

   [DataContract]
   public class ItProjDataSlabHC : ItProjDataSlab
   {
      // user when read from file
      public ItProjDataSlabHC(Autodesk.Revit.DB.Document doc) : base(doc)
      {
      }

      public ItProjDataSlabHC()
      { 
      }

      public override void initValues(Autodesk.Revit.DB.Document doc = null)
      {
         productType = ProductType.HCSlab;
         base.initValues(doc);
      }
   }

   [DataContract]
   public class ItProjDataSlabSD : ItProjDataSlab
   {
      public ItProjDataSlabSD()
      { }

      // user when read from file
      public ItProjDataSlabSD(Autodesk.Revit.DB.Document doc) : base(doc)
      {
      }
      public override void initValues(Autodesk.Revit.DB.Document doc = null)
      {
         productType = ProductType.SDSlab;
         base.initValues(doc);
      }
   }
}
