// Stand-in for the host API's Outline: an axis-aligned box given by its minimum and maximum points.
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB
{
    public class Outline : APIObject
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }

        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        /// <summary>Whether the outline holds no point (a minimum above its maximum).</summary>
        public bool IsEmpty => MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z;

        internal new OutlineProxy getProxy() => new OutlineProxy(MinimumPoint.getProxy(), MaximumPoint.getProxy());
    }
}
