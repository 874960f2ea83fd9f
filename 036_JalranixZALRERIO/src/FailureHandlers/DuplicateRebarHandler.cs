/*
 * Decides which duplicate-rebar warnings to delete during a transaction's failure preprocessing.
 * For each element the failure names, it looks for a rebar whose ItReinforcement owner can be
 * found in the document. It then compares the coarse bounding boxes of the rebar and its owner.
 * FailureHandler deletes the warning once any such rebar's box reaches outside its owner's box;
 * this handler never resolves failures.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.FailureHandlers
{
    public class DuplicateRebarHandler : FailureHandler
    {
        #region Public Static Methods

        private static List<FailureDefinitionId> _watchedFailures = new List<FailureDefinitionId>
        {
            BuiltInFailures.OverlapFailures.DuplicateRebar,
        };
        #endregion

        #region Public Methods

        public override bool DeleteFailure(FailureMessageAccessor failure)
        {
            List<ElementId> failedElements = new List<ElementId>();
            failedElements.AddRange(failure.GetFailingElementIds());
            // Failing ids and additional ids are checked together, so a warning qualifies through
            // any element it names.
            failedElements.AddRange(failure.GetAdditionalElementIds());

            foreach (ElementId failingElementId in failedElements)
            {
                // Ids that do not yield a Rebar are skipped instead of failing the check. The same
                // applies to rebars whose loaded ItReinforcement isNull and to owners that cannot
                // be found.
                if (!Doc.GetElement(failingElementId, out Rebar rebar))
                {
                    continue;
                }

                ItReinforcement itRebar = rebar.load<ItReinforcement>(ItBase.guid);

                if (itRebar.isNull())
                {
                    continue;
                }

                ElementId elementOwnerId = new ElementId(itRebar.owner);

                if (!Doc.GetElement(elementOwnerId, out Element ownerElement))
                {
                    continue;
                }

                // One set of options, coarse and without references, is used for both the owner
                // and the rebar, so both boxes are taken the same way.
                Options options = new Options();
                options.ComputeReferences = false;
                options.DetailLevel = ViewDetailLevel.Coarse;

                GeometryElement ownerGeometryElement = ownerElement.get_Geometry(options);

                if (ownerGeometryElement.isNull())
                {
                    continue;
                }

                BoundingBoxXYZ ownerBoundingBoxXYZ = ownerGeometryElement.GetBoundingBox();
                ItGeBoundBlock3d ownerBoundBlock3D =
                    new ItGeBoundBlock3d(ownerBoundingBoxXYZ.Min.asPoint(), ownerBoundingBoxXYZ.Max.asPoint());

                GeometryElement rebarGeometryElement = rebar.get_Geometry(options);

                if (rebarGeometryElement.isNull())
                {
                    continue;
                }

                BoundingBoxXYZ rebarBoundingBoxXYZ = rebarGeometryElement.GetBoundingBox();

                // If both rebar box corners lie inside the owner box, this rebar stays within its
                // owner and the search moves on. The first rebar that fails this test makes the
                // method return true.
                if (ownerBoundBlock3D.contains(rebarBoundingBoxXYZ.Min.asPoint()) &&
                    ownerBoundBlock3D.contains(rebarBoundingBoxXYZ.Max.asPoint()))
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        public override bool HandleFailure(FailureMessageAccessor failure)
        {
            return false;
        }

        public override IList<FailureDefinitionId> WatchedFailures()
        {
            return _watchedFailures;
        }

        #endregion
    }
}
