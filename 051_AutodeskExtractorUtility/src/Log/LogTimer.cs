using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using log4net;

namespace Autodesk.ExtractorUtility.Log
{
    /**
	 * Create a LogTimer object when to start timing an operation.
	 *```
	 * using (new LogTimer("the expensive operation"))
	 *     theExpensiveOperation();
	 * ```
     *
	 * The Dispose method is called at end of scope to log the duration. Because it is based on IDispose
	 * and using statement is usually used together with the LogTimer.
	 * Please create this variable in using statement as above to dispose it in time.
	 *
	 * If the same operation is called many times, AccumulativeLogTimer can be used
	 * to accumulate the elapsed time of the many operations and report the total time
	 * at the end of the program.
	 * ```
	 * public void Start()
	 * {
	 *     IsStopped = false;
	 *     while (!IsStopped)
	 *     {
	 *         using (new AccumulativeLogTimer.Accumulator("common task"))
	 *             theCommonTask();
	 *     }
	 *     AccumulativeLogTimer.Report();
	 *     AccumulativeLogTimer.Reset();
	 * }
	 * ```
	 */

    public sealed class LogTimer : IDisposable
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(LogTimer));

        public LogTimer(string message)
        {
            _message = message;
            // UTC keeps local clock shifts out of the measured span.
            _start = DateTime.UtcNow;
        }

        public void Dispose()
        {
            // Logs on every Dispose call, so disposing twice logs twice. The span uses TimeSpan's
            // default format, e.g. ">> load: 00:00:01.2500000".
            Log.Info($">> {_message}: {DateTime.UtcNow - _start}");
        }

        private readonly string _message;
        private readonly DateTime _start;
    }//class LogTimer

    /**
	 * about the timing, refers to LogTimer
	 */
    public class AccumulativeLogTimer
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(AccumulativeLogTimer));
        /// <summary>
        /// CountMap and ElapsedMap hold per-id totals until Reset. AccumulatorMap holds one running
        /// Accumulator per id, used by Stop.
        /// </summary>
        private static readonly IDictionary<string, long> CountMap = new ConcurrentDictionary<string, long>();
        private static readonly IDictionary<string, TimeSpan> ElapsedMap = new ConcurrentDictionary<string, TimeSpan>();
        private static readonly IDictionary<string, Accumulator> AccumulatorMap = new ConcurrentDictionary<string, Accumulator>();

        /**
		 * Create an Accumulator object when timing an operation.
		 * The elapsed time is added up when the Accumulator is disposed,
		 * so declare it in a using statement.
		 */
        public sealed class Accumulator : IDisposable
        {
            private readonly string _id;
            private readonly DateTime _start;

            public Accumulator(string id)
            {
                _id = id;
                _start = DateTime.UtcNow;
                // One slot per id: a second Accumulator with the same id, started before the first
                // is disposed, replaces it, so Stop reaches only the later one.
                RegisterAccumulator(id, this);
            }

            public void Dispose()
            {
                OnAccumulatorDispose(_id, DateTime.UtcNow - _start);
            }
        }

        private static void RegisterAccumulator(string id, Accumulator accumulator)
        {
            AccumulatorMap[id] = accumulator;
        }

        private static void OnAccumulatorDispose(string id, TimeSpan elapsed)
        {
            // The first disposal of an id creates zero entries before adding to them; three
            // disposals of 2 s each give count 3 and 00:00:06.
            if (!CountMap.ContainsKey(id))
            {
                CountMap[id] = 0;
            }

            if (!ElapsedMap.ContainsKey(id))
            {
                ElapsedMap[id] = TimeSpan.Zero;
            }

            CountMap[id]++;
            ElapsedMap[id] += elapsed;

            // Removes the id's slot even when the disposed Accumulator is not the one registered
            // there.
            if (AccumulatorMap.ContainsKey(id))
            {
                AccumulatorMap.Remove(id);
            }
        }

        public static void Report()
        {
            // Joins on id, one line per id present in both maps, e.g. "<< load: #3 -- 00:00:06",
            // all in a single log entry. With no data an empty message is logged.
            Log.Info(
                string.Join("\n", CountMap.Join(ElapsedMap,
                    count => count.Key,
                    elapsed => elapsed.Key,
                    (count, elapsed) => $"<< {count.Key}: #{count.Value} -- {elapsed.Value}")));
        }

        /// <summary>
        /// Clears only the totals; running accumulators stay registered and add to the fresh totals
        /// when disposed.
        /// </summary>
        public static void Reset()
        {
            CountMap.Clear();
            ElapsedMap.Clear();
        }

        public static void Stop()
        {
            // ToList takes a snapshot because each Dispose removes its entry from AccumulatorMap
            // during the loop. An accumulator stopped here and disposed again later is counted
            // twice.
            AccumulatorMap.Select(entry => entry.Value).ToList().ForEach(accumulator => accumulator.Dispose());
        }
    }//class AccumulativeLogTimer
}//namespace Autodesk.ExtractorUtility.Log
