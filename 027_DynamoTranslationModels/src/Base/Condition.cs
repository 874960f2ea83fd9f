using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dynamo.Proxy;

namespace Dynamo.Translation.Base
{
    /// <summary>
    /// The comparisons a condition can make, in the order of Condition.OperatorStrings.
    /// </summary>
    public enum ComparisonOperator
    {
        Equal,
        NotEqual,
        Contains,
        GreaterThan,
        LessThan
    }

    /// <summary>
    /// A test of one property of an imported object against a value. Two conditions are equal when
    /// their name, operator and value are.
    /// </summary>
    public record Condition(PropertyName Name, ComparisonOperator Operator, string Value)
    {
        /// <summary>
        /// The text shown for each operator, indexed by ComparisonOperator.
        /// </summary>
        public static IList<string> OperatorStrings { get; } = new[] { "=", "!=", "contains", ">", "<" };

        /// <summary>
        /// Whether any value of the object's property passes the comparison (for NotEqual: none
        /// equals the value). Greater and less compare numbers; a value that is no number fails.
        /// </summary>
        public bool Matches(ImportedObject importedObject)
        {
            IEnumerable<string> values = importedObject.GetPropertyValues(Name);
            switch (Operator)
            {
                case ComparisonOperator.Equal:
                    return values.Contains(Value);
                case ComparisonOperator.NotEqual:
                    return !values.Contains(Value);
                case ComparisonOperator.Contains:
                    return values.Any(v => v.IndexOf(Value ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0);
                case ComparisonOperator.GreaterThan:
                    return TryNumber(Value, out double limit) && values.Any(v => TryNumber(v, out double d) && d > limit);
                case ComparisonOperator.LessThan:
                    return TryNumber(Value, out limit) && values.Any(v => TryNumber(v, out double d) && d < limit);
                default:
                    return false;
            }
        }

        private static bool TryNumber(string text, out double number)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
