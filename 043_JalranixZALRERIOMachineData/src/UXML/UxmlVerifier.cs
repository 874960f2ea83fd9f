/*
 * Checks UXML object graphs against UxmlVerification attributes by reflection. IsValid collects a
 * ValidationField for each public instance property carrying the attribute, once per type and
 * afterwards from a cache. Each field then checks the occurrence count, string lengths, numeric
 * range and finally the nested value or list entries, which re-enter IsValid. A type takes part
 * only when it carries the attribute itself; otherwise it has no fields and any non-null instance
 * passes. The first failing rule ends the check with false, with no report of which rule failed.
 */
namespace Jalranix.ZALRERIO.MachineData.UXML
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The defaults describe a required single value with no length or range limit: MinOccurs and
    /// MaxOccurs of 1, MaxLength of long.MaxValue, and NaN bounds meaning the range checks are off.
    /// </summary>
    internal class UxmlVerificationAttribute : Attribute
    {
        public bool Skip { get; set; } = false;
        public int MinOccurs { get; set; } = 1;
        public int MaxOccurs { get; set; } = 1;
        public int MinLength { get; set; } = 0;
        public long MaxLength { get; set; } = long.MaxValue;
        public double MinValue { get; set; } = double.NaN;
        public double MaxValue { get; set; } = double.NaN;
    }

    internal static class UxmlVerifier
    {
        internal static bool IsValid(object obj)
        {
            // A null object is invalid, which also makes a null entry in a checked list fail.
            if (obj == null) return false;

            var type = obj.GetType();
            IEnumerable<ValidationField> fields = GetFields(type);
            foreach(var field in fields)
            {
                if(!field.Validate(obj)) return false;
            }

            return true;
        }

        private static IEnumerable<ValidationField> GetFields(Type type)
        {
            // Cache for later verification
            if (FieldsMap.TryGetValue(type, out IEnumerable<ValidationField> result))
            {
                return result;
            }

            // Perform collection
            var fields = GetFieldsFromType(type);

            // Cache result for later
            FieldsMap[type] = fields;

            return fields;
        }

        private static List<ValidationField> GetFieldsFromType(Type type)
        {
            // A collection type other than string is replaced by its single generic argument, so
            // List<UxmlRodstock> yields the rules of UxmlRodstock.
            if (type != typeof(string) && EnumerableType.IsAssignableFrom(type))
            {
                var regenericArgs = type.GenericTypeArguments;
                if (regenericArgs.Length == 1)
                {
                    type = regenericArgs[0];
                }
            }

            // With inherit set to false the attribute must sit on the type itself, not only on a
            // base class; a type without it, or with Skip set, gets no fields and passes.
            var typeRules = type.GetCustomAttribute<UxmlVerificationAttribute>(false);
            if (typeRules == null || typeRules.Skip)
            {
                return new List<ValidationField>();
            }

            var result = new List<ValidationField>();

            // Public instance properties include inherited ones, so rules on base-class properties
            // are collected too.
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach(var property in properties)
            {
                var rules = property.GetCustomAttribute<UxmlVerificationAttribute>();
                if (rules == null || rules.Skip) continue;

                var field = new ValidationField(property, rules);
                result.Add(field);
            }

            return result;
        }

        private class ValidationField
        {
            private UxmlVerificationAttribute rules { get; }
            private PropertyInfo property { get; }

            public ValidationField(PropertyInfo property, UxmlVerificationAttribute rules)
            {
                this.property = property;
                this.rules = rules;
            }

            public bool Validate(object obj)
            {
                if (rules.Skip)
                {
                    return true;
                }

                var value = property.GetValue(obj, null);
                // Only IList values are handled as lists; any other value, including a non-list
                // enumerable, is checked as a single value.
                var values = (value is string ? null : value as IList);

                if (!VerifyCount(value, values, out var allowedEmpty))
                {
                    return false;
                }

                // An optional value that is absent skips every later check, so a null or empty
                // optional string is never length-checked.
                if (allowedEmpty)
                {
                    return true;
                }

                if (!VerifyStringLength(value, values))
                {
                    return false;
                }

                if (!VerifyValueRange(value))
                {
                    return false;
                }

                if (!VerifySubElements(value, values))
                {
                    return false;
                }

                return true;
            }

            private bool VerifySubElements(object value, IEnumerable values)
            {
                if (value == null)
                {
                    return true;
                }

                // Lists have each entry validated against its own type's rules, while a single
                // value is validated directly; value types and strings carry no attribute and
                // pass.
                return values != null ? 
                    values.Cast<object>().All(UxmlVerifier.IsValid)
                    : UxmlVerifier.IsValid(value);
            }

            private bool VerifyValueRange(object value)
            {
                double comparable = double.NaN;
                // Only double and these integer types become a number; any other type, such as an
                // enum, leaves comparable as NaN for the comparisons below.
                if (value is double valueAsDouble) comparable = valueAsDouble;
                else if (value is long valueAsLong) comparable = valueAsLong;
                else if (value is ulong valueAsULong) comparable = valueAsULong;
                else if (value is int valueAsInt) comparable = valueAsInt;
                else if (value is uint valueAsUInt) comparable = valueAsUInt;
                else if (value is short valueAsShort) comparable = valueAsShort;
                else if (value is ushort valueAsUShort) comparable = valueAsUShort;
                else if (value is byte valueAsByte) comparable = valueAsByte;
                else if (value is sbyte valueAsSByte) comparable = valueAsSByte;

                // Each bound is used only when the attribute sets it; the default NaN leaves that
                // side unchecked.
                if (!double.IsNaN(rules.MinValue))
                {
                    if (!comparable.Ge(rules.MinValue)) return false;
                }

                if (!double.IsNaN(rules.MaxValue))
                {
                    if (!comparable.Le(rules.MaxValue)) return false;
                }

                return true;
            }

            private bool VerifyStringLength(object value, IEnumerable values)
            {
                // With the default MinLength of 0 and MaxLength of long.MaxValue there is nothing
                // to check, which keeps the ToString calls below off most properties.
                if (rules.MinLength <= 0 && rules.MaxLength >= long.MaxValue) return true;

                if (values != null)
                {
                    if(!VerifyListStringLength(values)) return false;
                }
                else
                {
                    // Attempt to force the value as string
                    var stringValue = value?.ToString();
                    // Non-string values are checked through their text form: a uint 123456 with
                    // MaxLength 5 gives "123456", six characters, and fails.
                    if (!VerifyStringLength(stringValue)) return false;
                }

                return true;
            }

            private bool VerifyCount(object value, IEnumerable values, out bool allowedEmpty)
            {
                allowedEmpty = false;

                // A required value that is null fails at once; boxed value types such as uint are
                // never null, so for them MinOccurs matters only through the list rules.
                if(rules.MinOccurs > 0 && value == null)
                {
                    return false;
                }

                // An empty list is not treated as absent: it continues to the count and nested
                // checks, where a MinOccurs of 0 lets zero entries through.
                if(rules.MinOccurs == 0 && (value == null || value is string emptyString && string.IsNullOrEmpty(emptyString)))
                {
                    allowedEmpty = true;
                    return true;
                }

                // Is this a list, so we apply the list counting rules?
                if(rules.MinOccurs > 1 || rules.MaxOccurs > 1)
                {
                    // Counting runs only when either bound exceeds 1, so a list marked 1..1 is
                    // never counted. Example: Infos allows 0..2, so three TEXTLINE entries give a
                    // count of 3 and fail; SpotWelds allows 1..int.MaxValue, so an empty list
                    // fails.
                    if (!VerifyListCount(values)) return false;
                }

                return true;
            }

            /// <summary>
            /// Each entry is converted with ToString and must meet the same length rule, as with
            /// the 20-character TEXTLINE limit on Infos.
            /// </summary>
            private bool VerifyListStringLength(IEnumerable values) => values.Cast<object>()
                .Select(value => { return value.ToString(); })
                .All(VerifyStringLength);

            private bool VerifyStringLength(string stringValue)
            {
                if (string.IsNullOrEmpty(stringValue))
                {
                    // Empty text passes only when no minimum length is set.
                    return rules.MinLength == 0;
                }

                if (stringValue.Length < rules.MinLength) return false;
                if (stringValue.Length > rules.MaxLength) return false;

                return true;
            }

            private bool VerifyListCount(IEnumerable values)
            {
                ItDebug.assert(values != null);

                // A list rule on a property whose value is not an IList ends here with false.
                if (values == null)
                {
                    return false;
                }

                var valuesEnumerated = values.Cast<object>();
                var count = valuesEnumerated.Count();
                // Both bounds are inclusive, so a count equal to MinOccurs or MaxOccurs passes.
                if (count < rules.MinOccurs || count > rules.MaxOccurs)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Per-type cache filled by GetFields; entries are never removed, so reflection over each
        /// type's properties happens only once.
        /// </summary>
        private static readonly Dictionary<Type, System.Collections.Generic.IEnumerable<UxmlVerifier.ValidationField>> FieldsMap = new();
        private readonly static Type EnumerableType = typeof(IEnumerable);
    }
}
