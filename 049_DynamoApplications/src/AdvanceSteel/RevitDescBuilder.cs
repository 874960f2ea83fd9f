using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;

using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;

using System.Collections.Generic;
using System.Linq;

using RevitServices.Persistence;

namespace Dynamo.Applications.AdvanceSteel
{
  /// <summary>
  /// IDescBuilder interface implementation for Revit command context.
  /// </summary>
  public class RevitDescBuilder : IDescBuilder
  {
    /// <summary>
    /// Method that will build up the input data containers based on user selection for based one or multiple calculation members.
    /// </summary>
    /// <param name="uiDoc"> Revit active document reference. </param>
    /// <param name="elemsIds"> The elements in revit that contain the geometry desired for the StructureData class. </param>
    /// <returns> StructureData which is Air only data container class with Revit Element's geometric info. </returns>
    private static IEnumerable<StructureData> Build(Autodesk.Revit.UI.UIDocument uiDoc, IEnumerable<ElementId> elemsIds)
    {
      // Additional parameters are needed to generate the Steel Element Properties.
      SteelElementProperties.AddFabricationInformationForRevitElements(uiDoc.Document, elemsIds.ToList());

      // Build descriptors.
      var descs = new List<StructureData>();
      foreach (var eId in elemsIds)
      {
        FilerObject obj = RevitAppInteraction.GetFilerObject(uiDoc.Document, new Reference(uiDoc.Document.GetElement(eId)));
        // Only straight beams yield descriptors; other objects and unresolved ids are skipped
        // without notice.
        if (obj != null && obj.IsKindOf(FilerObject.eObjectType.kStraightBeamObj))
        {
          var beamDesc = DescUtils.BuildBaseDescriptor(obj as StraightBeam);
          beamDesc.RevitHandle = eId.ToString();
          // A beam whose section data cannot be read is left out, so the output can be shorter
          // than the input.
          if (AddSectionData(uiDoc, eId, ref beamDesc))
            descs.Add(beamDesc);
        }
      }
      return descs;
    }

    /// <summary>
    /// Generate additional section data to be used in calculation. Section shape, profile and type. This information is mapped to Revit Steel Section Properties.
    /// </summary>
    /// <param name="uiDoc"> Revit document reference. </param>
    /// <param name="eId"> Data source element Id. </param>
    /// <param name="desc"> Inout/Output container. The section data will be added to beam descriptor. </param>
    /// <returns> If successfull, returns true. </returns>
    internal static bool AddSectionData(UIDocument uiDoc, ElementId eId, ref BeamData desc)
    {
      bool bRetCode = false;

      Autodesk.Revit.DB.Structure.StructuralSections.StructuralElementDefinitionData sed;
      // Both a successful section lookup and a family instance are required; sed is only filled
      // when the lookup reports Ok.
      var eResult = Autodesk.Revit.DB.Structure.StructuralSections.StructuralSectionUtils.GetStructuralElementDefinitionData(uiDoc.Document, eId, out sed);
      var famInst = uiDoc.Document.GetElement(eId) as FamilyInstance;
      if (eResult == Autodesk.Revit.DB.Structure.StructuralSections.StructuralSectionErrorCode.Ok && famInst != null)
      {
        desc.SectionShape = sed.Section.StructuralSectionShapeName;
        desc.SectionProfile = famInst.Symbol.FamilyName;
        desc.SectionType = famInst.Symbol.Name;
        bRetCode = true;
      }

      return bRetCode;
    }

    /// <summary>
    /// Method that will build up the input data containers based on user selection for based one or multiple calculation members.
    /// </summary>
    /// <param name="elemIds"> List of the Revit elements Ids to be added as input. </param>
    /// <returns> Returns a list of builded descriptors, each one corresponding a beam from elemsIds({, if the input is proper; otherwise, returns an empty list. </returns>
    public IEnumerable<StructureData> BuildDescriptors(IEnumerable<string> elemIds)
    {
      var uiDoc = RevitServices.Persistence.DocumentManager.Instance.CurrentUIDocument;
      // Every id must be a decimal long; long.Parse throws on any other text when the sequence is
      // enumerated.
      var rvtElemIds = elemIds.Select(elemId => new ElementId(long.Parse(elemId)));
      return Build(uiDoc, rvtElemIds);
    }
  }
}
