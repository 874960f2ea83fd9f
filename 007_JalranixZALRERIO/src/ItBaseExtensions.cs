/*
 * Static extension helpers for this program: tolerance-based double comparisons and unit
 * conversions built on ItConstants, loose casting and null-tolerant sequence helpers, predicate
 * combinators, grouping, merging and gap finding for integer and double ranges, and lookups in XML
 * elements, TreeViews, combo boxes and control trees. The class keeps no static state. Its only
 * shared inputs are the ItConstants values (epsilon, conversion factors, config culture) and
 * ItDebug.assert, which the bool and range helpers call on invalid input before returning a
 * fallback. Several helpers build on each other: Ne, Le, Ge, Lt, Gt and CompareTo rest on Eq, and
 * ChildControlsOfType uses GetList and split.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;

namespace Jalranix.ZALRERIO{
public static class ItBaseExtensions {
	#region intentionally unused
	//this extension method is implemented to display only intended unused variable
	//as intended unused because of recursive function calles for instance
	public static void unused(this object o) {
	}
	#endregion

	//null check     
	public static bool isNull(this object o) {
		return o == null;
	}
	public static bool isNotNull(this object o) {
		return o != null;
	}

	//List<T> to string conversion like C# symplification syntax
	public static string ListToString<T>( this IList<T> _this, string prefix, string token, string suffix){
		// Writes the prefix, then each item's ToString with the token only between items, then the
		// suffix; an empty list gives prefix + suffix, e.g. [1,2,3] with "[", ", ", "]" gives "[1,
		// 2, 3]".
		string sRet = prefix;
		bool bFirst = true;
		foreach (T _item in _this){
			sRet += (!bFirst? token: string.Empty) + _item.ToString();
			bFirst = false;
		}	
		sRet+= suffix;
		return sRet;
	}

	/// <summary>
	/// Produces the same output as ListToString, but with internal visibility.
	/// </summary>
	internal static string internalListToString<T>(this IList<T> _this, string prefix, string token, string suffix){
		string sRet = prefix;
		bool bFirst = true;
		foreach (T _item in _this){
			sRet += (!bFirst? token: string.Empty) + _item.ToString();
			bFirst = false;
		}	
		sRet+= suffix;
		return sRet;
	}

	#region IEnumerator<T> Extension

	public static List<T> GetList<T>(this IEnumerable enumerator){
		// The always-true filter keeps every element that is a T.
		return enumerator.GetList<T>(obj => true);
	}
	public static List<T> GetList<T>(this IEnumerable enumerator, Predicate<T> filter){
		List<T> lstObjects = new List<T>();
		foreach (var item in enumerator) {
			// The `is T` test drops elements of other types and also nulls, so the filter never
			// sees a null.
			if (item is T && filter((T) item)) {
				lstObjects.Add(((T) item));
			}
		}
		return lstObjects;
	}
	public static object FirstOrNull(this IEnumerable source)
	{
		if (source == null)
			return null;

		// An IList is read by index so no enumerator is created; other sources are advanced one
		// step. A null result means either an empty or null source or a null first element.
		if (source is IList list)
		{
			if(list.Count > 0)
				return list[0];
		}
		else
		{
			var e = source.GetEnumerator();
			if (e.MoveNext())
				return e.Current;
		}
		return null;
	}

	public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> source)
	{
		// Deferred: inner sequences are enumerated only when the result is enumerated.
		return source.SelectMany(enumerable => enumerable);
	}

	#endregion

	public static TData getOrNull<TKey, TData>(this IDictionary<TKey, TData> dict, TKey key) {
		// A missing key leaves ret at default(TData), so value types come back as their zero value
		// rather than null.
		dict.TryGetValue(key, out var ret);
		return ret;	
	}
	public static TData getOrAdd<TKey, TData>(this IDictionary<TKey, TData> dict, TKey key, Func<TData> toAdd) {
		// The factory runs only when the key is missing, and its result is stored before being
		// returned, so later calls get the same instance.
		if (!dict.TryGetValue(key, out var ret)) {
			ret = toAdd();
			dict[key] = ret;
		}

		return ret;
	}

	#region Type i/o conversions
	public static object Parse(this Type t, string value) {
		// Type.GetFields returns public fields only, matched here by exact, case-sensitive name.
		// Reading with a null target suits static fields such as enum members or constants; when
		// no name matches, the result is null.
		FieldInfo[] fields = t.GetFields();
		foreach (var field in fields) {
			if (field.Name == value) {
				return field.GetValue(null);
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the property value retrieved out of a given object depending on the Name parameter
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="obj"></param>
	/// <param name="name"></param>
	/// <param name="result"></param>
	/// <returns>true or false dependening if the property was found in the object</returns>
	public static bool getPropertyValue<T>(this object obj, string name, out T result) {
		// A null obj throws here. The cast below unboxes, so the property's type must match T
		// exactly: an int property read as long throws InvalidCastException.
		Type type = obj.GetType();
		result = default(T);
		bool isFound = false;
		// Type.GetProperty(name) finds public properties only; a non-public or missing property or
		// a missing public getter yields false with result = default(T).
		PropertyInfo info = type.GetProperty(name);
		if (info != null) {
			MethodInfo getter = info.GetGetMethod();
			if (getter != null) {
				result = (T) getter.Invoke(obj, BindingFlags.GetProperty, null, null, null);
				isFound = true;
			}
		}

		return isFound;
	}
	#endregion

	#region Comparison

	//Double comparison utilities
	public static bool Eq(this double a, double b, double dEps = -1d)
	{
		// Any negative dEps, including the default -1, selects ItConstants.Epsilon. The test is
		// strict, so dEps = 0 makes Eq false even for identical values.
		double dUsedEpsilon = dEps < 0d ? ItConstants.Epsilon : dEps;
		return (Math.Abs(a - b) < dUsedEpsilon);
	}
	public static bool Ne(this double dX, double dY, double dEps = -1d)
	{
		double dUsedEpsilon = dEps < 0d ? ItConstants.Epsilon : dEps;
		// dUsedEpsilon is already non-negative, so Eq applies it as given.
		return !Eq(dX, dY, dUsedEpsilon);
	}
	public static bool Le(this double dX, double dY, double dEps = -1d)
	{
		double dUsedEpsilon = dEps < 0d ? ItConstants.Epsilon : dEps;
		// True when within tolerance or strictly below; e.g. with epsilon 0.01, 1.005.Le(1.0,
		// 0.01) is true because the difference 0.005 counts as equal.
		if (Eq(dX, dY, dUsedEpsilon) || (dX < dY))
		{
			return true;
		}

		return false;
	}

	public static bool Ge(this double dX, double dY, double dEps = -1d)
	{
		double dUsedEpsilon = dEps < 0d ? ItConstants.Epsilon : dEps;
		if (Eq(dX, dY, dUsedEpsilon) || (dX > dY))
		{
			return true;
		}

		return false;
	}

	public static bool Lt(this double dX, double dY, double dEps = -1d)
	{
		double dUsedEpsilon = dEps < 0d ? ItConstants.Epsilon : dEps;
		// Strictly less and not within tolerance, so values inside epsilon of each other are never
		// Lt; e.g. 0.995.Lt(1.0, 0.01) is false.
		if ((dX < dY) && Ne(dX, dY, dUsedEpsilon))
		{
			return true;
		}

		return false;
	}

	public static bool Gt(this double dX, double dY, double dEps = -1d)
	{
		double dUsedEpsilon = dEps < 0d ? ItConstants.Epsilon : dEps;
		// Mirror of Lt: strictly greater and outside the tolerance.
		if ((dX > dY) && Ne(dX, dY, dUsedEpsilon))
		{
			return true;
		}
		return false;
	}

	//for sorting

	public static int CompareTo(this double dx, double dy, double dEps = -1d) {

		// Returns 0, -1 or 1 for use in Sort comparisons. Calls written as dx.CompareTo(dy)
		// without dEps bind to the instance method double.CompareTo, so this extension is chosen
		// only when an epsilon argument is passed.
		if (dx.Eq(dy, dEps)){
			return 0;
		}
		if (dx.Lt(dy, dEps)) {
			return -1;
		}

		return 1;
	}
	#endregion

	#region unit conversions

	public static double FeetToMeter(this double value){
		// ItConstants.FeetToMeter is applied as meters per foot; MeterToFeet divides by the same
		// factor so the two are inverses.
		return value * ItConstants.FeetToMeter;
	}
	public static double MeterToFeet(this double value){
		return value / ItConstants.FeetToMeter;
	}
	
	public static double kilogramToPound(this double value){
		// ItConstants.poundToKilogram is applied as kilograms per pound; poundToKilogram
		// multiplies by the same factor.
		return value / ItConstants.poundToKilogram;
	}

	public static double poundToKilogram(this double value){
		return value * ItConstants.poundToKilogram;
	}

	/// <summary>
	/// N/mm2 (Mega Pascal) to Revit YieldStrength/AllowableStress unit conversion
	/// </summary>
	/// <param name="value">in N/mm2 (MPa or Mega Pascal), for example 330</param>
	/// <returns>YieldStrength/AllowableStress in Revit specific unit (3 28083 98950 131 E-006)</returns>
	public static double NperMM2ToRevitYieldStrength(this double value) {
		// Inverse of RevitYieldStrengthToNperMM2, which multiplies by the same factor.
		return value / 3.28083989501312e-06;
	}
	/// <summary>
	/// Revit YieldStrength/AllowableStress unit to N/mm2 (Mega Pascal)  conversion
	/// </summary>
	/// <param name="value">in Revit specific unit (3 28083 98950 131 E-006), for example 380000000</param>
	/// <returns>value in N/mm2 (MPa or Mega Pascal)</returns>
	public static double RevitYieldStrengthToNperMM2(this double value){
		return value * 3.28083989501312e-06;
	}

	/// <summary>
	/// Not an extension method; call it as ItBaseExtensions.round. Adding 0.5 before Floor rounds
	/// halves upward: round(2.5) = 3 and round(-2.5) = -2.
	/// </summary>
	public static double round(double dValue, int iDecimalPlaces = 0) {

		double iPowerBase = Math.Pow(10, iDecimalPlaces);
		return Math.Floor(dValue*iPowerBase+0.5) / iPowerBase;
	}

	public static string toStringCfg(this double dValue){
		// Formats with ItConstants.LocalConfigCulture so the text can be parsed back with
		// asDoubleCfg under the same culture.
		return dValue.ToString(ItConstants.LocalConfigCulture);
	}
	#endregion
	#region int utilities
	//comparison utilities
	public static bool Eq(this int a, int b)
	{
		// Plain integer operators; the int comparisons give the double overloads' method names
		// exact semantics with no tolerance.
		return a == b;
	}

	public static bool Ne(this int a, int b)
	{
		return !(a == b);
	}

	public static bool Le(this int a, int b)
	{
		if ((a == b) || (a < b))
		{
			return true;
		}

		return false;
	}
	public static bool Ge(this int a, int b)
	{
		if ((a == b) || (a > b))
		{
			return true;
		}

		return false;
	}
	public static bool Lt(this int a, int b)
	{
		if ((a < b) && (a != b))
		{
			return true;
		}
		return false;
	}
	public static bool Gt(this int a, int b)
	{
		return (a > b) && (a != b);
	}

	//unit conversions

	public static double FeetToMeter(this int value){
		return value * ItConstants.FeetToMeter;
	}
	public static double MeterToFeet(this int value){
		return value / ItConstants.FeetToMeter;
	}
	public static double MilimiterToFoot(this int value){
		// ItConstants.FeetToMM is applied as millimeters per foot.
		return value / ItConstants.FeetToMM;
	}
	public static bool isNullOrEmpty(this string value){
		return string.IsNullOrEmpty(value);
	}
	public static ICollection<T> ToCollection<T>(this IEnumerable<T> items){
		// Both ToCollection and ToReadOnlyCollection copy the items into a new List right away, so
		// later changes to the source do not show.
		return items.ToList();
	}
	public static System.Collections.ObjectModel.ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> items){
		return items.ToList().AsReadOnly();
	}
	#endregion
	#region generic type utilities

	public static bool asBool(this sbyte b){
		// Values other than 0 and 1 trip the assert and then return false; e.g. 2 gives false.
		ItDebug.assert(b == 1 || b == 0, "No valid bool value");
		return b == 1;
	}
	public static bool asBool(this byte b){
		ItDebug.assert(b == 1 || b == 0, "No valid bool value");
		return b == 1;
	}
	public static bool asBool(this short b){
		ItDebug.assert(b == 1 || b == 0, "No valid bool value");
		return b == 1;
	}
	public static bool asBool(this ushort b){
		ItDebug.assert(b == 1 || b == 0, "No valid bool value");
		return b == 1;
	}
	public static bool asBool(this int b){
		ItDebug.assert(b == 1 || b == 0, "No valid bool value");
		return b == 1;
	}
	public static bool asBool(this uint b){
		ItDebug.assert(b == 1u || b == 0u, "No valid bool value");
		return b == 1u;
	}
	public static bool asBool(this long b){
		ItDebug.assert(b == 1L || b == 0L, "No valid bool value");
		return b == 1L;
	}
	public static bool asBool(this ulong b){
		ItDebug.assert(b == 1ul || b == 0ul, "No valid bool value");
		return b == 1ul;
	}
	public static bool asBool(this char b){
		ItDebug.assert(b == 1 || b == 0, "No valid bool value");
		return b == 1;
	}
	public static bool asBool(this string b){
		// A null string throws here. ToLower makes "TRUE" and "True" match; any other text asserts
		// and returns false.
		string valCheck = b.ToLower();
		//string 1 : 0 are valid Bool indicators for string ...
		if (valCheck == "1") {
			return true;
		}
		else if (valCheck == "0")	{
			return false;
		}else if (valCheck == "true")	{
			return true;
		}
		else if (valCheck == "false")	{
			return false;
		}

		ItDebug.assert(false, "No valid bool value"); 
		return false;
	}

	public static double asDouble(this string sValue){
		// Parses with the current culture's number format, so the accepted decimal separator
		// depends on the machine; asDoubleCfg uses the fixed config culture instead.
		return double.Parse(sValue, CultureInfo.CurrentCulture.NumberFormat);
	}

	public static double asDoubleCfg(this string sValue){
		return double.Parse(sValue, ItConstants.LocalConfigCulture);
	}
	#endregion

	#region generic predicate combinations

	public static Predicate<T> And<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		// The combinators capture both delegates and evaluate them on each call. And and Or
		// short-circuit, so newPredicate may not run; Xor and Xnor always run both.
		return t => original(t) && newPredicate(t);
	}
	public static Predicate<T> Or<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => original(t) || newPredicate(t);
	}
	public static Predicate<T> Not<T>(this Predicate<T> original) {
		return t => !original(t);
	}
	public static Predicate<T> AndNot<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => original(t) && !newPredicate(t);
	}
	public static Predicate<T> OrNot<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => original(t) || !newPredicate(t);
	}
	public static Predicate<T> Nand<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => !original(t) || !newPredicate(t);
	}
	public static Predicate<T> Nor<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => !(original(t) || newPredicate(t));
	}
	public static Predicate<T> Xor<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => original(t) != newPredicate(t);
	}
	public static Predicate<T> Xnor<T>(this Predicate<T> original, Predicate<T> newPredicate) {
		return t => original(t) == newPredicate(t);
	}


	public static Func<T, bool> And<T>(this Func<T, bool> original, Func<T, bool> newPredicate) {
		return t => original(t) && newPredicate(t);
	}
	public static Func<T, bool> Or<T>(this Func<T, bool> original, Func<T, bool> newPredicate) {
		return t => original(t) || newPredicate(t);
	}
	/// <summary>
	/// Not an extension method, unlike the Predicate overload; call it as ItBaseExtensions.Not(f).
	/// </summary>
	public static Func<T, bool> Not<T>(Func<T, bool> original) {
		return t => !original(t);
	}
	#endregion

	#region IEnumerable with LooseCast

	public static IEnumerable<T> LooseCast<T>(this IEnumerable source){
		// Builds the list eagerly and silently skips elements that are not T, including nulls,
		// where Enumerable.Cast would throw.
		List<T> ret = new List<T>();
		foreach(var entry in source){
			if(entry is T){
				ret.Add((T)entry);
			}
		}
		return ret;
	}
	#endregion

	#region IEnumerable convenience methods
	public static bool none<TSource>(this IEnumerable<TSource> source) {
		// A null source counts as empty, so none returns true and any returns false instead of
		// throwing.
		return (source == null) || (!source.Any());
	}

	public static bool none<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) {
		return (source == null) || (!source.Any(predicate));
	}

	public static bool any<TSource>(this IEnumerable<TSource> source) {
		return (source != null) && source.Any();
	}

	public static bool any<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate) {
		return (source != null) && source.Any(predicate);
	}

	public static TSource Min<TSource>(this IEnumerable<TSource> source, IComparer<TSource> comparer) where TSource : class {
		// A null source returns null before the comparer is checked. An empty source also returns
		// null.
		if (source == null) {
			return null;
		}

		if (comparer == null) {
			throw new ArgumentNullException(nameof(comparer), "comparer may not be null");
		}

		TSource value = null;
		foreach (TSource x in source) {
			// Strict < keeps the first of equal minima; Max uses strict > and keeps the first of
			// equal maxima.
			if ((value == null) || (comparer.Compare(x, value) < 0)) {
				value = x;
			}
		}
		return value;
	}

	public static TSource Max<TSource>(this IEnumerable<TSource> source, IComparer<TSource> comparer) where TSource : class {
		if (source == null) {
			return null;
		}

		if (comparer == null) {
			throw new ArgumentNullException(nameof(comparer), "comparer may not be null");
		}

		TSource value = null;
		foreach (TSource x in source) {
			if ((value == null) || (comparer.Compare(x, value) > 0)) {
				value = x;
			}
		}

		return value;
	}

	public static void split<T>(this IEnumerable<T> list, Predicate<T> test, out List<T> trueList,
		out List<T> falseList) {
		// Both lists are always created, so callers get empty lists for a null input rather than
		// nulls.
		trueList = new List<T>();
		falseList = new List<T>();

		if (list.isNull()) {
			return;
		}

		if (test.isNull()) {
			// A null test sends every item to trueList.
			test = obj => true;
		}

		foreach (var item in list) {
			if (test(item)) {
				trueList.Add(item);
			} else {
				falseList.Add(item);
			}
		}
	}

	public static IEnumerable<TSource> WhereNot<TSource>(this IEnumerable<TSource> source,
		Predicate<TSource> predicate) {
		// Inverts the predicate once, then filters lazily through Enumerable.Where.
		predicate = predicate.Not();
		return source.Where(t=> predicate(t));
	}
	
	public static IEnumerable<TSource> WhereNotNull<TSource>(this IEnumerable<TSource> source) where TSource : class {

		// Deferred filter that drops null references.
		return source.Where(t=> t != null);
	}

	/// <summary>
	/// Converts an IEnumerable with ints to get its ranges
	/// Solved in https://stackoverflow.com/questions/3942213/group-a-sequence-of-ints-as-ranges
	/// </summary>
	/// <param name="nums">source list</param>
	/// <returns>List of Tuples of int, where the first item is the start of the range and the second one is the end of the range, when the values are sparce, start == end</returns>
	public static IEnumerable<Tuple<int, int>> toRanges(this IEnumerable<int> nums) {
		// The sequence is enumerated more than once (Any, First, then the loop), so deferred
		// sources are re-evaluated. The input is expected in ascending order.
		if (none(nums)) {
			yield break;
		}
		// Setting end to start - 1 makes the first element look consecutive, so no empty range is
		// emitted before it.
		int start = nums.First(),
			end = start - 1;

		// Trace for [1,2,3,7,8]: end grows to 3, then 7 breaks the run and yields (1,3), and the
		// final yield gives (7,8). A repeated value starts a new range: [1,1,2] gives (1,1),(1,2).
		foreach (int _current in nums) {
			if (_current != (end + 1)) {
				yield return Tuple.Create(start, end);
				start = _current;
			}
			end = _current;
		}
		if (end < start) {
			end = start;
		}
		yield return Tuple.Create(start, end);
	}

	/// <summary>
	/// Merges ranges with overlapping or same edges together according to rule:
	/// 1 < 3; 2 < 4; 0 < 5
	/// Where the result set should be Tuple(1, 3)(2, 4)(0,5)
	/// </summary>
	/// <param name="ranges">by ref operated list, as this operator ranges as a list.####Invalid Ranges where the start is larger then the end are not supported!!</param>
	public static void mergeRanges(this List<Tuple<int, int>> ranges) {
		// Sorts by start, then merges each neighbour whose start is at most the left end + 1, so
		// touching ranges join too: (1,3),(4,6) becomes (1,6). The pass repeats while the count
		// keeps shrinking, so a chain like (1,3),(2,4),(3,5) is reduced over several passes to
		// (1,5).
		if (ranges.Any()) {
			int count;
			do {
				count = ranges.Count;
				ranges.Sort((left, right) => left.Item1.CompareTo(right.Item1));
				// The loop runs over a copy because ranges itself is changed inside it.
				var rangesCopy = ranges.ToList();
				var left = rangesCopy.First();
				foreach (var right in rangesCopy) {
					if (right == left) {
						continue;
					}

					// The merged tuple is appended to ranges but left moves to the original right,
					// so chained overlaps are resolved in the next pass of the do-while.
					if (right.Item1 <= left.Item2 + 1) {
						ranges.Remove(left);
						ranges.Remove(right);
						ranges.Add(new Tuple<int, int>(left.Item1, Math.Max(left.Item2, right.Item2)));
					}

					left = right;
				}
			} while (ranges.Count < count);

			ranges.Sort((left, right) => left.Item1.CompareTo(right.Item1));
		}
	}
	
	/// <summary>
	/// Merges ranges with overlapping or same edges together according to rule:
	/// 1 < 3; 2 < 4; 0 < 5
	/// Where the result set should be Tuple(1, 3)
	/// </summary>
	/// <param name="ranges">by ref operated list, as this operator ranges as a list.####Invalid Ranges where the start is larger then the end are not supported!!</param>
	public static void mergeRanges(this List<Tuple<double, double>> ranges, out List<Tuple<double, double>> merged) {
		// Uses the same pass-until-stable scheme as the int overload. Each time two ranges merge,
		// both inputs (right first, then left) are appended to merged, which can include tuples
		// made by an earlier merge in the same call.
		merged = new List<Tuple<double, double>>();
		if (ranges.Any()) {
			int count;
			do {
				count = ranges.Count;
				// Both sorts in this method call the instance method double.CompareTo, so ordering
				// is exact, while the overlap test below uses the epsilon-based Le.
				ranges.Sort((left, right) => left.Item1.CompareTo(right.Item1));
				var rangesCopy = ranges.ToList();
				var left = rangesCopy.First();
				foreach (var right in rangesCopy) {
					if (right == left) {
						continue;
					}

					// Overlap or touch within ItConstants.Epsilon counts as a merge; adding
					// double.Epsilon barely shifts values away from zero.
					if (right.Item1.Le(left.Item2 + double.Epsilon)) {
						ranges.Remove(left);
						ranges.Remove(right);
						merged.Add(new Tuple<double, double>(right.Item1, right.Item2));
						merged.Add(new Tuple<double, double>(left.Item1, left.Item2));

						ranges.Add(new Tuple<double, double>(left.Item1, Math.Max(left.Item2, right.Item2)));
					}

					left = right;
				}
			} while (ranges.Count < count);

			ranges.Sort((left, right) => left.Item1.CompareTo(right.Item1));
		}
	}

	/// <summary>
	/// Converts a ledger of ranges into a ledger of distinct sequences
	/// 1 < 3; 2 < 4; 0 < 5
	/// Where the result set should be Tuple(0,1)(3,5)
	/// </summary>
	/// <param name="ranges">keeps ledger ranges upper and lower boundaries (0 - 3; 1 - 4; 0 - 5)</param>
	/// <param name="sequences">will be filled with Tuple<lowerBoundary, upperBoundary> with continuos not overlapping ranges each (0-1),(3,5)</param>
	public static void asDistinctSequences(this List<Tuple<double, double>> ranges, out List<Tuple<double, double>> sequences) {
		// Every range boundary becomes a marker flagged true for a start and false for an end.
		// Consecutive markers in ascending order form the output segments, except a gap running
		// from an end to the next start. Example: (0,3),(1,4) gives (0,1),(1,3),(3,4); (0,1),(2,3)
		// gives (0,1),(2,3) with the gap 1–2 dropped.
		sequences = new List<Tuple<double, double>>();
		if (ranges.Any()) {
			List<Tuple<double, bool>> marked = new List<Tuple<double, bool>>();
			foreach (var interval in ranges) {
				ItDebug.assert(interval.Item1.Lt(interval.Item2), "lower bound value of the Interval MUST be less then upper one!");
				marked.Add(new Tuple<double, bool>(interval.Item1,	true));
				marked.Add(new Tuple<double, bool>(interval.Item2,  false));
			}
			marked.Sort((int1, int2) => int1.Item1.CompareTo(int2.Item1));
			// Stack(IEnumerable) pushes in list order, so after reversing, the smallest value sits
			// on top and the pops come out ascending.
			marked.Reverse();

			Stack<Tuple<double, bool>> stack = new Stack<Tuple<double, bool>>(marked);
			while (stack.Count > 1) {
				var firstPos = stack.Pop();
				var sndPos = stack.Peek();
				// Pairs are kept when the first marker opens a range or the second closes one; an
				// end followed by a start is a gap.
				if (firstPos.Item2 || !sndPos.Item2) {
					sequences.Add(new Tuple<double,double>(firstPos.Item1, sndPos.Item1));	
				}
			}
		}
	}

	/// <summary>
	/// Expects ranges sorted and non-overlapping and returns the gaps between neighbours:
	/// (0,2),(5,7),(9,10) gives (2,5),(7,9). Fewer than two ranges give an empty list.
	/// </summary>
	public static List<Tuple<double, double>> invertRanges(this List<Tuple<double, double>> ranges) {
		List<Tuple<double, double>> outList = new List<Tuple<double, double>>();
	
		if (ranges.Count > 1) {
			for (int i = 0; i < ranges.Count - 1; i++) {
				outList.Add(new Tuple<double, double>(ranges[i].Item2, ranges[i + 1].Item1));
			}
		}

		return outList;
	}

	public static int firstContainingRange(this List<Tuple<double, double>> ranges, double valueToCheck){
		int indx = -1;
	
		for (int i = 0; i < ranges.Count; i++) {
			// Only strict interior points match, with tolerance: a value within epsilon of a bound
			// is not contained. Returns -1 when no range holds it.
			if(ranges[i].Item1.Lt(valueToCheck) && ranges[i].Item2.Gt(valueToCheck)){
				indx = i;
				break;
			}
		}
		return indx;
	}
	
	public static bool contains(this List<Tuple<int, int>> ranges, int value) {
		// Both bounds are inclusive, unlike firstContainingRange.
		return ranges.Any(t => t.Item1 <= value && t.Item2 >= value);
	}
	
	#endregion

	#region XmlElement to XmlNode
	/// <summary>
	/// Without a document a new XmlDocument is created; the node belongs to that document but is
	/// not inserted into it, so the caller must import or append it.
	/// </summary>
	public static XmlNode ToXmlNode(this XElement element, XmlDocument xmlDoc = null){
		using (var xmlReader = element.CreateReader()) {
			if (xmlDoc == null) {
				xmlDoc = new XmlDocument();
			}

			return xmlDoc.ReadNode(xmlReader);
		}
	}
	#endregion

	#region XLinq extensions

	public static string xElemPath(this XElement element){
		string path = "/";
		// Walks from the root down to element; e.g. b inside a gives "/a/b". Namespaced names
		// print in XName's "{namespace}local" form.
		var ancestors = element.AncestorsAndSelf().Reverse();
		foreach (var e in ancestors) {
			path += e.Name + (e == element ? string.Empty : "/");
		}
		return path;
	}

	#endregion

	#region TreeView

	/// <summary>
	/// Splits only at the first separator, and TreeNodeCollection.Find matches node Name (key), not
	/// Text, on one level at a time. If a deeper segment is missing, the ?? returns the deepest
	/// node found: for "A\B\C" with no C under B, B is returned.
	/// </summary>
	public static TreeNode findNode(this TreeView tree, string path) {
		if (string.IsNullOrWhiteSpace(path)) {
			return null;
		}
		var currentNode = tree.Nodes;
		var pathSegments = path.Split(new[] {tree.PathSeparator}, 2, StringSplitOptions.RemoveEmptyEntries);
		if (pathSegments.none()) {
			// A path made only of separators leaves no segments and returns TopNode, the first
			// visible node.
			return tree.TopNode;
		}
		var result = currentNode.Find(pathSegments[0], false).FirstOrDefault();
		if ((pathSegments.Length == 1) || result.isNull()) {
			return result;
		}
		return result.Nodes.findNode(pathSegments[1], tree.PathSeparator) ?? result;
	}
	
	/// <summary>
	/// Recursive step for findNode: same first-segment split and deepest-found fallback, with the
	/// separator passed along.
	/// </summary>
	public static TreeNode findNode(this TreeNodeCollection nodes, string path, string pathSeparator) {
		if (string.IsNullOrWhiteSpace(path)) {
			return null;
		}
		var pathSegments = path.Split(new[] {pathSeparator}, 2, StringSplitOptions.RemoveEmptyEntries);
		var result = nodes.Find(pathSegments[0], false).FirstOrDefault();
		if ((pathSegments.Length == 1) || result.isNull()) {
			return result;
		}
		return result.Nodes.findNode(pathSegments[1], pathSeparator) ?? result;
	}

	public static TreeNode[] findNodes(this TreeView tree, string text, bool includeChildren = true) {
		return tree.Nodes.findNodes(text, includeChildren);
	}
	
	/// <summary>
	/// Matches Text by case-sensitive substring and returns nodes in pre-order, each node before
	/// its descendants; with includeChildren false only this level is searched.
	/// </summary>
	public static TreeNode[] findNodes(this TreeNodeCollection nodes, string text, bool includeChildren = true)
    {
		var result = new List<TreeNode>();
	    foreach (TreeNode node in nodes)
	    {
		    if (node.Text.Contains(text))
		    {
			    result.Add(node);
		    }
		    if (includeChildren)
		    {
			    result.AddRange(node.Nodes.findNodes(text, true));
		    }			    
	    }
	    return result.ToArray();
    }

	#endregion

	#region Forms.ComboBox

	/// <summary>
	/// Adjusts a dropdowns width to maximum text contained width.
	/// </summary>
	/// <param name="comboBox">A combo box.</param>
	public static int adjustComboDropDownWidth(this ComboBox comboBox)
	{
		// The scrollbar width is added only when the list will scroll, i.e. when there are more
		// items than MaxDropDownItems.
		int scrollBarWidth = comboBox.Items.Count > comboBox.MaxDropDownItems
			? SystemInformation.VerticalScrollBarWidth : 0;
		
		// Measures each item's ToString in the combo's font. Concat with the current DropDownWidth
		// means the width never shrinks, and an empty list keeps it unchanged.
		int width = comboBox.Items.Cast<object>()
			.Select(item => new { item, textWidth = TextRenderer.MeasureText(item.ToString(), comboBox.Font).Width })
			.Select(a => a.textWidth + scrollBarWidth)
			.Concat(new[] { comboBox.DropDownWidth })
			.Max();		
		comboBox.DropDownWidth = width;
		return width;
	}

	#endregion

	#region Control
	
	//to use it instead of Framework Action/Func long time invocation
	public static void processChildControls(this Control control, Action<Control> action) {
		// Post-order walk: a child's descendants are handled before the child, and the starting
		// control itself is never passed to action.
		foreach (Control childControl in control.Controls) {
			ItBaseExtensions.processChildControls(childControl, action);
			action(childControl);
		}
	}

	/// <summary>
	/// Returns a list of control collection for the given control collection
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="controls">to get its Children</param>/
	/// <param name="collectedControls"></param>
	/// <returns>List<T>: list of all controls in the whole controls tree of type T</returns>
	public static void ChildControlsOfType<T>(this Control.ControlCollection controls, List<T> collectedControls) {
		// Adds this level's matches to the caller's list (it is never cleared), then recurses into
		// each control's Controls, so all matches at one level come before those nested beneath
		// them.
		controls.GetList<Control>().split(control=>control is T, out var trueControls, out _);
		
		collectedControls.AddRange(trueControls.OfType<T>());
		foreach (Control control in controls) {
			control.Controls.ChildControlsOfType<T>(collectedControls);
		}
	}
	#endregion
} //class 


}; //namespace
