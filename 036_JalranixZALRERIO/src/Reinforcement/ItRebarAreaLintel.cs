/*
 * Holds the bar type, bar count and end excess for lintel bars and builds a single rebar set along
 * a lintel. Settings pass through DataContract serialization or readFromConfig/writeToConfig, and
 * init resets them to empty and zero. The caller must set reinfHost first, since createIrons reads
 * the host part, wall and structural element from it before placing bars in the wall's coordinate
 * system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Boolean = System.Boolean;
using Double = System.Double;
using String = System.String;

namespace Jalranix.ZALRERIO.Reinforcement
{
  [System.Runtime.Serialization.DataContractAttribute()]
  public class ItRebarAreaLintel : System.Runtime.Serialization.IExtensibleDataObject
  {
    private const string _NodeRebarBarType = @"RebarBarType";
    private const string _NodeNumber = @"Number";
    private const string _NodeExcess = @"Excess";

    [System.Runtime.Serialization.DataMemberAttribute()]
    public String ironType { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Int32 number { get; set; }
    [System.Runtime.Serialization.DataMemberAttribute()]
    public Double excess { get; set; }
    /// <summary>
    /// Write-only from outside; createIrons reads it, so it must be assigned before that call.
    /// </summary>
    [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
    public HostStrategy.ReinfHost reinfHost
    {
      private get;
      set;
    }

    public ItRebarAreaLintel()
    {
      init();
    }
    public ItRebarAreaLintel(ItRebarAreaLintel rebarAreaLintel)
      :
      this()
    {
      copyFrom(rebarAreaLintel);
    }
    public ItRebarAreaLintel(String sIronType,
                             Int32 iNumber,
                             Double dExcess)
      :
      this()
    {
      ironType = sIronType;
      number = iNumber;
      excess = dExcess;
    }

    public Boolean copyFrom(ItRebarAreaLintel rebarArea)
    {
      // A null source resets all three values to empty and zero and returns false.
      if (rebarArea == null)
      {
        init();
        return false;
      }

      ironType = rebarArea.ironType;
      number = rebarArea.number;
      excess = rebarArea.excess;
      return true;
    }

    private void init()
    {
      ironType = String.Empty;
      number = 0;
      excess = 0.0;
    }

    /// <summary>
    /// Enum-free parsing: Int32.Parse throws when the stored count is not an integer.
    /// </summary>
    public Boolean readFromConfig(ItCfgNode node)
    {
      if (node == null)
        return (false);

      ironType = node[_NodeRebarBarType].value;
      number = Int32.Parse(node[_NodeNumber].value);
      excess = node[_NodeExcess].value.asDoubleCfg();

      return (true);
    }

    public Boolean writeToConfig(ItCfgNode node)
    {
      if (node == null)
        return (false);

      // Unlike the area class, a null bar type name is written as is.
      node.appendChild(_NodeRebarBarType).value = ironType;

      node.appendChild(_NodeNumber).value = number.ToString();
      node.appendChild(_NodeExcess).value = excess.toStringCfg();

      return (true);
    }

    public IEnumerable<ElementId> createIrons(ItGeBoundBlock3d lintelExtents,
                                              ItGeBoundBlock3d openExtents,
                                              ItGeBoundBlock3d wallExtents,
                                              ItGePolyline2d wallContour,
                                              Double dCover,
                                              Boolean bBottom,
                                              Double dDiameterStirrup,
                                              AssemblyInstance assembly = null)
    {
      var part = reinfHost.GetRebarHost(ShellType.ReinforcementHost);
      var wall = reinfHost.StructuralElementOwner as Wall;
      var structElem = reinfHost.StructuralElement;

      // Returns no ids when the host has no wall owner or no host part, or when the bar type name
      // finds nothing.
      if (wall.isNull() || part.isNull())
        return (Enumerable.Empty<ElementId>());

      var barType = wall.Document.getBarType(ironType);
      if (barType == null)
        return (Enumerable.Empty<ElementId>());

      var ecs = wall.ecs(false);

      // Points are built in wall coordinates, then moved into the model. The bar runs past the
      // lintel by excess at both ends: lintel x from 0 to 2 with excess 0.3 gives -0.3 to 2.3. It
      // starts one stirrup diameter inside the lintel's y minimum and one above its bottom.
      var p1 = new ItGePoint3d(lintelExtents.minPoint.x - excess,
        lintelExtents.minPoint.y + dDiameterStirrup,
        lintelExtents.minPoint.z + dDiameterStirrup);
      // For a top layer the bars sit one stirrup diameter below the lintel's top instead.
      if (!bBottom)
        p1.z = lintelExtents.maxPoint.z - dDiameterStirrup;
      var p2 = new ItGePoint3d(lintelExtents.maxPoint.x + excess, p1.y, p1.z);

      p1.transformBy(ecs);
      p2.transformBy(ecs);

      var norm = ItGeVector3d.kYAxis;
      norm.transformBy(ecs);

      // Lintel width less one stirrup diameter on each side; y from 0 to 0.25 with stirrup 0.01
      // gives 0.23, along the norm direction.
      var diameter = lintelExtents.maxPoint.y - lintelExtents.minPoint.y - 2 * dDiameterStirrup;

      var rebar = ItReinfType.createRebar(part, structElem, barType, p1, p2, norm, number,
        diameter, true, true, true, ReinforcementType.LintelReinf);

      if (rebar.isNull())
        return (Enumerable.Empty<ElementId>());

      // The new rebar joins the assembly only when one is given.
      if (assembly != null){
        assembly.AddMemberIds(new List<ElementId>{rebar.Id});
      }
      return new List<ElementId> {rebar.Id};
    }

    public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

    /// <summary>
    /// Deserialization skips constructors, so init gives the three values their defaults first.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
    {
      init();
    }
  }
}
