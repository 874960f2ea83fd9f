// Stand-in for the one-argument Enumerable.Zip of newer .NET (System.Linq), which net48 lacks:
// pairs the elements of two sequences into tuples, as far as the shorter one goes.
using System.Collections.Generic;

namespace System.Linq
{
    internal static class EnumerableZip
    {
        public static IEnumerable<(TFirst First, TSecond Second)> Zip<TFirst, TSecond>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second) =>
            first.Zip(second, (a, b) => (a, b));
    }
}
