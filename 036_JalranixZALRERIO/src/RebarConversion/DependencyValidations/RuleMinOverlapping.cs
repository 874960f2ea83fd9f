/*
 * Checks that every wire extends at least the configured overlap beyond its first and last welding
 * points. Check runs the test on the major and the minor intersection caches, each with its
 * matching wire geometry. For each wire it compares the first and last cached crossing points with
 * both ends of the wire's segment. When the overlap is too short, it records both the wire and the
 * crossing wire.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    class RuleMinOverlapping : ConstructabilityRule
    {
        public override Guid Id { get; protected set; } = new Guid("{2A461536-26DD-4FD6-B98A-9F9656B00718}");
        public override FailureDefinitionId DefaultFailure { get; protected set; } = ItFailures.RuleCfsMinOverlapping;

        public override bool Check(CFSGenerator generator)
        {
            bool valid = true;
            double minOverlapping = generator.CfsConstrRules.OverlappingBar;

            valid &= CheckMinOverlaping(generator.RebarIntersectionsMajor, generator.RebarGeometryMajor, minOverlapping, generator);
            valid &= CheckMinOverlaping(generator.RebarIntersectionsMinor, generator.RebarGeometryMinor, minOverlapping, generator);
            return valid;
        }

        public bool CheckMinOverlaping(Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> rebarIntersectionsCache,
                                       IList<RebarDescriptor> rebarGeometry,
                                       double minOverlapping, CFSGenerator generator)
        {
            // Missing inputs fail the direction without recording anything.
            if ((rebarIntersectionsCache == null) || (rebarGeometry == null) || (generator == null))
                return false;

            bool valid = true;
            foreach(var intersec in rebarIntersectionsCache)
            {
                ElementId wireId = intersec.Key;
                var dict = intersec.Value;
                // Each inner dictionary needs at least one entry, since First throws on an empty
                // one; first and last follow the dictionary's enumeration order.
                var firstInters = dict.First().Value;

                var desc = generator.GetLineSegmentFromDescriptor(wireId, rebarGeometry);
                
                // Check first intersection
                if (desc != null)
                {
                    // Both ends are tested, so a crossing point nearer than minOverlapping to
                    // either end fails. E.g. with 0.1 required, a point 0.05 from the start flags
                    // the wire however far it lies from the end.
                    if ((firstInters.distanceTo(desc.startPoint).Lt(minOverlapping, CFSGenerator.Epsilon)) ||
                        (firstInters.distanceTo(desc.endPoint).Lt(minOverlapping, CFSGenerator.Epsilon)))
                    {
                        valid = false;
                        StoreFailure(wireId);
                        StoreFailure(dict.First().Key);
                    }

                    // check last intersection
                    var lastInters = dict.Last().Value;
                    // With a single crossing, first and last are the same point, so one failure
                    // stores the wire and the crossing wire twice.
                    if ((lastInters.distanceTo(desc.startPoint).Lt(minOverlapping, CFSGenerator.Epsilon)) ||
                        (lastInters.distanceTo(desc.endPoint).Lt(minOverlapping, CFSGenerator.Epsilon)))
                    {
                        valid = false;
                        StoreFailure(wireId);
                        StoreFailure(dict.Last().Key);
                    }

                }
            }

            return valid;
        }
    }
}
