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
    }
}
