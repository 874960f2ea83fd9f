using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.Reinforcement
{
  /// <summary>
  /// Limits for producing welded wire meshes, stored as one named child node under a parent node of
  /// CFS types. Lengths are kept in feet; the defaults are written in meters and converted.
  /// </summary>
  public class CFSConstraints
  {
    #region Serialization
    [System.Runtime.Serialization.DataMember]
    public string Name { get; set; }
    #endregion

    #region Config reading and writing

    /// <summary>
    /// Write data to config
    /// </summary>
    public ItCfgNode WriteTo(ItCfgNode cfsNodeTypes)
    {
      // A null parent gives null rather than an exception, so callers have to check the result.
      if (cfsNodeTypes.isNull())
        return null;

      // Entries are matched by Name, so a nameless instance could not be found again on the next
      // write.
      if (Name.isNull())
        throw new System.NullReferenceException("ItCFSConstraints not initialized; default values used.");

      ItCfgNode listCFSNode = null;

      // Writing again under the same name overwrites the first matching child, so it does not add
      // a duplicate.
      var children_with_name = cfsNodeTypes.children().Where(child => child["Name"].value == Name);
      if (children_with_name.any())
        listCFSNode = children_with_name.First();
      else
      {
        var numChildren = cfsNodeTypes.childCount;
        // The new node is named from the child count plus one. For example, with 3 children the
        // name is "NodeCFSTypeName4". Nodes that were removed earlier can make this name repeat an
        // existing one.
        listCFSNode = cfsNodeTypes.appendChild(_NodeCFSTypeName + (numChildren + 1).ToString());
        if (listCFSNode.isNull())
          return null;
      }

      // forcePath creates any key that is missing, so a node left over from an older layout gets
      // all the fields.
      listCFSNode.forcePath("Name").value = Name;
      listCFSNode.forcePath("WidthMax").valueAsDouble = WidthMax;
      listCFSNode.forcePath("WidthMin").valueAsDouble = WidthMin;
      listCFSNode.forcePath("LengthMax").valueAsDouble = LengthMax;
      listCFSNode.forcePath("LengthMin").valueAsDouble = LengthMin;
      listCFSNode.forcePath("LengthWiresMax").valueAsDouble = LengthWiresMax;
      listCFSNode.forcePath("LengthWiresMin").valueAsDouble = LengthWiresMin;
      listCFSNode.forcePath("SpacingXDir").valueAsDouble = SpacingXDir;
      listCFSNode.forcePath("SpacingYDir").valueAsDouble = SpacingYDir;
      listCFSNode.forcePath("WPointDiameter").valueAsDouble = WPointDiameter;
      listCFSNode.forcePath("OverlappingBar").valueAsDouble = OverlappingBar;
      listCFSNode.forcePath("TwoWPointsPerWire").valueAsBool = TwoWPointsPerWire;

      // Diameters are joined into one string with the local separator. ReadFrom splits on each
      // character of that separator.
      listCFSNode.forcePath("Diameters").value = string.Join(ItConstants.LocalStringSeparator, Diameters.Select(d => d.toStringCfg()));
      // This returns the parent node, not the entry that was written.
      return cfsNodeTypes;
    }

    /// <summary>
    /// Read data from config
    /// </summary>
    public bool ReadFrom(ItCfgNode cfsNodeRule)
    {
      if (cfsNodeRule.isNull())
        return false;

      // A node with no children is treated as absent, and every current value is kept.
      if (cfsNodeRule.childCount == 0)
        return false;

      this.Name = cfsNodeRule["Name"].value;
      this.WidthMax = cfsNodeRule["WidthMax"].valueAsDouble;
      this.WidthMin = cfsNodeRule["WidthMin"].valueAsDouble;
      this.LengthMax = cfsNodeRule["LengthMax"].valueAsDouble;
      this.LengthMin = cfsNodeRule["LengthMin"].valueAsDouble;
      this.LengthWiresMax = cfsNodeRule["LengthWiresMax"].valueAsDouble;
      this.LengthWiresMin = cfsNodeRule["LengthWiresMin"].valueAsDouble;
      this.SpacingXDir = cfsNodeRule["SpacingXDir"].valueAsDouble;
      this.SpacingYDir = cfsNodeRule["SpacingYDir"].valueAsDouble;
      this.WPointDiameter = cfsNodeRule["WPointDiameter"].valueAsDouble;
      this.OverlappingBar = cfsNodeRule["OverlappingBar"].valueAsDouble;
      this.TwoWPointsPerWire = cfsNodeRule["TwoWPointsPerWire"].valueAsBool;

      // Diameters are rebuilt from scratch, so an empty or missing entry leaves the list empty.
      Diameters.Clear();

      string diametersString = cfsNodeRule["Diameters"].value;
      var strDiameters = diametersString.Split(ItConstants.LocalStringSeparator.ToCharArray());
      foreach (var strDiam in strDiameters)
      {
        // Empty pieces from doubled or trailing separators are skipped.
        if (!string.IsNullOrEmpty(strDiam))
        {
          try
          {
            Diameters.Add(strDiam.asDoubleCfg());
          }
          catch
          {
            // An entry that cannot be parsed is dropped and the loop goes on, so the rest of the
            // diameters still load.
            ItDebug.assert(false, "{diam} failed to be parsed into a double. Missing data in config!");
          }
        }
      }

      return true;
    }
    #endregion

    /// <summary>
    /// Prefix for the node names generated in WriteTo.
    /// </summary>
    public static readonly string _NodeCFSTypeName = "NodeCFSTypeName";

    #region Data members
    /// <summary>
    /// CFS max. width, default 3.6 m.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double WidthMax
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(3.6);

    /// <summary>
    /// CFS min. width, default 0.5 m.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double WidthMin
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(0.5);

    /// <summary>
    /// Max. CFS length, default 10 m.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double LengthMax
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(10);

    /// <summary>
    /// Min. CFS length, default 1 m.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double LengthMin
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(1);

    /// <summary>
    /// Min. length of the wires, default 0.365 m.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double LengthWiresMin
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(0.365);

    /// <summary>
    /// Max. length of the wires, default 13 m.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double LengthWiresMax
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(13);

    /// <summary>
    /// all the possible wire diameters
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public List<double> Diameters
    {
      get;
      set;
    } = new List<double>();

    /// <summary>
    /// width of the Kz wires (or y-position), default 50
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double SpacingXDir
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(0.05);

    /// <summary>
    /// distance of the Kz wires to the border, default 50
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double SpacingYDir
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(0.05);

    /// <summary>
    /// width of a wp-point (depending on the wire diameter), default 26
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double WPointDiameter
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(0.026);

    /// <summary>
    /// the wp-point has a dynamic width by the calculation. This doubleelement is used to avoid a wider
    /// width on on e side. default 25
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public double OverlappingBar
    {
      get;
      set;
    } = ItBaseExtensions.MeterToFeet(0.025);

    /// <summary>
    /// whether a wp-point will have 2 installation points per wire / bar, default true
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public bool TwoWPointsPerWire
    {
      get;
      set;
    } = true;

    /// <summary>
    /// This is not written to config or read from it by WriteTo or ReadFrom.
    /// </summary>
    public List<Guid> DisabledRules { get; set; } = new List<Guid>();
    #endregion

    public CFSConstraints()
    {
    }
  }
}
