// Stand-in for the visual-programming library's engine (Dynamo.Engine.EngineController and the
// script virtual machine behind it), reduced to what a graph run of single nodes needs: it binds
// the node's inputs to identifiers, has the node build its AST, tells it that it was built, and
// evaluates the assignments: literals, lists, identifiers, and calls of public static functions
// that are named by their class's full name (arguments converted to the parameter types, lists to
// typed lists or arrays).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dynamo.Graph.Nodes;
using ProtoCore.AST.AssociativeAST;

namespace Dynamo.Engine
{
    public class EngineController
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Runs one node on the given input values and returns the values of its outputs.</summary>
        public object[] Execute(NodeModel node, params object[] inputs)
        {
            var inputAst = new List<AssociativeNode>();
            for (int i = 0; i < node.InPorts.Count; i++)
            {
                string name = node.AstIdentifierBase + "_in" + i;
                values[name] = i < inputs.Length ? inputs[i] : null;
                inputAst.Add(AstFactory.BuildIdentifier(name));
            }
            List<AssociativeNode> statements = node.BuildOutputAst(inputAst).ToList();
            node.NotifyBuilt();
            foreach (AssociativeNode statement in statements)
                Run(statement);
            return Enumerable.Range(0, node.OutPorts.Count)
                .Select(i => values.TryGetValue(node.GetAstIdentifierForOutputIndex(i).Name, out object v) ? v : null).ToArray();
        }

        private void Run(AssociativeNode statement)
        {
            if (statement is BinaryExpressionNode assignment && assignment.LeftNode is IdentifierNode target)
                values[target.Name] = Evaluate(assignment.RightNode);
            else
                Evaluate(statement);
        }

        private object Evaluate(AssociativeNode node)
        {
            switch (node)
            {
                case null:
                    return null;
                case NullNode _: return null;
                case IntNode i: return i.Value;
                case StringNode s: return s.Value;
                case IdentifierNode id:
                    return values.TryGetValue(id.Name, out object value) ? value : throw new InvalidOperationException("Unknown variable " + id.Name);
                case ExprListNode list: return list.Exprs.Select(Evaluate).ToList();
                case IdentifierListNode call when call.LeftNode is IdentifierNode cls && call.RightNode is FunctionCallNode fn:
                    return Call(cls.Name, ((IdentifierNode)fn.Function).Name, fn.FormalArguments.Select(Evaluate).ToArray());
                default:
                    throw new NotSupportedException("Cannot evaluate " + node.GetType().Name);
            }
        }

        private static object Call(string className, string functionName, object[] arguments)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new MissingMemberException("No class " + className);
            // The first public static method with this argument count is taken. The script engine
            // instead chooses overloads by argument type, and it calls a single-value function
            // once per item when given a list, which this stub never does.
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == functionName && m.GetParameters().Length == arguments.Length)
                ?? throw new MissingMethodException(className, functionName);
            object[] converted = method.GetParameters().Select((p, i) => Convert(arguments[i], p.ParameterType)).ToArray();
            try
            {
                return method.Invoke(null, converted);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericArguments().Length == 1 ? type.GetGenericArguments()[0] : null;
            if (element != null && value is IEnumerable items && !(value is string))
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items)
                    list.Add(Convert(item, element));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                return list;
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
