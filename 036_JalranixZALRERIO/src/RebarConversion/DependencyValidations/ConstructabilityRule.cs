/*
 * Base for constructability rules that validate a CFSGenerator's wire layout: each subclass
 * supplies a fixed Id, a default failure id and a Check that returns false on a violation.
 * Violations are gathered in StoredFailures, keyed by failure definition, through the two
 * StoreFailure overloads, which append to an existing entry or create a new one.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.RebarConversion.DependencyValidations
{
    public abstract class ConstructabilityRule
    {
        /// <summary>
        /// Accumulates across calls; only this class can replace it, and nothing here clears it, so
        /// running Check again on the same instance adds the same ids again.
        /// </summary>
        public Dictionary<FailureDefinitionId, List<ElementId>> StoredFailures { get; private set;  } = new Dictionary<FailureDefinitionId, List<ElementId>>();

        protected ConstructabilityRule() { }

        public abstract Guid Id { get; protected set; }        
        public abstract FailureDefinitionId DefaultFailure { get; protected set; }
        public abstract Boolean Check(CFSGenerator generator);

        /// <summary>
        /// Falls back to DefaultFailure when isNull reports no id. When the key is new, the
        /// caller's list object itself becomes the stored entry, so later AddRange calls for that
        /// key grow that same list.
        /// </summary>
        protected void StoreFailure(List<ElementId> ids, FailureDefinitionId failureDefinitionId = null) 
        {
            if (failureDefinitionId.isNull())
                failureDefinitionId = DefaultFailure;

            if (StoredFailures.ContainsKey(failureDefinitionId))
            {
                StoredFailures[failureDefinitionId].AddRange(ids);
            }
            else
            {
                StoredFailures.Add(failureDefinitionId, ids);
            }
        }

        protected void StoreFailure(ElementId id, FailureDefinitionId failureDefinitionId = null)
        {
            if (failureDefinitionId.isNull())
                failureDefinitionId = DefaultFailure;

            if (StoredFailures.ContainsKey(failureDefinitionId))
            {
                StoredFailures[failureDefinitionId].Add(id);
            }
            else
            {
                StoredFailures.Add(failureDefinitionId, new List<ElementId> { id });
            }
        }

        
    }
}
