/*
 * Holds the sentinel string "Any". IsAny compares ordinally and case-sensitively, so "any" or null
 * does not match.
 */
using Autodesk.DesignScript.Runtime;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    [IsVisibleInDynamoLibrary(false)]
    public abstract class AnyItem
    {
        public static bool IsAny(string _val)
        {
            return Value == _val;
        }

        public static string Value { get; } = "Any";
    }
}
