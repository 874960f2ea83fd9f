using System.IO;
using Autodesk.Revit.Proxy.DB.Structure;
using Xunit;

namespace Tests
{
    public class StructuralBridgeTests
    {
        [Fact]
        public void StartRunsTheStructuralModulesInitFunctionsThatRegisterTheirBridges()
        {
            var output = new StringWriter();
            // Start writes the names of the bridge creators it registers to the given writer.
            ExampleHost.Program.Start(output);
            Assert.IsType<Autodesk.Revit.Proxy.DB.Steel.IFramingProfileServerBridgeCreator>(MapOfBridgeCreators.find(typeof(Autodesk.Revit.Proxy.DB.Steel.IFramingProfileServerBase)));
            Assert.IsType<IStructuralSectionsServerBridgeCreator>(MapOfBridgeCreators.find(typeof(IStructuralSectionsServerBase)));
            Assert.Contains("Autodesk.Revit.Proxy.DB.Structure.IHoleDefinitionServerBridgeCreator", output.ToString());
        }

        [Fact]
        public unsafe void ProxyMadeFromANativeObjectOwnsItOnlyWhenTold()
        {
            // Without ownership, disposing the proxy leaves the 56-byte block live, so the test
            // frees it itself at the end.
            var data = (FramingProfileServiceData*)Module1.@new(56);
            FramingProfileServiceDataProxy borrowed = null;
            Module1.FramingProfileServiceDataToProxy(data, ref borrowed);
            borrowed.Dispose();
            Assert.True(Native.NativeHeap.IsLive(data));

            var hub = (Native.Hub*)Module1.@new(8);
            // Passing true gives the proxy ownership, so Dispose frees the hub.
            var owner = (HubProxy)Module1.HubProxy_Hub_Creator(hub, true);
            owner.Dispose();
            Assert.False(Native.NativeHeap.IsLive(hub));
            Module1.delete(data, 56);
        }
    }
}
