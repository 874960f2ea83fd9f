/*
 * Assembly data for WallSD walls that fixes the product type in its constructor, keeps the base
 * validity check unchanged and returns a localised assembly name.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;
using RalraNia;
using System.Runtime.CompilerServices;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
	[DataContractAttribute]
  public class ItWallAssemblySD : ItWallAssemblyLF
  {
    public ItWallAssemblySD() : base(ProductType.WallSD)
    {
    }

    public override ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
    {
      return base.checkValidity(assembly, bTestWeight); 

    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string getAssemblyName()
    {
      return Localisation.Localise("SDWAssemblyName");
    }
  }
}
