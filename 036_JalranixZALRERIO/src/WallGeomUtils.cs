/*
 * Computes the solid and 2D contour of a Revit part as if elements of the given kinds were
 * removed, without keeping the removal. getSolidWithoutSpecificFamilies removes them inside a
 * transaction, regenerates, copies the solid and rolls back. getContourWithoutSpecificFamilies
 * projects that solid to polylines and extracts the contour for a view direction.
 */
using System.Collections.Generic;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    public static class WallGeomUtils
    {
        private const string strRollBackTransaction = "rollbackTransaction";

        public static ItSolid getSolidWithoutSpecificFamilies(this RevitElement<Part> part, Transform matEcsToWcs = null,
            bool bComputeReferences = true, params XDataType[] elemToDelete)
        {
            ItSolid solid = null;
            if (part.isNull())
                return null;

            // Defaults to the transform of the part's own coordinate system.
            matEcsToWcs = matEcsToWcs ?? part.ecs(false).asTransform();
            using (ItTransaction trans =
                ItTransactionManager.Instance.start(part.Document, strRollBackTransaction, null))
            {
                ElementsRemoval remove = new ElementsRemoval(part);
                remove.execute(ProcessType.eRemove, elemToDelete);
                // Regenerates so that the solid read next reflects the removal.
                part.Document.Regenerate();

                ItSolid tempsoild = ItSolid.getSolid(part, matEcsToWcs, bComputeReferences);
                // Deep-clones so that the returned solid is a separate copy of geometry read
                // before the rollback.
                solid = tempsoild.DeepClone();
                trans.rollback(); // boolean operation not wanted, rollback
            }

            return solid;
        }

        public static List<ItGePolyline2d> getContourWithoutSpecificFamilies(Part part,
            ItGeVector3d viewDirection, bool bSlantedFaces = false,
            ItGeMatrix3d transform = null, params XDataType[] elemToDelete)
        {
            ItSolid solid = getSolidWithoutSpecificFamilies(part, null, true, elemToDelete);
            // A null part gives a null solid and therefore a null result.
            if (solid == null)
                return null;

            List<ItGePolyline2d> contourList = solid.asPolyList(null);
            // A solid with no polylines also yields null rather than an empty list.
            if (contourList != null && contourList.Count > 0)
            { 
                return contourList.getContour(viewDirection, bSlantedFaces, false, true, transform, null);
            } 
            return null;
        }
    }
}
