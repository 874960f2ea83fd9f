namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// One surface result value at one node (x, y, z) of an element in a load case.
    /// </summary>
    public class SurfaceNodeResult : BaseGraph
    {
        private SurfaceResultType type;
        private double x;
        private double y;
        private double z;
        private double value;

        ForgeTypeId domainDisplayUnitType = new ForgeTypeId();
        ForgeTypeId valueDisplayUnitType = new ForgeTypeId();

        /// <summary>
        /// Nothing here changes a field after construction, so a node result stays as created.
        /// </summary>
        internal SurfaceNodeResult(ElementId elementId, ElementId loadId, double x, double y, double z, double value, SurfaceResultType type,
            ForgeTypeId domainDisplayUnitType, ForgeTypeId valueDisplayUnitType)
            : base(elementId, loadId)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.value = value;
            this.type = type;
            // The constructor arguments replace the default ForgeTypeId values set at the fields.
            this.domainDisplayUnitType = domainDisplayUnitType;
            this.valueDisplayUnitType = valueDisplayUnitType;
        }

        public double X
        {
            get { return x; }
        }

        public double Y
        {
            get { return y; }
        }

        public double Z
        {
            get { return z; }
        }

        public double Value
        {
            get { return value; }
        }

        public SurfaceResultType ResultType
        {
            get { return type; }
        }

        public ForgeTypeId DomainDisplayUnitType
        {
            get { return domainDisplayUnitType; }
        }

        public ForgeTypeId ValueDisplayUnitType
        {
            get { return valueDisplayUnitType; }
        }
    }
}
