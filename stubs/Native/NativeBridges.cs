// Stand-in for the start-up of the native core's bridge layer: as each native module does when it
// loads, it runs the module's bridge registrations: every bridge and wrapper creator's create()
// and every Module1 Init*Bridge / Ensure*BridgeCreated function that the add-in library holds.
using System;
using System.Linq;
using System.Reflection;

namespace Native
{
    internal static class NativeBridges
    {
        private static bool s_started;

        internal static void Start()
        {
            lock (typeof(NativeBridges))
            {
                if (s_started)
                    return;
                s_started = true;
            }
            Type[] types = LoadableTypes.Of(typeof(NativeBridges).Assembly);
            foreach (Type type in types.Where(t => !t.IsInterface && (typeof(InterfaceBridgeCreator).IsAssignableFrom(t) || typeof(InterfaceManagedWrapperCreator).IsAssignableFrom(t))).OrderBy(t => t.FullName))
                type.GetMethod("create", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, Type.EmptyTypes, null)?.Invoke(null, null);
            foreach (MethodInfo init in typeof(Module1).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                         .Where(m => m.GetParameters().Length == 0 && (m.Name.StartsWith("Init") && m.Name.EndsWith("Bridge") || m.Name.StartsWith("Ensure") && m.Name.EndsWith("BridgeCreated")))
                         .OrderBy(m => m.Name))
                init.Invoke(null, null);
        }
    }
}
