/*
 * Moves a Revit bounding box in place by adding the same vector to both Min and Max, so the box
 * keeps its size. One overload first converts an ItGeVector3d to XYZ before adding it.
 */
using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.Extensions
{
    public static class BoundingBoxExtensions
    {
        #region Public Methods

        public static void Move(this BoundingBoxXYZ box, ItGeVector3d vector)
        {
            XYZ oldMin = box.Min;
            XYZ oldMax = box.Max;
            box.Min = oldMin + (XYZ)vector;
            box.Max = oldMax + (XYZ)vector;
        }

        public static void Move(this BoundingBoxXYZ box, XYZ vector)
        {
            XYZ oldMin = box.Min;
            XYZ oldMax = box.Max;
            box.Min = oldMin + vector;
            box.Max = oldMax + vector;
        }

        #endregion
    }
}
