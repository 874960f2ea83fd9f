/*
 * Assembly data that also records the girders created for the wall, each as a triple of doubles,
 * together with a top distance taken from the offset area.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallAssemblyML : ItWallAssemblyLF
  {
    public ItWallAssemblyML()
      : base()
    { }

    public ItWallAssemblyML(ProductType productType)
      : base(productType)
    { }

    [IgnoreDataMember]
    private List<Tuple<double, double, double>> m_girderPositions = new List<Tuple<double, double, double>>();

    [DataMember]
    public List<Tuple<double, double, double>> girderPositions
    {
      get
      {
        return m_girderPositions ?? (m_girderPositions = new List<Tuple<double, double, double>>());
      }
      // Copies the given items into the existing list instead of keeping the passed list, so the
      // caller's list stays separate from the stored one.
      set
      {
        girderPositions.Clear();
        girderPositions.AddRange(value);
      }
    }

    [DataMember]
    public double girderTopDistance { get; set; }

    public override void writeGirderData(List<Tuple<double, double, double>> createdGirders, ItOffsetArea offsetArea)
    {
      girderPositions = createdGirders;
      // The top distance is the offset area's value for OffsetArea.Up.
      girderTopDistance = offsetArea[OffsetArea.Up];
    }
  }
}
