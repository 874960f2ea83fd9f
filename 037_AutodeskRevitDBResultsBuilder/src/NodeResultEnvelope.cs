/*
 * Tracks, for one node and one result type, the largest and smallest value of each axis across the
 * components folded in by AddComponenet. The constructor seeds both bounds from given vectors.
 * Each axis is compared on its own, so TopValue can combine axes taken from different components.
 * For example, top (1, 5, 0) and component (3, 2, −1) give top (3, 5, 0), and a bottom of (1, 5,
 * 0) becomes (1, 2, −1).
 */
namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the result of node element type checks in a load combination.
    /// </summary>
    public class NodeResultEnvelope: BaseGraph
    {
        private NodeResultType type;
        private XYZ topValue;
        private XYZ bottomValue;

        internal NodeResultEnvelope(ElementId elementId, ElementId loadId, XYZ topValue, XYZ bottomValue, NodeResultType type)
            : base(elementId, loadId)
        {
            this.type = type;
            // Builds new XYZ objects from the coordinates instead of keeping the caller's
            // instances.
            this.topValue = new XYZ(topValue.X, topValue.Y, topValue.Z);
            this.bottomValue = new XYZ(bottomValue.X, bottomValue.Y, bottomValue.Z);
        }

        internal void AddComponenet(XYZ component)
        {
            // A new XYZ is allocated only when at least one axis actually moves past the current
            // bound.
            bool hasChanged = false;
            double newX = topValue.X;
            if (component.X > newX)
            {
                hasChanged = true;
                newX = component.X;
            }
            double newY = topValue.Y;
            if (component.Y > newY)
            {
                hasChanged = true;
                newY = component.Y;
            }
            double newZ = topValue.Z;
            if (component.Z > newZ)
            {
                hasChanged = true;
                newZ = component.Z;
            }
            if (hasChanged)
            {
                topValue = new XYZ(newX, newY, newZ);
            }

            // The bottom bound is updated separately, so one component can raise the top on some
            // axes and lower the bottom on others.
            hasChanged = false;
            newX = bottomValue.X;
            if (component.X < newX)
            {
                hasChanged = true;
                newX = component.X;
            }
            newY = bottomValue.Y;
            if (component.Y < newY)
            {
                hasChanged = true;
                newY = component.Y;
            }
            newZ = bottomValue.Z;
            if (component.Z < newZ)
            {
                hasChanged = true;
                newZ = component.Z;
            }
            if (hasChanged)
            {
                bottomValue = new XYZ(newX, newY, newZ);
            }
        }

        /// <summary>
        /// The values at the positive ends.
        /// </summary>
        public XYZ TopValue
        {
            get { return topValue; }
        }

        /// <summary>
        /// The value at the negative ends.
        /// </summary>
        public XYZ BottomValue
        {
            get { return bottomValue; }
        }

        /// <summary>
        /// Result type.
        /// </summary>
        public NodeResultType ResultType
        {
            get { return type; }
        }
    }
}
