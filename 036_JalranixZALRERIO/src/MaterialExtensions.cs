using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Extension class for getting revit material data 
    /// </summary>
    public static class MaterialExtensions
    {
        /// <summary>
        /// Get the structural asset of the given material
        /// </summary>
        /// <param name="material">Revit material</param>
        /// <returns>structural information or Null</returns>
        public static StructuralAsset structuralAsset(this Material material)
        {
            // Structural stuff
            ElementId structureId = material.StructuralAssetId;
            // GetElement returns null for an invalid id, and the cast gives null for other element
            // types, so both cases end as no asset.
            PropertySetElement structureElem = material.Document.GetElement(structureId) as PropertySetElement;
            // structural information is non-existent
            if (structureElem == null)
                return null;

            // The returned asset comes straight from the property set; the material itself is not
            // consulted again.
            StructuralAsset structureProperty = structureElem.GetStructuralAsset();
            return structureProperty;
        }

        /// <summary>
        /// Get the thermal asset of the given material
        /// </summary>
        /// <param name="material">revit material</param>
        /// <returns>thermal information or Null</returns>
        public static ThermalAsset thermalAsset(this Material material)
        {
            // Structural stuff
            ElementId structureId = material.ThermalAssetId;
            // Same lookup as the structural asset, but through the thermal asset id.
            PropertySetElement structureElem = material.Document.GetElement(structureId) as PropertySetElement;
            // structural information is non-existent
            if (structureElem == null)
                return null;

            // A material may have a thermal asset without a structural one, so the two lookups are
            // independent.
            ThermalAsset structureProperty = structureElem.GetThermalAsset();
            return structureProperty;
        }

        /// <summary>
        /// Get the density of the given material
        /// </summary>
        /// <param name="material">Revit material</param>
        /// <returns>density of the material or -1 in case of errors</returns>
        public static double density(this Material material)
        {
            // -1 marks a missing structural asset; a real density is never negative, so callers
            // can test for a negative value.
            double density = -1;
            var prop = structuralAsset(material);
            if (prop != null)
                density = prop.Density;
            return density;
        }

        /// <summary>
        /// Get the thermal density of the given material.<br />
        /// The thermal density usually has the same value as the density.
        /// </summary>
        /// <param name="material">Revit material</param>
        /// <returns>thermal density of the material or -1 in case of errors</returns>
        public static double thermalDensity(this Material material)
        {
            // -1 marks a missing thermal asset, kept apart from the structural density.
            double density = -1;
            var prop = thermalAsset(material);
            if (prop != null)
                density = prop.Density;
            return density;
        }

        /// <summary>
        /// Get the minimum yield stress of the given Revit material
        /// </summary>
        /// <param name="material">Revit material</param>
        /// <param name="defValue">default value in case of error</param>
        /// <returns>the minimum yield stress in Revit base units (with conversion or without, dependent on the list of parameters) of the material or defValue</returns>
        public static double GetMinimumYieldStress(this Material material, double defValue = 0.0)
        {
            // MinYieldStress
            ElementId structureId = material.StructuralAssetId;
            // Read from the property set element rather than the StructuralAsset, which is why the
            // result is in internal units and not converted here.
            PropertySetElement structureElem = material.Document.GetElement(structureId) as PropertySetElement;
            // No structural asset returns the caller's default, 0 unless one is given.
            if (structureElem == null)
                return defValue;

            Parameter yieldStrength = structureElem.get_Parameter(BuiltInParameter.PROPERTY_MINIMUM_YIELD_STRESS);
            // A parameter that exists but holds no value is treated like a missing one.
            if (yieldStrength == null || !yieldStrength.HasValue)
                return defValue;

            // Returned in Revit internal units with no unit conversion.
            double stress = yieldStrength.AsDouble();
            return stress;
        }
    }
}
