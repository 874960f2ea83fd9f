/*
 * Extended-data records for double walls at the wall, field and part levels. ItWallDB acts as a
 * factory, so splitting a double wall yields ItWallPartDB, ItWallFieldDB and ItWallAssemblyDB
 * records rather than generic multi-layer ones. ItWallFieldDB sets its product type to DoubleWall
 * both in its constructor and after data contract deserialisation, which does not run
 * constructors.
 */
using System;
using RalraNia;
using Jalranix.ZALRERIO.FailureHandlers;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DataContract = System.Runtime.Serialization.DataContractAttribute;
using DataMember = System.Runtime.Serialization.DataMemberAttribute;
using OnDeserialized = System.Runtime.Serialization.OnDeserializedAttribute;
using Path = System.IO.Path;

namespace Jalranix.ZALRERIO.PrecastWall.DoubleWall;

[DataContract]
public class ItWallDB : ItWallML {
    /// <summary>
    /// Marked Obsolete, so any ordinary code that calls this parameterless constructor gets a
    /// compiler warning.
    /// </summary>
    [Obsolete("Only for internal use")]
    public ItWallDB() {
    }

    public ItWallDB( Document doc, double dWallWidth ) : base(doc, dWallWidth, ProductType.DoubleWall) {
    }

    /// <summary>
    /// Copy constructor; the copying itself is done by the ItWallML base.
    /// </summary>
    public ItWallDB( ItWallDB orig ) : base(orig) { }

    public override ItBase createExtendedDataElement() {
        return new ItWallPartDB();
    }

    public override ItBase createExtendedDataField() {
        return new ItWallFieldDB();
    }

    public override ItBase createExtendedDataAssembly() {
        return new ItWallAssemblyDB();
    }
}

[DataContract]
public class ItWallFieldDB : ItWallFieldML {

    public ItWallFieldDB() : base() => productType = ProductType.DoubleWall;

    [OnDeserialized]
    public void onDeserialized( System.Runtime.Serialization.StreamingContext context ) {
        productType = ProductType.DoubleWall;
    }
}

public class ItWallPartDB : ItWallElementML {
    public ItWallPartDB() : base(ProductType.DoubleWall) {
    }

}
