// Stand-in for the visual-programming runtime attributes (Autodesk.DesignScript.Runtime): they mark
// what a zero-touch library shows as nodes and how their outputs and arguments are read.
using System;

namespace Autodesk.DesignScript.Runtime
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class IsVisibleInDynamoLibraryAttribute : Attribute
    {
        public IsVisibleInDynamoLibraryAttribute(bool visible) { Visible = visible; }
        public bool Visible { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class SupressImportIntoVMAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class MultiReturnAttribute : Attribute
    {
        public MultiReturnAttribute(params string[] keys) { ReturnKeys = keys; }
        public string[] ReturnKeys { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class DefaultArgumentAttribute : Attribute
    {
        public DefaultArgumentAttribute(string argumentExpression) { ArgumentExpression = argumentExpression; }
        public string ArgumentExpression { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class ArbitraryDimensionArrayImportAttribute : Attribute { }
}
