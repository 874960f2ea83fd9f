using ASDataObjects.AstorBase;
using ASRepository;
using ASRepository.Criteria;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using System.Collections.Generic;
using System.Linq;
using UnitUtils = Autodesk.Revit.DB.UnitUtils;
using Material = ASDataObjects.AstorBase.Material;
using Document = Autodesk.AdvanceSteel.DocumentManagement.Document;

namespace Autodesk.SteelConnectionsDB.Materials
{
    /// <summary>
    /// This repository is being used in Debug in a live Revit Advance Steel. Must be used carefully as no Tran - Additions just for AS database detection.
    /// No Insertion in any databases.
    /// </summary>
    class MaterialRepositoryAdapter : IRepository<Material>
    {
        /// <summary>
        /// There is no repository context here; callers always get null after the assert.
        /// </summary>
        public IRepositoryContext Context
        {
            get
            {
                SCAssert.Assert(false, "who wants this?");
                return null;
            }
        }

        /// <summary>
        /// All write operations only assert and change nothing, so the repository stays read-only.
        /// </summary>
        public void Add(Material entity)
        {
            SCAssert.Assert(false,"we should not add materials through here");
        }

        public void AddRange(IEnumerable<Material> entity)
        {
            SCAssert.Assert(false,"we should not add materials through here");
        }

        public void Dispose()
        {
            // nothing to dispose yet
        }

        public void Remove(Material entity)
        {
            SCAssert.Assert(false,"we should not remove materials through here");
        }

        public void RemoveRange(IEnumerable<Material> entities)
        {
            SCAssert.Assert(false, "we should not remove materials through here");
        }

        /// <summary>
        /// Nothing is ever written, so there is nothing to save.
        /// </summary>
        public void SaveChanges()
        {
            SCAssert.Assert(false, "there should be nothing to save about this repository ever");
        }

        /// <summary>
        /// Only a string value on "Key" is handled. A null key or any other criteria type returns
        /// null after the assert.
        /// </summary>
        public Material Select(ISingleSelectCriteria<Material> criteria)
        {
            Material result = null;
            if (criteria is SingleSelByPropValue<Material, string>)
            {
                SingleSelByPropValue<Material, string> sel = criteria as SingleSelByPropValue<Material, string>;
                SCAssert.Assert("Key" == sel.PropName as string,"what are we looking after?");

                if (sel.Value != null)
                {
                    string matKey = sel.Value;
                    // The cache is filled on the first call and reused afterwards.
                    LoadAllRevitMaterialsFromCurrentProject();
                    if (_materials.ContainsKey(matKey))
                    {
                        result = _materials[matKey];
                    }
                    if (result == null)
                    {
                        // A key missing from the cache is still resolved through Revit. When no
                        // element matches, this may return the default beam material, so the
                        // returned Key can differ from the one asked for.
                        result = FillASMaterialData(matKey);
                    }
                }
                else
                {
                    SCAssert.Assert(false, "what are we looking after?");
                }
            }
            else
            {
                SCAssert.Assert(false, "complex criteria handling is not impelmented here yet - but is it realy required?");
            }

            return result;
        }

        /// <summary>
        /// A key selection yields zero or one item. A group selection filters the cached materials
        /// by Group (1 metal, 2 other). SelectAll returns every cached material. Any other criteria
        /// give an empty result.
        /// </summary>
        public IQueryable<Material> Select(ICriteria<Material> criteria)
        {
            List<Material> results = new List<Material>();

            if (criteria is SelByPropValue<Material, string>)
            {
                SelByPropValue<Material, string> sel = criteria as SelByPropValue<Material, string>;
                SCAssert.Assert("Key" == sel.PropName,"what are we looking after?");

                // The value must not be null here, since Dictionary lookups throw on a null key.
                string matKey = sel.Value;
                Material mat = null;
                LoadAllRevitMaterialsFromCurrentProject();
                if (_materials.ContainsKey(matKey))
                {
                    mat = _materials[matKey];
                }
                if (mat == null)
                {
                    mat = FillASMaterialData(matKey);
                }
                if (mat != null)
                {
                    results.Add(mat);
                }
            }
            else
            if (criteria is SelByPropValue<Material, int>)
            {
                SelByPropValue<Material, int> sel = criteria as SelByPropValue<Material, int>;
                SCAssert.Assert("Group" == sel.PropName, "what are we looking after?");

                int matGroup = sel.Value;
                LoadAllRevitMaterialsFromCurrentProject();

                foreach (Material mat in _materials.Values)
                {
                    if (mat.Group == matGroup)
                    {
                        results.Add(mat);
                    }
                }
            }
            else if (criteria is SelectAll<Material>)
            {
                LoadAllRevitMaterialsFromCurrentProject();

                // This is a new list, so callers can change it without touching the cache.
                results = _materials.Values.ToList();
            }

            return results.AsQueryable();
        }

        /// <summary>
        /// The cache is keyed by Material.Key, which is the external material name or the Revit
        /// element id text. It lives as long as this adapter.
        /// </summary>
        Dictionary<string,Material> _materials = new Dictionary<string, Material>();

