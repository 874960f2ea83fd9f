/*
 * Counts range validation calls and reports the count to analytics after a script run. Initialize
 * queues a task under a fixed id that sends the stats and then resets the counter, while the
 * validator increments the counter on each call.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.SteelConnectionsDB;
using Autodesk.SteelConnectionsUI;

namespace Dynamo.Applications
{
    internal static class DataAnalyticsStatsManager
    {
        public static void Initialize()
        {
            // Because the id is fixed, calling Initialize on every validation still queues only
            // one send per run.
            AdvanceSteel.RevitAppInteraction.RegisterForExecutionAfterScriptRun("sendDataAnalyticsStats", () =>
            {
                DataAnalyticsStats.SendStats();
                // Resetting after sending makes each run report only its own calls.
                DataAnalyticsStats.Reset();
            });
        }
    }

    /// <summary>
    /// Class for storing Data Analytics stats for the Steel Connections Range Validation node.
    /// </summary>
    internal static class DataAnalyticsStats
    {
        internal static class AttributeName
        {
            public static string NumRangeValidationCallCount = "NumRangeValidationCallCount";
        }

        private static string RangeValidationWaypointName = "RangeValidation";
        private static int _rangeValidationCallCount = 0;

        public static void IncrementRangeValidationCounter()
        {
            _rangeValidationCallCount++;
        }

        public static void Reset()
        {
            _rangeValidationCallCount = 0;
        }

        private static Dictionary<string, string> GetRangeValidationStats()
        {
            return new Dictionary<string, string>()
            {
                    {AttributeName.NumRangeValidationCallCount, _rangeValidationCallCount.ToString()},
            };
        }

        public static void SendStats()
        {
            var rangeValidationstats = GetRangeValidationStats();
			// The payload has one entry whose value is the count as text, for example "3".
			SteelADPAnalytics.Instance.CollectData(RangeValidationWaypointName, rangeValidationstats, true);
        }
    }
}
