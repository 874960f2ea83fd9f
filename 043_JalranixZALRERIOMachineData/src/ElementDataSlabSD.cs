/*
 * Slab data variant that reports product code 6 for every shell type and inherits everything else.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ElementDataSlabSD : ElementDataSlab
    {
        #region ctor

        public override int GetProductType(ShellType shellType) => 6;


        #endregion ctor
    }
}
