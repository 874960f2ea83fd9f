/*
 * Reads material data from a Revit solid using the material of its first face that has one.
 * getSolidLayer returns that material's name, and getSolidWeightPerUnit returns its structural
 * density in tonnes per cubic metre. Both return an empty or zero result when no material element
 * is found.
 */
using System;
using Autodesk.Revit.DB;
using Element = Autodesk.Revit.DB.Element;
using Autodesk.Revit.UI;

namespace CNCExport.Utils.GeometryUtils
{
    public class GetSlabGeometry
    {
        public static string getSolidLayer(Document revitDoc, Solid solid)
        {
            // for each face,get the material and check if the material id is != -1
            ElementId materialId = ElementId.InvalidElementId;
            // The loop stops at the first face whose material id is not "-1". If every face has
            // "-1", materialId keeps the last face's id; with no faces it stays InvalidElementId.
            foreach (Face face in solid.Faces)
            {
                materialId = face.MaterialElementId;
                if (materialId.ToString().Equals("-1"))
                {
                    continue;
                }
                else
                {
                    break;
                }
            }
            Element materialElem = revitDoc.GetElement(materialId);
            if (materialElem == null)
            {
                // An empty string marks a solid with no resolvable material.
                return "";
            }
            else
            {
                return materialElem.Name;
            }


        }

        public static double getSolidWeightPerUnit(Document revitDoc, Solid solid)
        {
            // for each face,get the material and check if the material id is != -1
            ElementId materialId = ElementId.InvalidElementId;
            foreach (Face face in solid.Faces)
            {
                materialId = face.MaterialElementId;
                if (materialId.ToString().Equals("-1"))
                {
                    continue;
                }
                else
                {
                    break;
                }
            }
            Element materialElem = revitDoc.GetElement(materialId);
            if (materialElem != null && materialElem.Id != ElementId.InvalidElementId)
            {
                ElementId structAssetId = (materialElem as Autodesk.Revit.DB.Material).StructuralAssetId;
                // A material without a structural asset has no density, so it gives 0.
                if (structAssetId == ElementId.InvalidElementId)
                {
                    return 0;
                }
                else
                {
                    // Density is converted from internal units to kg/m³ and divided by 1000, so
                    // 2400 kg/m³ returns 2.4.
                    return UnitUtils.ConvertFromInternalUnits((revitDoc.GetElement(structAssetId) as PropertySetElement).GetStructuralAsset().Density, UnitTypeId.KilogramsPerCubicMeter)*1.0/1000.0;
                }

            }
            else
                return 0;

        }
    }
}
