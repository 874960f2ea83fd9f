using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    /// <summary>
    /// A face of a structural free-form element, on which bars are placed.
    /// </summary>
    public class FreeFormFace
    {
        public FreeFormFace(Face face)
        {
            Face = face;
        }

        public Face Face { get; }

        /// <summary>
        /// The point of the face nearest to the given point, with the face normal there.
        /// </summary>
        public XYZ ProjectPointOnSurface(XYZ point, out XYZ normal)
        {
            IntersectionResult projection = Face.Project(point);
            normal = Face.ComputeNormal(projection.UVPoint);
            return projection.XYZPoint;
        }
    }
}
