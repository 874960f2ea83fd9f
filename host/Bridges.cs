// The example host's report of the bridge layer: the bridge creators and managed-wrapper creators
// that the native modules registered when the stand-in application started.
using System.IO;

namespace ExampleHost
{
    public static partial class Program
    {
        static partial void PrintBridges(Session session, TextWriter output)
        {
            var bridges = global::MapOfBridgeCreators.All;
            var wrappers = global::MapOfManagedWrapperCreators.All;
            output.WriteLine($"{bridges.Count} bridge creator(s) registered");
            foreach (var bridge in bridges)
                output.WriteLine($"  bridge {bridge.Key.FullName} -> {bridge.Value.GetType().FullName}");
            output.WriteLine($"{wrappers.Count} managed wrapper creator(s) registered");
            foreach (var wrapper in wrappers)
                output.WriteLine($"  wrapper {wrapper.Key.FullName} -> {wrapper.Value.GetType().FullName}");
        }
    }
}
