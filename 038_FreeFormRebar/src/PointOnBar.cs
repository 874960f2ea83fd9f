using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace FreeFormRebar
{
    public class PointOnBar
    {
        /// <summary>
        /// The coordinate of a point on a FreeFormBar.
        /// </summary>
        public XYZ XYZ { get; set; }

        public FreeFormFace FreeFormFace { get; set; }

        /// <summary>
        /// This method projects a point of space on a point on the face of a Structural FreeForm element.
        /// </summary>
        /// <param name="normalTrf"></param>
        /// <returns></returns>
        public XYZ ProjectOnSurface(out XYZ normalTrf)
        {
            // Needs FreeFormFace to be set; normalTrf is filled by the face projection.
            return FreeFormFace.ProjectPointOnSurface(XYZ, out normalTrf);
        }

        /// <summary>
        /// Tesselate the intersection curve of two faces into points
        /// </summary>
        /// <param name="iInfo"></param>
        /// <param name="numberOfPoints"></param>
        /// <returns></returns>
        public static List<PointOnBar> TesselateIntersection(IntersectionInfo iInfo, int numberOfPoints)
        {
            List<PointOnBar> points = new List<PointOnBar>();
            // Only CurveTrf is sampled, so every point lies on that single intersection curve.
            var tessellation = FreeFormCurveUtils.CustomTessellate(new List<Curve>() { iInfo.CurveTrf }, numberOfPoints);

            foreach (var pt in tessellation)
            {
                PointOnBar point = new PointOnBar();
                // Every point is tied to FirstFace only, so later projections go onto that face
                // even though the curve also lies on the second face.
                point.FreeFormFace = iInfo.FirstFace;
                point.XYZ = pt;
                points.Add(point);

            }
            return points;
        }
    }
}
