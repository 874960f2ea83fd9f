/*
 * Abstract ItSplit subclass with no own members; its constructor only calls the base.
 */
namespace Jalranix.ZALRERIO.PrecastWall
{
    using global::System.Runtime.Serialization;
    using Autodesk.Revit.DB;

    public abstract class ItSplitWall : ItSplit
    {
        public ItSplitWall()
            : base()
        {
        }
    }
}
