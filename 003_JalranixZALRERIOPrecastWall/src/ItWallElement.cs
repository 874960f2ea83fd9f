/*
 * Serializable per-part wall data holding start and end gaps, which both constructors set to zero,
 * and an edge reinforcement type. setReinforcementTypes looks up the area and edge reinforcement
 * types for a given wall width in the project's wall settings. If the document has no project data
 * yet, it creates and saves it first, then stores both types on the part. checkValidity always
 * succeeds here.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.ProjectData;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallElement : ItBasePart, IItWallBase
  {
    [DataMember]
    public double gapStart { get; set; }
    [DataMember]
    public double gapEnd { get; set; }

    [IgnoreDataMember]
    private ItReinfTypeWallEdge m_edgeReinforcementType;

    [DataMember]
    public ItReinfTypeWallEdge reinfTypeEdge
    {
      get
      {
        return m_edgeReinforcementType;
      }
      set
      {
        // Unlike the assembly setters, null is accepted and clears the type; any other value is
        // copied rather than kept by reference.
        if (value == null)
        {
          m_edgeReinforcementType = null;
          return;
        }
        m_edgeReinforcementType = new ItReinfTypeWallEdge();
        m_edgeReinforcementType.copyFrom(value);
      }
    }
    public ItWallElement() : base()
    {
      gapStart = 0.0;
      gapEnd = 0.0;
      partExtents = null;
      m_edgeReinforcementType = null;
    }
    public ItWallElement(ProductType productType) : base(productType)
    {
      gapStart = 0.0;
      gapEnd = 0.0;
      partExtents = null;
      m_edgeReinforcementType = null;
    }

    public override ValidityResult checkValidity(RevitElement<Part> part, bool bTestWeight = true)
    {
      return ValidityResult.Success;//parttype is aready checked, thats the same for all walls
    }

    public void setReinforcementTypes(Document doc, double dWallWidth)
    {
      ItProjectData itProj = doc.ProjectInformation.load<ItProjectData>();
      if (itProj == null)
      {
        itProj = ItProjectData.Instance(doc);
        doc.ProjectInformation.save(itProj);
      }
      else
      {
        // Loaded project data gets the current document attached before its settings are read.
        itProj.doc = doc;
      }

      ItReinfTypeAreaWall areaReinfType = null;
      ItReinfTypeWallEdge edgeReinfType = null;
      ItProjDataWall itSettings = itProj.getProjData(productType) as ItProjDataWall;
      if (itSettings != null)
      {
        itSettings.getWallAreaReinfType(dWallWidth, out areaReinfType);
        itSettings.getWallEdgeReinfType(dWallWidth, out edgeReinfType);
      }

      // When no wall settings exist for the product type, both types become null and earlier
      // values are cleared.
      reinfTypeArea = areaReinfType;
      reinfTypeEdge = edgeReinfType;
    }

    public override void convertPartData(ItBase elementData)
    {
      base.convertPartData(elementData);
    }
  }
}
