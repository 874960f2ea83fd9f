/*
 * Requires every wire that appears in the intersection cache to have at least two welding points,
 * but only when the rules' TwoWPointsPerWire flag is set. Check keeps the generator in a field,
 * then tests major and minor wires. Each wire's crossing count is read from the cache, and the
 * wires that fall short are stored together under the default failure.
 */
using Jalranix.ZALRERIO.Geometry;
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    public class RuleMinWeldingPoints : ConstructabilityRule
    {
        public override FailureDefinitionId DefaultFailure { get; protected set; } = ItFailures.RuleCFSMin2WeldingPoints;
        public override Guid Id { get; protected set; } = new Guid("{BB72615C-C938-40E1-AC1D-57780187B188}");


        private const int _NumberOfMinWeldingPoints = 2;
        private CFSGenerator _generator;

        public override bool Check(CFSGenerator generator)
        {
            _generator = generator;

            // With the flag off, the rule passes without looking at any wire.
            if (!_generator.CfsConstrRules.TwoWPointsPerWire)
                return true;

            bool valid = ContainsMin2WeldingPoints(_generator.RebarSortedMajor, _generator.RebarIntersectionsMajor, generator);
            valid &= ContainsMin2WeldingPoints(_generator.RebarSortedMinor, _generator.RebarIntersectionsMinor, generator);
            
            return valid;
        }
        
        private bool ContainsMin2WeldingPoints(List<IList<RebarDescriptor>> rebarSortedList, Dictionary<ElementId, Dictionary<ElementId, ItGePoint3d>> dict, CFSGenerator generator)
        {
            List<ElementId> results = new List<ElementId>();

            // for each distribution axis
            foreach (IList<RebarDescriptor> rebarList in rebarSortedList)
            {
                // for each wire in the CFS
                foreach (RebarDescriptor currentRebar in rebarList)
                {
                    Dictionary<ElementId, ItGePoint3d> currentRebarIntersDict = null;

                    // Wires absent from the cache, or mapped to null, are skipped rather than
                    // counted as zero crossings. So a wire with one cached crossing fails, and a
                    // wire with no cache entry does not.
                    if ((dict.TryGetValue(currentRebar.RebarId, out currentRebarIntersDict)) && (currentRebarIntersDict != null))
                    {
                        int intersNumber = currentRebarIntersDict.Count;
                        if (intersNumber < _NumberOfMinWeldingPoints) // error
                            results.Add(currentRebar.RebarId);
                    }

                }
            }

            if (results.Count > 0)
            {
                StoreFailure(results);                
                return false;
            }

            return true;
        }
    }
}
