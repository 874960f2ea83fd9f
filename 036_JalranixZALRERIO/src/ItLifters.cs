using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Stub lifting-anchor step; create() always reports Ok and places nothing.
    /// </summary>
    public class ItLifters
    {
        public enum Result
        {
            Ok = 0x1,
            Error = 0x02,
            InvalidElement = 0x04,
            NoValidPositions = 0x08
        };

        public virtual Result create()
        {
            return Result.Ok;
        }
    }
}
