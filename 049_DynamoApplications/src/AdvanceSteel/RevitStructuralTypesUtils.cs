/*
 * Builds a list of fabrication standards from the current Revit document, one per family of placed
 * structural columns and framing. GetAvailableFabricationTypes collects those elements, keeps the
 * family instances that IsStructuralSection accepts, and records each family once together with
 * the names of all its types.
 */
using System.Collections.Generic;
using System.Linq;
using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RevitServices.Persistence;

namespace Dynamo.Applications.AdvanceSteel
{
  public class RevitStructuralTypesUtils : IStructuralTypesUtils
  {
    public IList<StructuralFabricationStandard> GetAvailableFabricationTypes()
    {
      const BuiltInCategory structCategory = BuiltInCategory.OST_StructuralColumns;
      const BuiltInCategory structCategory2 = BuiltInCategory.OST_StructuralFraming;

      // The OR filter lets one collector pass return elements of both categories.
      LogicalOrFilter logicalOrFilter =
        new LogicalOrFilter(new ElementCategoryFilter(structCategory), new ElementCategoryFilter(structCategory2));

      var doc = DocumentManager.Instance.CurrentUIDocument.Document;
      IList<Element> elementList =
        new FilteredElementCollector(doc)
          .WherePasses(logicalOrFilter)
          .ToElements();

      List<StructuralFabricationStandard> fabricationStandardList = new List<StructuralFabricationStandard> ();
      foreach (Element element in elementList)
      {
        // Elements that are not family instances are skipped, because the checks below need their
        // symbol and structural type.
        if (!(element is FamilyInstance familyInstance))
          continue;
        // The name lookup keeps one entry per family. The first accepted instance of a family
        // builds the entry, and later instances of the same family add nothing.
        if (IsStructuralSection(familyInstance) &&
            fabricationStandardList.FirstOrDefault(f => f.Name == familyInstance.Symbol.Family.Name) == null)
        {
          StructuralFabricationStandard structuralFabricationStandard =
            new StructuralFabricationStandard {Name = familyInstance.Symbol.Family.Name};

          // This takes every type defined in the family, including types that have no placed
          // instance.
          ICollection<ElementId> types = familyInstance.Symbol.Family.GetFamilySymbolIds();
          foreach (ElementId typeId in types)
          {
            FamilySymbol type = doc.GetElement(typeId) as FamilySymbol;
            if (type != null)
            {
              structuralFabricationStandard.AddType(type.Name);
            }
          }
          fabricationStandardList.Add(structuralFabricationStandard);
        }
      }

      return fabricationStandardList;
    }

    /// <summary>
    /// Accepts beams, columns and braces unless their material is concrete, precast concrete or
    /// wood. For example, a steel brace passes, but a wood beam fails.
    /// </summary>
    internal static bool IsStructuralSection(FamilyInstance familyInstance)
    {
      StructuralMaterialType materialType = familyInstance.StructuralMaterialType;
      StructuralType structuralType = familyInstance.StructuralType;
      
      bool beam = structuralType == StructuralType.Beam;
      bool column = structuralType == StructuralType.Column || StructuralType.Brace == structuralType;

      bool validMaterial = materialType != StructuralMaterialType.Concrete &&
                           materialType != StructuralMaterialType.PrecastConcrete &&
                           materialType != StructuralMaterialType.Wood;
      
      return (beam || column) && validMaterial;
    }
  }
}
