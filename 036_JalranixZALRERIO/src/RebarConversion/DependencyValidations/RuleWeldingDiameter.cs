/*
 * Checks that the two bars meeting at each welding point together do not exceed the configured
 * welding-point diameter. Check walks the major intersection cache, adding the model diameter of
 * each major wire to that of each wire it crosses, and it stops at the first pair over the limit.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    class RuleWeldingDiameter : ConstructabilityRule
    {
        public override Guid Id { get; protected set; } = new Guid("{3F3B6DF6-C06B-4B2F-A41C-C5053EFE46B5}");
        public override FailureDefinitionId DefaultFailure { get; protected set; } = ItFailures.RuleCFSWeldingDiameter;

        public override bool Check(CFSGenerator generator)
        {
            Document doc = generator.Doc;
            // Without a document no diameter can be read, so the rule fails without recording
            // anything.
            if (doc.isNull())
                return false;
            
            foreach (KeyValuePair<ElementId, Dictionary<ElementId, ItGePoint3d>> Intersec1 in generator.RebarIntersectionsMajor)
            {
                ElementId rebarId1 = Intersec1.Key;
                var desc1 = getDiameter(doc, rebarId1);

                foreach (KeyValuePair<ElementId, ItGePoint3d> Intersec in Intersec1.Value)
                {
                    ElementId rebarId2 = Intersec.Key;
                    var desc2 = getDiameter(doc, rebarId2);

                    // E.g. 0.02 + 0.025 = 0.045 exceeds a limit of 0.04 by more than Epsilon. Only
                    // this first failing pair is stored.
                    if ((desc1 + desc2).Gt(generator.CfsConstrRules.WPointDiameter, CFSGenerator.Epsilon))
                    {
                        StoreFailure(rebarId1);
                        StoreFailure(rebarId2);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 0.0 when the rebar or its bar type can't be fetched, so such bars add nothing to
        /// the sum.
        /// </summary>
        private double getDiameter(Document doc, ElementId rebarId)
        {
            Rebar rebar = null;
            if (!doc.GetElement<Rebar>(rebarId, out rebar) || (rebar.isNull()))
                return 0.0;

            RebarBarType type = null;

            if (!doc.GetElement(rebar.GetTypeId(), out type) || (type.isNull()))
                return 0.0;

            return type.BarModelDiameter;
        }
    }
}
