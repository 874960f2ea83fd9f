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

        // Names the precast UI (062) uses for the types above.
        AREA = AreaReinfWall,
        Area = AreaReinfWall,
        ReinforcementArea = AreaReinfWall,
        AREA_SLAB = AreaReinfSlab,
        PERIMETER = EdgeReinfWall,
        EDGE = EdgeReinfWall,
        DOOR = DoorReinf,
        ReinfTypeOpeningDoor = DoorReinf,
        OPENING = OpeningReinf,
        ReinfTypeOpeningWindow = OpeningReinf,
        LINTEL = LintelReinf,
        ReinfTypeOpeningLintel = LintelReinf,
        // Names the opening reinforcement command (047) uses.
        DoorOpening = DoorReinf,
        WindowOpening = OpeningReinf,
        Lintel = LintelReinf,
        // The name the public precast API (014) uses for slab area reinforcement.
        AreaExtended = AreaReinfSlab,
    }
}
