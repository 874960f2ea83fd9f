// Stand-in for the script engine's AST factory (ProtoCore.AST.AssociativeAST), the part the steel
// input nodes call: null and string literals, and calls of a static method named by a delegate.
using System;
using System.Collections.Generic;

namespace ProtoCore.AST.AssociativeAST
{
    public class NullNode : AssociativeNode
    {
        public override string ToString() => "null";
    }

    public static partial class AstFactory
    {
        public static NullNode BuildNullNode() => new NullNode();

        public static StringNode BuildStringNode(string value) => new StringNode { Value = value };

        public static AssociativeNode BuildFunctionCall<T1, TResult>(Func<T1, TResult> function, List<AssociativeNode> arguments) =>
            BuildFunctionCall(function.Method.DeclaringType.FullName, function.Method.Name, arguments);

        public static AssociativeNode BuildFunctionCall<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> function, List<AssociativeNode> arguments) =>
            BuildFunctionCall(function.Method.DeclaringType.FullName, function.Method.Name, arguments);
    }
}
