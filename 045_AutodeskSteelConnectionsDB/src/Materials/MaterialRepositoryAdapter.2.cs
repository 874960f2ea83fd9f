using System;
using System.Collections.Generic;
using System.Linq;
using ASRepository;
using ASRepository.Criteria;
using System.Windows;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using ASDataObjects.AstorBase;

using Autodesk.AdvanceSteel.CADLink;

using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
#if !ARSPRO
using Autodesk.SteelConnections.Integration;
#else
using Autodesk.SteelConnections.Integration.ASRconArchive;
#endif
using Material = ASDataObjects.AstorBase.Material;


namespace Autodesk.SteelConnectionsDB.Materials
{
  internal class MaterialRepositoryAdapter : IRepository<Material>
  {
    private Dictionary<string, Material> _materials = new Dictionary<string, Material>();

    #region IRepository

    /// <summary>
    /// Some repositories can be significantly less complicated or have to
    /// use ways of implementations that materials and the use of them does not need
    /// then there is no use of contexts as you will see
    /// </summary>
    /// 
    public IRepositoryContext Context
    {
      get { SCAssert.Assert(false, "who wants this?"); return null; }
    }

    public void Add(Material entity)
    {
      SCAssert.Assert(false, "we should not add materials through here");
    }

    public void AddRange(IEnumerable<Material> entity)
    {
      SCAssert.Assert(false, "we should not add materials through here");
    }

    public void Dispose()
    {

    }

    public void Remove(Material entity)
    {
      SCAssert.Assert(false, "we should not remove materials through here");
    }

    public void RemoveRange(IEnumerable<Material> entities)
    {
      SCAssert.Assert(false, "we should not remove materials through here");
    }

    public void SaveChanges()
    {
      SCAssert.Assert(false, "there should be nothing to save about this repository ever");
    }
    #endregion
    #region IReadRepository

    public Material Select(ISingleSelectCriteria<Material> criteria)
    {
      Material retMat = null;

      SingleSelByPropValue<Material, string> propMatch = criteria as SingleSelByPropValue<Material, string>;
      if (propMatch != null)
      {
        SCAssert.Assert("Key" == propMatch.PropName as string, "what are we looking after?");
        if (propMatch.Value != null)
        {
          string propVal = propMatch.Value as string;
          LoadAllRevitMaterialsFromCurrentProject();
          if (_materials.ContainsKey(propVal))
          {
            retMat = _materials[propVal];
          }
          if (null == retMat)
          {
            retMat = FillASMaterialData(propVal);
          }
        }
        else
        {
          SCAssert.Assert(false, "what are we looking after?");
        }

      }

      else
        SCAssert.Assert(false, "complex criteria handling is not impelmented here yet - but is it realy required?");

      return retMat;
    }

    public IQueryable<Material> Select(ICriteria<Material> criteria)
    {
      List<Material> matList = new List<Material>();
      if (criteria is SelByPropValue<Material, string>)
      {
        SelByPropValue<Material, string> propMatch = criteria as SelByPropValue<Material, string>;
        SCAssert.Assert("Key" == propMatch.PropName, "what are we looking after?");
        string propVal = propMatch.Value as string;

        Material retMat = null;
        LoadAllRevitMaterialsFromCurrentProject();
        if (_materials.ContainsKey(propVal))
        {
          retMat = _materials[propVal];
        }
        if (null == retMat)
        {
          retMat = FillASMaterialData(propVal);
        }

        if (null != retMat)
        {
          matList.Add(retMat);
        }
      }
      else if (criteria is SelByPropValue<Material, int>)
      {
        SelByPropValue<Material, int> propMatch = criteria as SelByPropValue<Material, int>;
        SCAssert.Assert("Group" == propMatch.PropName, "what are we looking after?");
        int propVal = (int)propMatch.Value;

        LoadAllRevitMaterialsFromCurrentProject();
        foreach (Material mat in _materials.Values)
        {
          if (mat.Group == propVal)
          {
            matList.Add(mat);
          }
        }

      }
      else if (criteria is SelectAll<Material>)
      {
        SelectAll<Material> propMatch = criteria as SelectAll<Material>;
        LoadAllRevitMaterialsFromCurrentProject();
        matList = _materials.Values.ToList<Material>();
      }
      return matList.AsQueryable<Material>();
    }

