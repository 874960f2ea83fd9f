/*
 * Checks a connection node against the applicability range table of its connection type. The
 * result is true when any row validates as OK, and for every row it records the result of each
 * condition, grouped by element.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.ApplicabilityRanges;
using Autodesk.Revit.DB;
using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Document = Autodesk.Revit.DB.Document;

namespace Dynamo.Applications
{
    public class RevitRangeValidator : IRangeValidator
    {
        public bool Validate(ConnectionNode node, int[] indexes, global::AdvanceSteel.ConnectionAutomation.Nodes.ConnectionType connType, string analysisResult, out Dictionary<string, Dictionary<string, List<string>>> addInfo)
        {
            bool validationResult = false;
            // The structural model cache is activated before any descriptors are built.
            AdvanceSteel.RevitStructuralModelAccessCacheManager.EnsureCacheActivated();

            // Increment the range validation call counter for Data Analytics
            DataAnalyticsStatsManager.Initialize();
            // Initialize runs on every call but queues the send only once, and the counter rises
            // by one per call.
            DataAnalyticsStats.IncrementRangeValidationCounter();

            addInfo = new Dictionary<string, Dictionary<string, List<string>>>();
            AdvanceSteel.RevitConnectionUtils revUtils = new AdvanceSteel.RevitConnectionUtils();   
            // built range validators according node inputs
            List<RuleApplicabilityObjectDescriptor> appDescriptors;
            List<RuleApplicabilityPropertyId.eLocation> locations;
            // The descriptors and their locations are built from the node inputs, the element
            // indexes and the analysis result, and are then reused for every row and condition.
            revUtils.BuildRangeDescriptors(node, indexes.ToArray(), analysisResult, out appDescriptors, out locations);
            string file = connType.SourceFile;
            // There is no early exit after a passing row, so addInfo covers every row of the
            // table.
            foreach (RuleApplicabilityRangeRow row in revUtils.GetRangeTable(connType, file)?.Rows)
            {
                if (row.Validate(appDescriptors.ToArray(), locations.ToArray()) == RuleApplicabilityCondition.eValidationResult.OK)
                {
                    //result ok
                    validationResult = true;
                }

                //fill for each range additional info, which ranges are not satisfied
                Dictionary<string, List<string>> extraInfo = new Dictionary<string, List<string>>();
                // There is one key per index: two indexes give Elem0 and Elem1.
                for (int i = 0; i < indexes.Length; i++)
                {
                    string descKey = string.Format("Elem{0}", i);
                    extraInfo.Add(descKey, new List<string>());
                }

                foreach (RuleApplicabilityCondition condition in row.Ranges)
                {
                    RuleApplicabilityCondition.eValidationResult conditionSatisfied = condition.Validate(appDescriptors.ToArray(), locations.ToArray());
                    // Each entry has the form "result:propertyName".
                    string extraInfoToAdd = conditionSatisfied.ToString() + ":" + RuleApplicabilityPropertyId.GetName(condition.PropertyId);
                    string id = $"Elem{condition.ObjectId}";
                    // A condition whose ObjectId has no matching key is dropped; for example,
                    // ObjectId 2 is dropped when there are only two indexes.
                    if (extraInfo.ContainsKey(id))
                    {
                        extraInfo[id].Add(extraInfoToAdd);
                    }
                }

                addInfo.Add(row.Key, extraInfo);
            }
            return validationResult;
        }
    }

}
