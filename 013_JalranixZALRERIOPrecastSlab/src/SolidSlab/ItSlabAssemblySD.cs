/*
 * Data-contract assembly data for solid slabs with product type Slab. Validity checking defers to
 * the base unchanged. The display name is the localised "strAssemblyNameSDS" key, and that method
 * is marked not to be inlined.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using RalraNia;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab.SolidSlab
{
    [DataContract]
    public class ItSlabAssemblySD : ItSlabAssembly
    {
        public ItSlabAssemblySD()
            : base(ProductType.Slab)
        {
        }

        public override ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
        {
            return base.checkValidity(assembly, bTestWeight);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string getAssemblyName()
        {
            return "strAssemblyNameSDS".Localise();
        }
    }
}