    private Material FillASMaterialData(string matKey)
    {
      Material retMat = null;
      using (Autodesk.AdvanceSteel.DocumentManagement.Document doc = DocumentManager.GetCurrentDocument())
      {
        if (null != doc)
        {
          Autodesk.AdvanceSteel.CADLink.Database.Database CADDb = doc.CurrentCADDatabase;
          //enumerate all SteelAttachments
          SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(CADDb);

          if (null != attDoc && null != attDoc.RvtDoc)
          {
            //get elementId from defprovider and material key
            ElementId matId = Autodesk.Revit.DB.Steel.SteelElementProperties.GetRevitMaterialId(attDoc.RvtDoc, matKey);
            Element matElem = attDoc.RvtDoc.GetElement(matId);
            if (matElem == null)
            {
              matElem = attDoc.RvtDoc.GetElement(attDoc.DefProvider.GetDefaultMaterialId(Autodesk.Revit.DB.Steel.GeomObjectType.GeomObjectType_Beam));
            }
            SCAssert.Assert(matElem != null, "Coresponding Revit material to AS one could not be found!");
            if (null != matElem && matElem is Autodesk.Revit.DB.Material)
            {
              retMat = GetASMaterial(attDoc.RvtDoc, matElem as Autodesk.Revit.DB.Material);
            }
          }
          else
          {
            SCAssert.Assert(false, "we are not attached to the cad current database? who asks about material then?");
          }
        }
      }
      return retMat;
    }

    private List<Material> LoadAllRevitMaterialsFromCurrentProject()
    {
      //no need to reload
      if (_materials.Count > 0)
        return _materials.Values.ToList<Material>();

      List<Material> retMatList = new List<Material>();

      using (Autodesk.AdvanceSteel.DocumentManagement.Document doc = DocumentManager.GetCurrentDocument())
      {
        if (null != doc)
        {
          Autodesk.AdvanceSteel.CADLink.Database.Database CADDb = doc.CurrentCADDatabase;
          //enumerate all SteelAttachments
          SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(CADDb);

          if (null != attDoc && null != attDoc.RvtDoc)
          {
            //get all material ids from defprovider
            System.Collections.Generic.ICollection<ElementId> matIdList = attDoc.DefProvider.GetAllRevitMaterialIds();
            foreach (ElementId matId in matIdList)
            {
              Autodesk.Revit.DB.Material revitMat = attDoc.RvtDoc.GetElement(matId) as Autodesk.Revit.DB.Material;
              if (null != revitMat)
              {
                Material asMat = GetASMaterial(attDoc.RvtDoc, revitMat);
                if (null != asMat && !_materials.ContainsKey(asMat.Key))
                {
                  _materials.Add(asMat.Key, asMat);
                  retMatList.Add(asMat);
                }
              }
            }
          }
        }
      }
      return retMatList;
    }

    private Material GetASMaterial(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Material material)
    {
      if (null == doc || null == material)
      {
        return null;
      }

      if (material.StructuralAssetId == ElementId.InvalidElementId)
      {
        return null;
      }

      Autodesk.Revit.DB.PropertySetElement propSetElem = doc.GetElement(material.StructuralAssetId) as Autodesk.Revit.DB.PropertySetElement;
      if (propSetElem == null)
      {
        return null;
      }

      Autodesk.Revit.DB.StructuralAsset structAsset = propSetElem.GetStructuralAsset();
      if (structAsset == null)
      {
        return null;
      }

      Material matObj = new Material();
      matObj.Group = structAsset.StructuralAssetClass == StructuralAssetClass.Metal ? 1 : 2;

      string extMat = SteelElementProperties.GetExternalMaterial(doc, material.Id);
      if (String.IsNullOrEmpty(extMat))
        matObj.Key = material.Id.ToString();
      else
        matObj.Key = extMat;
      matObj.RunName = material.Name;
      matObj.Fu = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(structAsset.MinimumTensileStrength, Autodesk.Revit.DB.UnitTypeId.NewtonsPerSquareMillimeter);
      matObj.Fy = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(structAsset.MinimumYieldStress, Autodesk.Revit.DB.UnitTypeId.NewtonsPerSquareMillimeter);
      matObj.E = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(structAsset.YoungModulus.X, Autodesk.Revit.DB.UnitTypeId.NewtonsPerSquareMillimeter);

      matObj.weight = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(structAsset.Density, Autodesk.Revit.DB.UnitTypeId.KilogramsPerCubicMeter) * 1.0E-9;

      matObj.HatchPattern = String.Empty;

      return matObj;
    }
    #endregion //IReadRepository
  }
}
