namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// How surface graphs are returned: the units system of the values and the local frame the
    /// in-plane results are expressed in.
    /// </summary>
    public class SurfaceGraphParameters
    {
        private UnitsSystem unitsSystem;

        public SurfaceGraphParameters() : this(UnitsSystem.Unknown) { }

        public SurfaceGraphParameters(UnitsSystem unitsSystem)
        {
            this.unitsSystem = unitsSystem;
        }

        public UnitsSystem UnitsSystem
        {
            get { return unitsSystem; }
            set { unitsSystem = value; }
        }

        public SurfaceGraphDirectionType DirectionType { get; set; } = SurfaceGraphDirectionType.Default;

        public XYZ DirectionX { get; set; } = XYZ.Zero;

        public XYZ DirectionZ { get; set; } = XYZ.Zero;

        public Transform LocalCoordinateSystem { get; set; } = Transform.Identity;
    }
}
