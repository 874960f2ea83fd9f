/*
 * Defines the result codes that lifter creation reports and a base create step that subclasses can
 * override; the base step returns Ok.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    public class ItLifters
    {
        public enum Result
        {
            /// <summary>
            /// Each code is a distinct bit, and the aliases below reuse the same bits.
            /// </summary>
            Ok = 0x1,
            Error = 0x02,
            InvalidElement = 0x04,
            NoValidPositions = 0x08,
            Skipped = 0x10,
            NoLiftersPlaced = 0x20,

            // Names the wall and slab engines use for the values above.
            Success = Ok,
            Succeeded = Ok,
            Failed = Error,
            LifterError = Error,
            NoValidPosition = NoValidPositions
        };

        public virtual Result create()
        {
            return Result.Ok;
        }
    }
}
