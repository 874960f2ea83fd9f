using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Kinds of reinforcement the add-in plans; NotDefined is first, so it is the default value of
    /// an unset field.
    /// </summary>
    public enum ReinforcementType
    {
        NotDefined,
        AreaReinfWall,
        EdgeReinfWall,
        DoorReinf,
        OpeningReinf,
        LintelReinf,
        AreaReinfSlab,
        Longitudinal,

        // Names the wall and slab engines use for the types above.
        Default = NotDefined,
        Main = AreaReinfWall,
        PanelArea = AreaReinfWall,
        reinforcementGrid = AreaReinfWall,
        Edge = EdgeReinfWall,
        wallEdge = EdgeReinfWall,
        EdgeWindow = OpeningReinf,
    }
}
