/*
 * Picks an ElementDataBase subclass from the assembly's product type, then has that object
 * initialize itself from the assembly before returning it. A null assembly returns null with no
 * further work. An assembly whose product type matches none of the six handled cases also returns
 * null, after posting a failure against its element id.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    public static class ElementDataFactory
    {
        public static ElementDataBase Get(AssemblyInstance? assemblyInstance)
        {
            if (assemblyInstance == null)
            {
                // nothing further to do
                return null;
            }

            ProductType productType = assemblyInstance.productType();
            // Each recognized product type gets a fresh instance. Any other value falls to the
            // discard arm, which leaves elementData null.
            ElementDataBase elementData = productType switch
            {
                ProductType.Wall_Manufactured_Single_Double => new ElementDataWallSD(),
                ProductType.Wall_Manufactured_Single_Shell => new ElementDataWallSW(),
                ProductType.Wall_Manufactured_Double => new ElementDataWallDB(),
                ProductType.Slab_Manufactured_HC => new ElementDataSlabHC(),
                ProductType.Slab_Manufactured_PC => new ElementDataSlabSD(),
                ProductType.Slab_Manufactured_Grd => new ElementDataSlabGD(),
                _ => null,
            };

            if (elementData == null)
            {
                // The failure is posted before returning null, so the caller gets no object for an
                // unsupported type.
                ItFailures.PostFailure(ItFailures.CAMManualCreatedAssemblyNotSupported, assemblyInstance.Id);
                return null;
            }

            // This method is virtual (overridable in the derived classes)
            elementData.InitializeFromAssembly(assemblyInstance);

            return elementData;
        }
    }
}
