// Stand-in for the script engine's abstract syntax tree (ProtoCore.AST.AssociativeAST): the
// literal, identifier, list, function-call and assignment nodes that a node's BuildOutputAst
// emits, and AstFactory, which builds them. Dynamo.Engine.EngineController evaluates them.
using System.Collections.Generic;
using System.Linq;

namespace ProtoCore.AST.AssociativeAST
{
    public abstract class AssociativeNode { }

    public class IntNode : AssociativeNode
    {
        public IntNode(long value) { Value = value; }
        public long Value { get; set; }
        public override string ToString() => Value.ToString();
    }

    public class StringNode : AssociativeNode
    {
        public string Value { get; set; }
        public override string ToString() => "\"" + Value + "\"";
    }

    public class IdentifierNode : AssociativeNode
    {
        public IdentifierNode(string name) { Value = Name = name; }
        public string Name { get; set; }
        public string Value { get; set; }
        public override string ToString() => Name;
    }

    public class ExprListNode : AssociativeNode
    {
        public List<AssociativeNode> Exprs { get; set; } = new List<AssociativeNode>();
        public override string ToString() => "{" + string.Join(", ", Exprs) + "}";
    }

    public class FunctionCallNode : AssociativeNode
    {
        public AssociativeNode Function { get; set; }
        public List<AssociativeNode> FormalArguments { get; set; } = new List<AssociativeNode>();
        public override string ToString() => Function + "(" + string.Join(", ", FormalArguments) + ")";
    }

    /// <summary>A qualified name: LeftNode is the class, RightNode the function call on it.</summary>
    public class IdentifierListNode : AssociativeNode
    {
        public AssociativeNode LeftNode { get; set; }
        public AssociativeNode RightNode { get; set; }
        public override string ToString() => LeftNode + "." + RightNode;
    }

    public class BinaryExpressionNode : AssociativeNode
    {
        public BinaryExpressionNode(AssociativeNode left, AssociativeNode right, ProtoCore.DSASM.Operator optr)
        {
            LeftNode = left; RightNode = right; Optr = optr;
        }
        public AssociativeNode LeftNode { get; set; }
        public AssociativeNode RightNode { get; set; }
        public ProtoCore.DSASM.Operator Optr { get; set; }
        public override string ToString() => LeftNode + " = " + RightNode;
    }

    public static partial class AstFactory
    {
        public static IdentifierNode BuildIdentifier(string name) => new IdentifierNode(name);

        public static AssociativeNode BuildExprList(List<AssociativeNode> nodes) => new ExprListNode { Exprs = nodes.ToList() };

        public static AssociativeNode BuildFunctionCall(string className, string functionName, List<AssociativeNode> arguments)
        {
            return new IdentifierListNode
            {
                LeftNode = BuildIdentifier(className),
                RightNode = new FunctionCallNode { Function = BuildIdentifier(functionName), FormalArguments = arguments ?? new List<AssociativeNode>() }
            };
        }

        public static BinaryExpressionNode BuildAssignment(AssociativeNode lhs, AssociativeNode rhs) =>
            new BinaryExpressionNode(lhs, rhs, ProtoCore.DSASM.Operator.assign);
    }
}

namespace ProtoCore.DSASM
{
    /// <summary>
    /// Only assignment is defined here; the script engine's Operator enum also has arithmetic,
    /// comparison and logical operators.
    /// </summary>
    public enum Operator { assign }
}
