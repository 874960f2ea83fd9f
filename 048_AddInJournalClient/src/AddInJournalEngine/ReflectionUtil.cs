using System;
using System.Linq;
using System.Reflection;

namespace AddInJournalEngine
{
    /// <summary>
    /// Calls a journal control's method by the name written in a journal line, public or not,
    /// with the line's (encoded) text arguments.
    /// </summary>
    public static class ReflectionUtil
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        public static object Invoke(object target, string methodName, params string[] args)
        {
            args = (args ?? new string[0]).Select(JournalParser.Decode).ToArray();
            MethodInfo[] candidates = target.GetType().GetMethods(Flags).Where(m => m.Name == methodName).ToArray();
            foreach (MethodInfo method in candidates)
            {
                ParameterInfo[] parameters = method.GetParameters();
                // A params string[] method takes every argument of the line.
                if (parameters.Length == 1 && parameters[0].ParameterType == typeof(string[]) && parameters[0].IsDefined(typeof(ParamArrayAttribute), false))
                    return method.Invoke(target, new object[] { args });
                if (parameters.Length == args.Length && parameters.All(p => p.ParameterType == typeof(string)))
                    return method.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().FullName, methodName);
        }
    }
}
