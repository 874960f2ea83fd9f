using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.PrecastWall.DoubleWall;

/// <summary>
/// Double wall lifters; the base class holds all the behaviour.
/// </summary>
public class ItLiftersWallDB : ItLiftersWall
{
    public ItLiftersWallDB(Part part, ItWallAssembly elemData) : base(part, elemData)
    {
    }
}

/// <summary>
/// Double wall bracing inserts; the base class holds all the behaviour.
/// </summary>
public class ItBracingInsertsDB : ItBracingInserts
{
    protected ItBracingInsertsDB() { }

    /// <summary>
    /// New instance, or null if the element information or configuration is not valid.
    /// </summary>
    public static new ItBracingInserts Create(ItElemInfo elemInfo)
    {
        ItBracingInsertsDB inst = new ItBracingInsertsDB();
        ItConfig cfg = new ItConfig(elemInfo.elem.Document);
        return initInstance(elemInfo, inst, cfg.GetOrCreate()) ? inst : null;
    }
}
