/*
 * Checks that consecutive welding points along each wire are spaced at whole multiples of the
 * configured spacing for that direction. Check tests major wires against SpacingXDir and minor
 * wires against SpacingYDir. The smallest configured diameter serves as a floor: at or below it,
 * the spacing test is skipped. Each wire's crossings come from the generator's intersection cache,
 * and the wires at every pair of points that break the rule are stored under the default failure.
 */
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    public class RuleDistBetweenBars : ConstructabilityRule
    {
        public override Guid Id { get; protected set; } = new Guid("{DF0BA534-D253-4546-9285-3F2E6F8353A9}");
        public override FailureDefinitionId DefaultFailure { get; protected set; } = ItFailures.RuleCFSDistBetweenBars;

        public override bool Check(CFSGenerator generator)
        {
            // With no configured diameters the floor is 0.0, so the check is skipped only for a
            // spacing at or below zero within Epsilon.
            double dMinDiam = generator.CfsConstrRules.Diameters.any() ? generator.CfsConstrRules.Diameters.Min() : 0.0;
                    

            bool valid = VerifyDistBetweenBars(generator.RebarSortedMajor, generator.RebarIntersectionsMajor, generator.CfsConstrRules.SpacingXDir, dMinDiam, generator);
            valid &= VerifyDistBetweenBars(generator.RebarSortedMinor, generator.RebarIntersectionsMinor, generator.CfsConstrRules.SpacingYDir, dMinDiam, generator);

            return valid;
        }

        private Boolean VerifyDistBetweenBars(List<IList<RebarDescriptor>> rebarSortedList, Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> dict, double dConfigIncrement, double dMinDiam, CFSGenerator generator)
        {
            // A spacing no greater than the smallest diameter disables this direction's check and
            // counts as valid.
            if (dConfigIncrement.Le(dMinDiam, CFSGenerator.Epsilon))
                return true;

            List<ElementId> results = new List<ElementId>();

            var epsilon = CFSGenerator.Epsilon;

            // for each distribution axis
            foreach (IList<RebarDescriptor> rebarList in rebarSortedList)
            {
                // for each wire in the CFS
                foreach (RebarDescriptor currentRebar in rebarList)
                {
                    Dictionary<ElementId, ItGePoint3d> currentRebarIntersDict = null;

                    // Wires missing from the cache, or mapped to null, are not checked.
                    if ((dict.TryGetValue(currentRebar.RebarId, out currentRebarIntersDict)) && (currentRebarIntersDict != null))
                    {
                        ElementId firstId = null;
                        ItGePoint3d firstPoint = null;

                        // Points are compared in the dictionary's enumeration order, each point
                        // against the one before it.
                        foreach (var kPair in currentRebarIntersDict)
                        {
                            if (firstPoint == null)
                            {
                                firstId = kPair.Key;
                                firstPoint = kPair.Value;
                                continue;
                            }

                            ItGePoint3d lastPoint = kPair.Value;
                            ElementId lastId = kPair.Key;

                            double dist = firstPoint.distanceTo(lastPoint);
                            // The remainder is accepted near 0 or near the full increment; the
                            // second case catches floating results just under a multiple. E.g.
                            // with an increment of 0.5, a distance of 1.0 passes, while 1.2 leaves
                            // 0.2 and flags both crossing wires.
                            double mod = dist % dConfigIncrement;

                            if (!mod.Eq(0, epsilon) &&
                                !mod.Eq(dConfigIncrement, epsilon))
                            {
                                // A crossing wire can be added more than once when it fails on
                                // both sides.
                                results.Add(firstId);
                                results.Add(lastId);
                            }

                            firstId = lastId;
                            firstPoint = lastPoint;
                        }
                    }
                }
            }

            if (results.Count > 0)
                StoreFailure(results);

            return results.none();
        }
    }
}
