/*
 * Slab data variant that reports product code 0 for every shell type and inherits everything else.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ElementDataSlabGD : ElementDataSlab
    {
        #region ctor

        public override int GetProductType(ShellType shellType) => 0;

        #endregion ctor
    }
}
