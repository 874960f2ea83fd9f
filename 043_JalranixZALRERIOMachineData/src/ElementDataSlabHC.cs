/*
 * Slab data variant that reports product code 10 for every shell type. It supplies its slab info
 * as a one-entry list holding the assembly's CNC tag.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ElementDataSlabHC : ElementDataSlab
    {
        #region ctor

        public override int GetProductType(ShellType shellType) => 10;

        #endregion ctor

        #region Helper methods
        private static string GetStrandsTypeName(AssemblyInstance instance)
        {
            if (instance == null) return null;
            var result = instance.getHCSlabCNCTag();
            return result;
        }
        #endregion

        #region Get CNC Properties and Slab Information

        public override List<string> GetSlabInfoFields()
        {
            // A null assembly yields a null tag, so the returned list still has exactly one entry,
            // which is then null.
            var pcfType = GetStrandsTypeName(AssemblyInstance);

            var result = new List<string> { pcfType };
            return result;
        }
        #endregion
    }
}
