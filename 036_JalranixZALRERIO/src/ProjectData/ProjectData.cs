/*
 * Defines the wall entries of the project data and the product subtypes derived from them. Each
 * limit property reads a splitting node from the configuration for the entry's productType on
 * every access, so values follow the current configuration and are never stored. The reinforcement
 * lookups create an empty reinforcement type, read the matching config node and let the default
 * wall reinforcement settings fill it for a given thickness or opening width. Most subclasses only
 * fix productType before calling the base initialisation; ItProjDataWallDB also replaces the
 * lintel lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Config;



namespace Jalranix.ZALRERIO.ProjectData
{
  [DataContract]
  public class ItProjDataWall : ItProjDataBase, IItProjDataProductType
  {
    #region get from config values
    /// <summary>
    /// Returns NaN when the MinWallLength node is missing, so callers can tell an unset limit from
    /// a real value; the other limits below follow the same pattern.
    /// </summary>
    public double minWallLength
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "MinWallLength");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }
    public double maxWallLength
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "MaxWallLength");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }
    public double minWallHeight
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "MinWallHeight");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }
    public double maxWallHeight
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "MaxWallHeight");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }
    public double maxWeight
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "MaxWeight");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }
    /// <summary>
    /// Reads the GapHeight node, whose name differs from the property's.
    /// </summary>
    public double gapAtHeight // GapHeight
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "GapHeight");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }
    /// <summary>
    /// Reads the GapWidth node.
    /// </summary>
    public double gapAtWide
    {
      get
      {
        var cn = ItConfig.getSplittingNode(doc, productType, "GapWidth");
        if (!cn.isNotNull())
          return double.NaN;
        return cn.valueAsDouble;
      }
    }

    /// <summary>
    /// Built fresh from the configuration on each access. It is null for ProductType.Default, or
    /// when the config has no default reinforcement node for this product.
    /// </summary>
    public ItDefReinfTypesWall defReinfTypesWall
    {
      get
      {
        if (productType == ProductType.Default)
          return null;

        var cfg = new ItConfig(doc);
        var xCfg = cfg.GetOrCreate();
        return initDefReinfTypesWall(xCfg);
      }
    }

    /// <summary>
    /// Takes the wall level settings from the config root and adds false as a fourth item to each
    /// one, so a triple (name, 2.5, 3) becomes (name, 2.5, 3, false).
    /// </summary>
    public List<Tuple<string, double, int, bool>> startPositionsNumber2
    {
      get
      {
        var cfg = new ItConfig(doc);
        var xCfg = cfg.GetOrCreate();

        var positions = ItConfig.getLevelConfigForElementType(xCfg.rootNode, ElementType.Wall);
        return positions.Select(t => new Tuple<string, double, int, bool>(t.Item1, t.Item2, t.Item3, false)).ToList();
      }
    }

    #endregion

    /// <summary>
    /// Fixed to Wall for this class and every subclass, whatever productType is set.
    /// </summary>
    public ElementType elementType
    {
      get { return ElementType.Wall; }
    }

    /// <summary>
    /// The no-argument constructor is only used by deserializer.
    /// </summary>
    public ItProjDataWall()
    {
    }

    public ItProjDataWall(Document doc) : base(doc) { }
    /// <summary>
    /// Without a document only the base initialisation runs; the plan view direction Down is set
    /// only when a document is given.
    /// </summary>
    public override void initValues(Document doc)
    {
      base.initValues(doc);
      if (doc == null)
        return;

      viewDirection = PlanViewDirection.Down;
    }

    private ItDefReinfTypesWall initDefReinfTypesWall(ItXmlConfig xCfg)
    {
      // The base path depends on productType, so each subclass reads its own section of the
      // configuration.
      var basePath = ItConfig.getBasePathDefReinfTypes(productType);
      var cnDRTWall = xCfg.rootNode[basePath];

      if (cnDRTWall != null)
      {
        var defReinfTypeWall = new ItDefReinfTypesWall();
        defReinfTypeWall.readFromConfig(cnDRTWall);
        return defReinfTypeWall;
      }
      return null;
    }

    public virtual bool getWallAreaReinfType(double dWallThickness, out ItReinfTypeAreaWall reinfType)
    {
      // reinfType is created before the lookup, so the out value is set whatever getReinfType
      // returns, and that result is passed straight through.
      var cn = ItConfig.getNode(doc, ItConfig.getPathReinfTypes(ReinforcementType.AreaReinfWall, productType));
      reinfType = new ItReinfTypeAreaWall(null, doc);
      return defReinfTypesWall.defReinfTypeWallArea.getReinfType(dWallThickness, cn, reinfType);
    }

    public virtual bool getWallEdgeReinfType(double dWallThickness, out ItReinfTypeWallEdge reinfType)
    {
      var cn = ItConfig.getNode(doc, ItConfig.getPathReinfTypes(ReinforcementType.EdgeReinfWall, productType));
      reinfType = new ItReinfTypeWallEdge(null, doc);
      return defReinfTypesWall.defReinfTypeWallEdge.getReinfType(dWallThickness, cn, reinfType);
    }

    public virtual bool getDoorReinfType(double dWallThickness, out ItReinfTypeDoor reinfType)
    {
      var cn = ItConfig.getNode(doc, ItConfig.getPathReinfTypes(ReinforcementType.DoorReinf, productType));
      reinfType = new ItReinfTypeDoor(null, doc);
      return defReinfTypesWall.defReinfTypeDoor.getReinfType(dWallThickness, cn, reinfType);
    }

    public virtual bool getWindowOpeningReinfType(double dWallThickness, out ItReinfTypeWindowOpening reinfType)
    {
      var cn = ItConfig.getNode(doc, ItConfig.getPathReinfTypes(ReinforcementType.OpeningReinf, productType));
      reinfType = new ItReinfTypeWindowOpening(null, doc);
      return defReinfTypesWall.defReinfTypeWindowOpening.getReinfType(dWallThickness, cn, reinfType);
    }

    /// <summary>
    /// The lintel type is filled into a temporary object and then copied into a new object on the
    /// opening, so the opening does not share the instance used for the lookup.
    /// </summary>
    public virtual void getLintelReinfType(double dOpeningWidth, ItOpeningBase openingData)
    {
      var cn = ItConfig.getNode(doc, ItConfig.getPathReinfTypes(ReinforcementType.LintelReinf, productType));
      var reinfType = new ItReinfTypeLintel(null, doc);
      defReinfTypesWall.defReinfTypeLintel.getReinfType(dOpeningWidth, cn, reinfType);
      openingData.reinfTypeLintel = new ItReinfTypeLintel(null, doc);
      openingData.reinfTypeLintel.copyFrom(reinfType);
    }

    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
    }
  }

  /// <summary>
  /// Adds no behaviour of its own and serves as the common base of the SD and ML wall products.
  /// </summary>
  [DataContract]
  public class ItProjDataWallLF : ItProjDataWall
  {
    /// <summary>
    /// The no-argument constructor is only used by deserializer.
    /// </summary>
    public ItProjDataWallLF() { }
    public ItProjDataWallLF(Document doc) : base(doc) { }

    public override void initValues(Document doc)
    {
      base.initValues(doc);
    }
  }

  /// <summary>
  /// Intermediate level between the LF base and the DB and SW products, with no behaviour of its
  /// own.
  /// </summary>
  [DataContract]
  public class ItProjDataWallML : ItProjDataWallLF
  {
    /// <summary>
    /// The no-argument constructor is only used by deserializer.
    /// </summary>
    public ItProjDataWallML() { }
    public ItProjDataWallML(Document doc) : base(doc) { }
    public override void initValues(Document doc)
    {
      base.initValues(doc);
    }
  }

  [DataContract]
  public class ItProjDataWallDB : ItProjDataWallML
  {
    /// <summary>
    /// The no-argument constructor is only used by deserializer.
    /// </summary>
    public ItProjDataWallDB() { }
    public ItProjDataWallDB(Document doc) : base(doc) { }

    public override void initValues(Document doc)
    {
      // productType is set before base.initValues, so the base initialisation already sees
      // DB_Wall.
      productType = ProductType.DB_Wall;
      base.initValues(doc);
    }
    
    /// <summary>
    /// DB walls use the girder lintel type. The config node goes to its constructor as well as to
    /// getReinfType, and the result is stored in reinfTypeLintelGirder instead of reinfTypeLintel.
    /// </summary>
    public override void getLintelReinfType(double dOpeningWidth, ItOpeningBase openingData)
    {
      var cn = ItConfig.getNode(doc, ItConfig.getPathReinfTypes(ReinforcementType.LintelReinf, productType));
      var reinfType = new ItReinfTypeLintelGirder(cn, doc);
      defReinfTypesWall.defReinfTypeLintel.getReinfType(dOpeningWidth, cn, reinfType);
      openingData.reinfTypeLintelGirder = new ItReinfTypeLintelGirder();
      openingData.reinfTypeLintelGirder.copyFrom(reinfType);
    }
  }

  [DataContract]
  public class ItProjDataWallSD : ItProjDataWallLF
  {
    /// <summary>
    /// The no-argument constructor is only used by deserializer.
    /// </summary>
    public ItProjDataWallSD() { }
    public ItProjDataWallSD(Document doc) : base(doc) { }

    public override void initValues(Document doc)
    {
      // Same order as the DB entry: the product type is set first, then the base initialisation
      // runs.
      productType = ProductType.SD_Wall;
      base.initValues(doc);
    }
  }
  
  [DataContract]
  public class ItProjDataWallSW : ItProjDataWallML
  {
    /// <summary>
    /// The no-argument constructor is only used by deserializer.
    /// </summary>
    public ItProjDataWallSW() { }
    public ItProjDataWallSW(Document doc) : base(doc) { }

    public override void initValues(Document doc)
    {
      // Sets SW_Wall before the base initialisation and keeps all wall lookups inherited unchanged
      // from ItProjDataWall.
      productType = ProductType.SW_Wall;
      base.initValues(doc);
    }
  }
}