        /// <summary>
        /// Based on the Revit-Side completely defined material keys will fill the data for an Advance Style Material.
        /// </summary>
        /// <param name="matKey">The revit material key. can never be null or empty.</param>
        /// <returns>The  result can be null if no valid material is found. Doesn't create new materials if non is found.</returns>
        private Material FillASMaterialData(string matKey)
        {
            Material result = null;
            // The Revit document is reached only through the attachments of the current CAD
            // database. Without a document or attachment the result stays null.
            using (Document doc = DocumentManager.GetCurrentDocument())
            {
                // NOTE:
                // we have a valid document when a drawing is open
                // also we have a valid document when we insert a custom part or isocut body
                // In those situations the attachments must be OK so a Autodesk.AdvanceSteel.CADLink.Database.DatabaseException
                // exception thrown will be pinned down to something having to do with a active edited part / body.
                // We also half to recheck the AS API calls we make periodically to ensure there we did not stumble apon a bug 
                // (wich we did in AS 2016 for example)
                if (null != doc)
                {
                    Autodesk.AdvanceSteel.CADLink.Database.Database curDb = doc.CurrentCADDatabase;
                    // will be null if we have no attachment so will need excepion catching 
                    SteelAttDocument attReg = SteelModelManager.Instance.GetAttachments(curDb);
                    if(attReg != null && attReg.RvtDoc != null)
                    {
                        ElementId id = SteelElementProperties.GetRevitMaterialId(attReg.RvtDoc, matKey);

                        Element revitMat = attReg.RvtDoc.GetElement(id);
                        // An unknown key falls back to the default beam material rather than
                        // returning null.
                        if(revitMat == null)
                        {
                            // OK this is an Unknown material so the user has the right to ask for a default on non existent material key - he/she is wrong in fact...
                            // all new materials should have a valid ElementId and GUID as a key to be created here.
                            revitMat = attReg.RvtDoc.GetElement(attReg.DefProvider.GetDefaultMaterialId(GeomObjectType.kBeam));
                        }

                        SCAssert.Assert(revitMat != null, "Coresponding Revit material to AS one could not be found!");
                        // The element found may not be a Revit material; then the result stays
                        // null.
                        if(revitMat != null && revitMat is Autodesk.Revit.DB.Material)
                        {
                            result = this.GetASMaterial(attReg.RvtDoc, revitMat as Autodesk.Revit.DB.Material);
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "we are not attached to the cad current database? who asks about material then?");
                    }
                }
            }

            return result;
        }

        private List<Material> LoadAllRevitMaterialsFromCurrentProject()
        {
            // The cache counts as loaded only when non-empty. A project with no usable materials
            // is scanned again on every call.
            if (_materials.Count > 0)
            {
                return _materials.Values.ToList();    
            }

            List<Material> results = new List<Material>();

            using (Document doc = DocumentManager.GetCurrentDocument())
            {
                if (null != doc)
                {
                    Autodesk.AdvanceSteel.CADLink.Database.Database curDb = doc.CurrentCADDatabase;
                    SteelAttDocument attReg = SteelModelManager.Instance.GetAttachments(curDb);
                    if (attReg != null && attReg.RvtDoc != null)
                    {
                        ICollection<ElementId> matIds = attReg.DefProvider.GetAllRevitMaterialIds();
                        foreach (ElementId id in matIds)
                        {
                            Autodesk.Revit.DB.Material revitMat = attReg.RvtDoc.GetElement(id) as Autodesk.Revit.DB.Material;
                            if (revitMat != null)
                            {
                                Material mat = this.GetASMaterial(attReg.RvtDoc, revitMat);
                                if (mat != null)
                                {
                                    // Only the first material with a given key is kept, for
                                    // example when two Revit materials share one external material
                                    // name.
                                    if (!_materials.ContainsKey(mat.Key))
                                    {
                                        _materials.Add(mat.Key, mat);
                                        results.Add(mat);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        private Material GetASMaterial(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Material material)
        {
            // Materials without a structural asset are skipped.
            if(doc == null || material == null || material.StructuralAssetId == ElementId.InvalidElementId)
                return null;

            Autodesk.Revit.DB.PropertySetElement propSet = doc.GetElement(material.StructuralAssetId) as Autodesk.Revit.DB.PropertySetElement;
            if (propSet == null)
                return null;

            StructuralAsset asset = propSet.GetStructuralAsset();
            if(asset == null)
                return null;

            ASDataObjects.AstorBase.Material mat = new ASDataObjects.AstorBase.Material();
            // Only metal assets go to group 1; every other asset class goes to group 2.
            mat.Group = asset.StructuralAssetClass == StructuralAssetClass.Metal ? 1 : 2;

            // Get the External Material... Look for something stored in Custom Data
            string extMaterial = SteelElementProperties.GetExternalMaterial(doc, material.Id);
            // An external material name stored in the element's custom data takes precedence over
            // the element id as the key.
            if (!string.IsNullOrEmpty(extMaterial))
                mat.Key = extMaterial;
            else
                mat.Key = material.Id.ToString();

            mat.RunName = material.Name;

            // Revit internal units are converted to N/mm² for the strength values.
            mat.Fu = UnitUtils.ConvertFromInternalUnits(asset.MinimumTensileStrength, UnitTypeId.NewtonsPerSquareMillimeter);
            mat.Fy = UnitUtils.ConvertFromInternalUnits(asset.MinimumYieldStress, UnitTypeId.NewtonsPerSquareMillimeter);
            // Only the X component of Young's modulus is used.
            mat.E = UnitUtils.ConvertFromInternalUnits(asset.YoungModulus.X, UnitTypeId.NewtonsPerSquareMillimeter);
            // The factor turns kg/m³ into kg/mm³, e.g. 7850 kg/m³ gives 7.85e-6.
            mat.weight = UnitUtils.ConvertFromInternalUnits(asset.Density, UnitTypeId.KilogramsPerCubicMeter) * 0.000000001;

            mat.HatchPattern = string.Empty;

            return mat;
        }
    }
}
