namespace Jalranix.ZALRERIO.PrecastWall
{
    using global::System.Runtime.Serialization;
    using Autodesk.Revit.DB;
    using Geometry;

    /// <summary>
    /// Wall-specific base for split definitions; adds no members of its own.
    /// </summary>
    public abstract class ItSplitWall : ItSplit
    {
        public ItSplitWall()
            : base()
        {
        }
    }
}
