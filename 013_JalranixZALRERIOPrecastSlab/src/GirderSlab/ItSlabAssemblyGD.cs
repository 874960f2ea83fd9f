/*
 * Girder-slab assembly data: the constructor passes the girder product type to the base, the
 * validity check hands assembly and weight flag to the base unchanged, and the assembly name is
 * the localised string for the key strAssemblyNameGDS.
 */
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;
using RalraNia;
using Jalranix.ZALRERIO.Geometry;
using System.Runtime.Serialization;


namespace Jalranix.ZALRERIO.PrecastSlab.GirderSlab
{
    [DataContract]
    public class ItSlabAssemblyGD : ItSlabAssembly
    {
        #region Constructor

        public ItSlabAssemblyGD() : base(ProductType.productGD) { }

        #endregion


        public override ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
        {
            return base.checkValidity(assembly, bTestWeight);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string getAssemblyName()
        {
            return Localisation.Localise("strAssemblyNameGDS");
        }
    }
}
