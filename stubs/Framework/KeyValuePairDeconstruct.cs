// Stand-in for KeyValuePair<TKey, TValue>.Deconstruct of newer .NET (System.Collections.Generic),
// which net48 lacks: lets `foreach (var (key, value) in dictionary)` compile.
namespace System.Collections.Generic
{
    internal static class KeyValuePairDeconstruct
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
