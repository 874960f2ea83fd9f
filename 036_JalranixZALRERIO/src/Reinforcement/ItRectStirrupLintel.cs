/*
 * Holds the settings for one run of rectangular lintel stirrups (bar type name, shape name, four
 * shape parameter names and spacing) and turns them into Revit rebar. Values arrive through the
 * constructors, copyFrom, readFromConfig or data-contract deserialization, and each path runs init
 * first so profileParam starts with four slots. writeToConfig stores the same values under the
 * node names that readFromConfig reads. createStirrups needs reinfHost set beforehand; it resolves
 * the bar type and shape from the wall's document, spreads the stirrups evenly along the lintel's
 * x extent and passes one rebar set to ItReinfType.createRebar, optionally adding it to an
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Reinforcement.HostStrategy;

namespace Jalranix.ZALRERIO.Reinforcement {
  [DataContract]
  public class ItRectStirrupLintel : IExtensibleDataObject
  {
    private const string _NodeRebarBarType = "RebarBarType";
    private const string _NodeDistanceStirrup = "DistanceStirrup";
    private const string _NodeStirrupProfile = "StirrupProfile";
    /// <summary>
    /// Used with a suffix 1 to 4, one child node per shape parameter.
    /// </summary>
    private const string _NodeProfilParameter = "ProfilParameter";

    [DataMember]
    public string ironType { get; set; }
    [DataMember]
    public string stirrupProfile { get; set; }
    [DataMember]
    public string[] profileParam { get; set; }
    [DataMember]
    public double distanceStirrups { get; set; }
    /// <summary>
    /// Not serialized, so it must be assigned after deserialization and before createStirrups is
    /// called.
    /// </summary>
    [IgnoreDataMember]
    public ReinfHost reinfHost { get; set; }

    /// <summary>
    /// Constructors
    /// </summary> 
    public ItRectStirrupLintel()
    { init(); }

    public ItRectStirrupLintel(ItRectStirrupLintel rectStirrupLintel)
    {
      init();
      copyFrom(rectStirrupLintel);
    }

    public ItRectStirrupLintel(string sIronType, double dDistance, string sStirrupProfile, string sProfileParam1, 
                               string sProfileParam2, string sProfileParam3 , string sProfileParam4)
    { 
      init();
      
      ironType        = sIronType;
      stirrupProfile  = sStirrupProfile;
      distanceStirrups    = dDistance;
      profileParam[0] = sProfileParam1;
      profileParam[1] = sProfileParam2;
      profileParam[2] = sProfileParam3;
      profileParam[3] = sProfileParam4;
    
    }

    public bool copyFrom(ItRectStirrupLintel rechteckBuegel)
    {
      // A null source resets this object to its defaults and reports false instead of leaving the
      // old values.
      if(rechteckBuegel == null)
      {
        init();
        return false;
      }

      ironType        = rechteckBuegel.ironType;
      stirrupProfile  = rechteckBuegel.stirrupProfile;
      distanceStirrups    = rechteckBuegel.distanceStirrups;
      for(Int32 i=0; i<4; i++)
      {
        profileParam[i] = rechteckBuegel.profileParam[i];
      }
      return true;
    }

    /// <summary>
    /// Initialises all properties    
    /// </summary>
    private void init()
    {
      ironType = string.Empty;
      stirrupProfile = string.Empty;
      distanceStirrups = 0;
      profileParam = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
    }

    /// <summary>
    /// Read information from Config-Node
    /// </summary>
    /// <param name="node">ItCfgNode is Input</param>    
    public bool readFromConfig(ItCfgNode node)
    {
      if(node == null)
      {
        return false;
      }

      // Each key is read without a presence check.
      ironType       = node[_NodeRebarBarType].value;
      distanceStirrups   = node[_NodeDistanceStirrup].value.asDoubleCfg();
      stirrupProfile = node[_NodeStirrupProfile].value;

      for(Int32 i=0; i<4; i++)
      {
        profileParam[i] = node[_NodeProfilParameter + (i + 1).ToString()].value;
      }
      return true;
    }

    /// <summary>
    /// Wite information to Config-Node
    /// </summary>
    /// <param name="node">ItCfgNode is Output</param>    
    public bool writeToConfig(ItCfgNode node)
    {
      if (node == null)
      {
        return false;
      }

      node.appendChild(_NodeRebarBarType).value       = ironType;
      node.appendChild(_NodeDistanceStirrup).value        = distanceStirrups.toStringCfg();
      node.appendChild(_NodeStirrupProfile).value     = stirrupProfile;

      for(Int32 i=0; i<4; i++)
      {
        node.appendChild(_NodeProfilParameter + (i + 1).ToString()).value = profileParam[i];
      }
      return true;
    }

    /// <summary>
    /// Create all ItRectStirrupLintel in curr. Lintel
    /// </summary>
    public IEnumerable<ElementId> createStirrups(ItGeBoundBlock3d lintelExtents, ItGeBoundBlock3d openExtents,
                                                 ItGeBoundBlock3d wallExtents, ItGePolyline2d wallContour, Double dCover, 
                                                 out Double dDiameterStirrups, AssemblyInstance assembly = null )
    {
      // Stays 0 if the method stops before the bar type is found, but keeps the bar diameter if
      // only the shape lookup fails.
      dDiameterStirrups = 0;

      var pHost = reinfHost.GetRebarHost(ShellType.Interior);
      var wallHost = reinfHost.StructuralElementOwner as Wall;
      var hostElement = reinfHost.StructuralElement as Element;

      // Both an interior rebar host and a Wall owner are needed, because the wall supplies the
      // document and the coordinate system.
      if (pHost.isNull() || wallHost.isNull())
      {
        return Enumerable.Empty<ElementId>();
      }

      if(distanceStirrups.Le(0, -1))
      {
        return Enumerable.Empty<ElementId>();
      }

      var pIronType = wallHost.Document.getBarType(ironType);
      if(pIronType == null)
      {
        return Enumerable.Empty<ElementId>();
      }

      dDiameterStirrups = pIronType.BarModelDiameter;
      var pRebarShape = wallHost.Document.getRebarShape(stirrupProfile);
      if(pRebarShape == null)
      {
        return Enumerable.Empty<ElementId>();
      }

      // Example: an x extent of 1.2 with a 0.01 bar gives 1.19; at spacing 0.15 that is 7.9333, so
      // there are 8 stirrups and the offset is (1.19 - 1.05) / 2 = 0.07 at each end.
      var dLengthStirrups     =   lintelExtents.maxPoint.x - lintelExtents.minPoint.x - pIronType.BarModelDiameter;
      // Rounding to five decimals lets a length that is an exact multiple of the spacing, but
      // lands just below it through floating error, still get its last stirrup.
      var dStirrupCount   =   Math.Round(dLengthStirrups / distanceStirrups, 5);
      var nStirrupCount   =   (Int32)Math.Floor(dStirrupCount) + 1;
      var dOffset         =   (dLengthStirrups - (nStirrupCount - 1) * distanceStirrups) / 2;

      var dow             =   lintelExtents.maxPoint.y - lintelExtents.minPoint.y;
      var dop             =   lintelExtents.maxPoint.z - lintelExtents.minPoint.z;

      var ecs             =   wallHost.ecs(false);
      var sp              =   new ItGePoint3d(lintelExtents.minPoint);
          // The centring offset is applied in lintel-local x before the point is moved into wall
          // coordinates.
          sp.x            +=  dOffset;
          sp.transformBy(ecs);

      var n1              =   ItGeVector3d.kYAxis;
          n1.transformBy(ecs);
      var n2              =   ItGeVector3d.kZAxis;
          n2.transformBy(ecs);
      // This equals (n - 1) * spacing + bar diameter, so in the example it is 1.2 - 0.14 = 1.06.
      var dLength         =   lintelExtents.maxPoint.x - lintelExtents.minPoint.x - 2 * dOffset;
      var paramList       =   new List<string>();
      var pointList       =   new List<Double>();

      for (Int32 i = 0; i < 4; i++)
      {
        paramList.Add(profileParam[i]);
        if (i == 0 || i == 2)
        {
          pointList.Add(dow);
        }
        else
        {
          pointList.Add(dop);
        }
      }

      var pRebarIt        =   ItReinfType.createRebar(pHost, hostElement, ecs, pIronType, pRebarShape, sp, n1, n2, nStirrupCount, dLength, true, true, true, ReinforcementType.LintelReinf, paramList, pointList);
      if (pRebarIt == null)
      {
        return Enumerable.Empty<ElementId>();
      }
      if(assembly != null)
      {
        assembly.AddMemberIds(new List<ElementId>() {pRebarIt.Id});
      }
      return new List<ElementId>() { pRebarIt.Id };       
    }
    public ExtensionDataObject ExtensionData { get; set; }
    /// <summary>
    /// DataContractSerializer does not run constructors, so init supplies the four-slot array and
    /// defaults for any members missing from the stream.
    /// </summary>
    [OnDeserializing]
    private void onDeserializing(StreamingContext context)
    {
      init();
    }
  }
}
