/*
 * Maps a numeric value such as a thickness to a reinforcement type name through ranges that
 * include their lower bound and exclude their upper bound. Each ItDefReinfType holds one range and
 * the name of a type. Lists of them are loaded and saved by the extension methods on
 * List<ItDefReinfType>, which work on the children named "DefReinfType" under one config node. The
 * slab and wall classes keep one such list per ReinforcementType, and each list finds its own
 * subnode through ItConfig.getSubPathDefReinfTypes. getReinfType picks the first range in the list
 * that contains the value and loads that type into an ItReinfType.
 */
using System.Collections.Generic;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.Reinforcement
{
  /// <summary>
  /// Default reinforcement type based on value (e.g. wall thickness)
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class ItDefReinfType
  {
    /// <summary>
    /// Inclusive lower bound of the range, tested with Ge in getReinfType.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double _from { get; set; }

    /// <summary>
    /// Exclusive upper bound, tested with Lt, so adjacent ranges such as [0, 0.2) and [0.2, 0.3)
    /// send 0.2 to the second one only.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double to { get; set; }

    [System.Runtime.Serialization.DataMember]
    public string reinfType { get; set; }

    public ItDefReinfType()
    {
      _from = 0;
      to = 0;
      reinfType = null;
    }

    public ItDefReinfType(double dFrom, double dTo, string sReinfType)
    {
      _from = dFrom;
      to = dTo;
      reinfType = sReinfType;
    }

    /// <summary>
    /// Copies all three fields one by one; passing null throws a NullReferenceException.
    /// </summary>
    public ItDefReinfType(ItDefReinfType other)
    {
      _from = other._from;
      to = other.to;
      reinfType = other.reinfType;
    }

    /// <summary>
    /// Reads the literal keys "txtcolFrom", "txtcolTo" and "ReinfType", while writeToConfig uses
    /// ItConfig constants, so both must name the same nodes for a saved entry to load back.
    /// </summary>
    public void readFromConfig(ItCfgNode nodeDefReinf)
    {
      _from = nodeDefReinf["txtcolFrom"].value.asDoubleCfg();
      to = nodeDefReinf["txtcolTo"].value.asDoubleCfg();
      reinfType = nodeDefReinf["ReinfType"].value;
    }

    public void writeToConfig(ItCfgNode nodeDefReinf)
    {
      // Bounds are written with toStringCfg so that asDoubleCfg in readFromConfig can parse them
      // back.
      nodeDefReinf.forcePath(ItConfig._NodetxtcolFrom).value = _from.toStringCfg();
      nodeDefReinf.forcePath(ItConfig._NodetxtcolTo).value = to.toStringCfg();
      nodeDefReinf.forcePath(ItConfig._NodeReinfType).value = reinfType;
    }
  }

  /// <summary>
  /// Default reinforcement types of the slab (area reinforcement) sorted by slab thickness
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class ItDefReinfTypesSlab
  {
    public List<ItDefReinfType> defReinfTypeSlabArea { get; set; }
    public ItDefReinfTypesSlab()
    {
      defReinfTypeSlabArea = new List<ItDefReinfType>();
    }

    public void readFromConfig(ItCfgNode nodeDefReinfTypes)
    {
      // The setter is public, so the list can be null here; the extension readFromConfig clears it
      // again anyway.
      if (defReinfTypeSlabArea == null)
        defReinfTypeSlabArea = new List<ItDefReinfType>();
      else
        defReinfTypeSlabArea.Clear();

      ItCfgNode nodeAreaReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.AreaReinfSlab)];
      // If the subnode is missing, the extension method returns with the list empty.
      defReinfTypeSlabArea.readFromConfig(nodeAreaReinf);
    }

    public void writeToConfig(ItCfgNode nodeDefReinfTypes)
    {
      ItCfgNode nodeAreaReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.AreaReinfSlab)];
      defReinfTypeSlabArea.writeToConfig(nodeAreaReinf);
    }
  }

  /// <summary>
  /// Default reinforcement types of the wall sorted by wall thickness
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class ItDefReinfTypesWall
  {
    [System.Runtime.Serialization.DataMember]
    public List<ItDefReinfType> defReinfTypeWallArea { get; set; }

    [System.Runtime.Serialization.DataMember]
    public List<ItDefReinfType> defReinfTypeWallEdge { get; set; }

    [System.Runtime.Serialization.DataMember]
    public List<ItDefReinfType> defReinfTypeDoor { get; set; }

    [System.Runtime.Serialization.DataMember]
    public List<ItDefReinfType> defReinfTypeWindowOpening { get; set; }

    [System.Runtime.Serialization.DataMember]
    public List<ItDefReinfType> defReinfTypeLintel { get; set; }

    public ItDefReinfTypesWall()
    {
      defReinfTypeWallArea = new List<ItDefReinfType>();
      defReinfTypeWallEdge = new List<ItDefReinfType>();
      defReinfTypeDoor = new List<ItDefReinfType>();
      defReinfTypeWindowOpening = new List<ItDefReinfType>();
      defReinfTypeLintel = new List<ItDefReinfType>();
    }

    /// <summary>
    /// Handles five lists in the same way: each is reset and then filled from the subnode of its
    /// own ReinforcementType, and a missing subnode leaves that list empty.
    /// </summary>
    public void readFromConfig(ItCfgNode nodeDefReinfTypes)
    {
      if (defReinfTypeWallArea == null)
        defReinfTypeWallArea = new List<ItDefReinfType>();
      else
        defReinfTypeWallArea.Clear();

      ItCfgNode nodeAreaReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.AreaReinfWall)];
      defReinfTypeWallArea.readFromConfig(nodeAreaReinf);

      if (defReinfTypeWallEdge == null)
        defReinfTypeWallEdge = new List<ItDefReinfType>();
      else
        defReinfTypeWallEdge.Clear();

      ItCfgNode nodeEdgeReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.EdgeReinfWall)];
      defReinfTypeWallEdge.readFromConfig(nodeEdgeReinf);

      if (defReinfTypeDoor == null)
        defReinfTypeDoor = new List<ItDefReinfType>();
      else
        defReinfTypeDoor.Clear();

      ItCfgNode nodeDoorReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.DoorReinf)];
      defReinfTypeDoor.readFromConfig(nodeDoorReinf);

      if (defReinfTypeWindowOpening == null)
        defReinfTypeWindowOpening = new List<ItDefReinfType>();
      else
        defReinfTypeWindowOpening.Clear();

      ItCfgNode nodeOpeningReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.OpeningReinf)];
      defReinfTypeWindowOpening.readFromConfig(nodeOpeningReinf);

      if (defReinfTypeLintel == null)
        defReinfTypeLintel = new List<ItDefReinfType>();
      else
        defReinfTypeLintel.Clear();

      ItCfgNode nodeLintelReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.LintelReinf)];
      defReinfTypeLintel.readFromConfig(nodeLintelReinf);
    }

    /// <summary>
    /// write to config
    /// </summary>
    public void writeToConfig(ItCfgNode nodeDefReinfTypes)
    {
      // Unlike the slab class, each list is written only when its subnode already exists;
      // otherwise that list is skipped.
      ItCfgNode nodeAreaReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.AreaReinfWall)];
      if (nodeAreaReinf != null)
        defReinfTypeWallArea.writeToConfig(nodeAreaReinf);

      ItCfgNode nodeEdgeReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.EdgeReinfWall)];
      if (nodeEdgeReinf != null)
        defReinfTypeWallEdge.writeToConfig(nodeEdgeReinf);

      ItCfgNode nodeDoorReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.DoorReinf)];
      if (nodeDoorReinf != null)
        defReinfTypeDoor.writeToConfig(nodeDoorReinf);

      ItCfgNode nodeOpeningReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.OpeningReinf)];
      if (nodeOpeningReinf != null)
        defReinfTypeWindowOpening.writeToConfig(nodeOpeningReinf);

      ItCfgNode nodeLintelReinf = nodeDefReinfTypes[ItConfig.getSubPathDefReinfTypes(ReinforcementType.LintelReinf)];
      if (nodeLintelReinf != null)
        defReinfTypeLintel.writeToConfig(nodeLintelReinf);
    }

  }

  public static class ItListDefReinfTypeExtensions
  {
    public static void readFromConfig(this List<ItDefReinfType> listDefReinfTypes, ItCfgNode nodeDefReinfTypes)
    {
      // Clears before the null check, so a missing node still leaves an empty list rather than
      // stale entries.
      listDefReinfTypes.Clear();

      if (nodeDefReinfTypes.isNull())
        return;

      // Entries keep the order of the config children, which is the order getReinfType scans them.
      var refReinfs = nodeDefReinfTypes.getNamedChildren("DefReinfType");
      foreach (var refReinf in refReinfs)
      {
        ItDefReinfType defReinfType = new ItDefReinfType();
        defReinfType.readFromConfig(refReinf);
        listDefReinfTypes.Add(defReinfType);
      }
    }

    public static void writeToConfig(this List<ItDefReinfType> listDefReinfTypes, ItCfgNode nodeDefReinfTypes)
    {
      // Deletes every existing "DefReinfType" child first, so the write replaces the stored list
      // instead of adding to it.
      List<ItCfgNode> listDefReinfNodes = nodeDefReinfTypes.getNamedChildren("DefReinfType") as List<ItCfgNode>;
      for (int i = listDefReinfNodes.Count - 1; i >= 0; --i)
        listDefReinfNodes[i].remove();

      foreach (var defReinfType in listDefReinfTypes)
      {
        // write the reinf type into the config
        ItConfig.addDefaultReinfType(nodeDefReinfTypes, defReinfType._from, defReinfType.to, defReinfType.reinfType);
      }
    }

    /// <summary>
    /// Returns false when no range contains dValue; otherwise returns the result of loading the
    /// named type. For example, with ranges [0, 0.2) and [0.2, 0.4), the value 0.25 matches the
    /// second range and loads its type.
    /// </summary>
    public static bool getReinfType(this List<ItDefReinfType> listDefReinfTypes, double dValue, ItCfgNode nodeReinfTypes, ItReinfType reinfType)
    {
      foreach (var defReinfType in listDefReinfTypes)
      {
        // The first matching range wins, so if ranges overlap, the earlier entry takes priority.
        if (dValue.Ge(defReinfType._from) && dValue.Lt(defReinfType.to))
          return reinfType.readFromConfig(defReinfType.reinfType, nodeReinfTypes);
      }
      return false;
    }
  }
}
