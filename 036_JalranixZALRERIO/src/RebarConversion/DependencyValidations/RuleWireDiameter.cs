/*
 * Checks that every wire's diameter matches one of the configured diameters within Epsilon,
 * separately for the major and minor sorted wires, and stores each wire that fails under the
 * default failure.
 */
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    class RuleWireDiameter : ConstructabilityRule
    {
        public override Guid Id { get; protected set; } = new Guid("{0F6FD9BD-433B-447E-B570-BF6BDE1F7F04}");
        public override FailureDefinitionId DefaultFailure { get; protected set; } = ItFailures.RuleWireDiameter;

        public override bool Check(CFSGenerator generator)
        {
            bool valid = CheckWireDiameter(generator, WireDistributionDirection.Major);
            // Both directions always run; their results are ANDed.
            valid &= CheckWireDiameter(generator, WireDistributionDirection.Minor);

            return valid;
        }

        private bool CheckWireDiameter(CFSGenerator generator, WireDistributionDirection dir)
        {
            bool valid = true;

            var configDiams = generator.CfsConstrRules.Diameters;

            var configDiamsCount = configDiams.Count();

            var rebars = dir == WireDistributionDirection.Major ? generator.RebarSortedMajor : generator.RebarSortedMinor;

            List<ElementId> ids = new List<ElementId>();

            foreach (var rebarlist in rebars)
            {
                foreach (var rebar in rebarlist)
                {
                    // With no configured diameters every wire fails. Their ids are gathered and
                    // stored in one call after the loops instead of one by one.
                    if (configDiamsCount == 0)
                    {
                        ids.Add(rebar.RebarId);
                        valid = false;
                        continue;
                    }

                    double diam = rebar.RebarDiameter;
                    // FindIndex returns -1 when no configured diameter lies within Epsilon of the
                    // wire's diameter, which marks the wire as failed.
                    var index = configDiams.FindIndex(item => item.Eq(diam, CFSGenerator.Epsilon));
                    if ((index < 0) || (index >= configDiamsCount))
                    {
                        valid = false;
                        StoreFailure(rebar.RebarId);
                    }
                }
            }

            if (configDiamsCount == 0 && ids.any())
                StoreFailure(ids);

            return valid;
        }
    }
}
