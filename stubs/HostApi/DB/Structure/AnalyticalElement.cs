// Stand-in for the host API's analytical elements (Autodesk.Revit.DB.Structure): AnalyticalElement
// with its local coordinate system (origin and local x and z axes, read from the model file).
namespace Autodesk.Revit.DB.Structure
{
    public class AnalyticalElement : Element
    {
        internal XYZ Origin { get; set; } = XYZ.Zero;
        internal XYZ DirectionX { get; set; } = XYZ.BasisX;
        internal XYZ DirectionZ { get; set; } = XYZ.BasisZ;

        public Transform GetTransform()
        {
            XYZ x = DirectionX.Normalize(), z = DirectionZ.Normalize();
            return new Transform(Transform.Identity) { Origin = Origin, BasisX = x, BasisY = z.CrossProduct(x), BasisZ = z };
        }
    }
}
