/*
 * Assembly data for double walls. It fixes the product type to DoubleWall, leaves the validity
 * check to the multi-layer base unchanged and supplies a localised assembly name. Its DataContract
 * attribute makes it serialisable by the data contract serializer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using RalraNia;
using Jalranix.ZALRERIO.FailureHandlers;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.ProjectData;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Element = Autodesk.Revit.DB.Element;
using ElementId = Autodesk.Revit.DB.ElementId;

namespace Jalranix.ZALRERIO.PrecastWall.DoubleWall;

[DataContract]
public class ItWallAssemblyDB : ItWallAssemblyML {
    public ItWallAssemblyDB() : base(ProductType.DoubleWall) {
    }

    public override ValidityResult checkValidity( AssemblyInstance assembly, bool bTestWeight = true ) {
        return base.checkValidity(assembly, bTestWeight);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string getAssemblyName() => Localisation.Localise("DBWAssemblyName");
}
