namespace Jalranix.ZALRERIO.PrecastWall
{
    /// <summary>
    /// Marks the stored data objects of a precast wall (wall, field, element, assembly).
    /// </summary>
    public interface IItWallBase
    {
    }
}
