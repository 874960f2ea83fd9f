using System.IO;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB;
using Xunit;

namespace Tests
{
    public class NativeProxyTests
    {
        [Fact]
        public void StartRunsTheModulesEnsureFunctionsThatRegisterTheirBridges()
        {
            var output = new StringWriter();
            ExampleHost.Program.Start(output);
            // Start must already have registered both bridge creators; find looks each one up by
            // the managed server interface type.
            Assert.IsType<ICustomFieldServerBridgeCreator>(MapOfBridgeCreators.find(typeof(Autodesk.Revit.Proxy.DB.ExternalService.ICustomFieldServerBase)));
            Assert.IsType<Autodesk.Revit.Proxy.UI.IManageLinkServerBaseBridgeCreator>(MapOfBridgeCreators.find(typeof(Autodesk.Revit.Proxy.DB.ExternalService.IManageLinkServerBaseBase)));
            Assert.Contains("Autodesk.Revit.Proxy.UI.IExternalDataManagerServerBridgeCreator", output.ToString());
        }

        [Fact]
        public unsafe void ConverterToNativeFollowsTheNullRulesOfItsParameter()
        {
            // A non-null sentinel pointer, so a call that leaves the slot alone can be told apart
            // from one that writes null.
            DGNImportOptions* slot = (DGNImportOptions*)1;
            // With no parameter description, a null proxy leaves the slot as it was.
            Module1.ConvertDgnImportOptionsToNative(null, &slot, null);
            Assert.True(slot == (DGNImportOptions*)1);

            Module1.ConvertDgnImportOptionsToNative(null, &slot, new ManagedProxyToNativeParameter("options", ManagedProxyToNativeOption.AllowNull));
            Assert.True(slot == null);

            // Without AllowNull, a null proxy throws and names the parameter.
            var e = Assert.ThrowsAny<Autodesk.Revit.Exceptions.ArgumentNullException>(() => { DGNImportOptions* s; Module1.ConvertDgnImportOptionsToNative(null, &s, new ManagedProxyToNativeParameter("options")); });
            Assert.Equal("options", e.ParamName);

            var native = (DGNImportOptions*)Module1.@new(8);
            // true: the proxy owns the native object, so disposing it frees the block, as IsLive
            // shows after the using.
            using (var proxy = new DGNImportOptionsProxy(native, true))
            {
                Module1.ConvertDgnImportOptionsToNative(proxy, &slot, null);
                Assert.True(slot == native);
            }
            Assert.False(Native.NativeHeap.IsLive(native));
        }

        [Fact]
        public unsafe void RowDataHandleHandsItsObjectToTheProxyAndANullColourWithoutParameterIsSkipped()
        {
            var row = (CustomFieldOneRowData*)Module1.@new(8);
            var handle = (System.IntPtr)row;
            CustomFieldOneRowDataProxy proxy = null;
            // The handle gives up its object: it is zeroed, and the proxy frees the row once
            // disposed.
            Module1.CustomFieldOneRowDataNativeToManaged((CustomFieldOneRowDataHandle*)&handle, ref proxy);
            Assert.Equal(System.IntPtr.Zero, handle);
            proxy.Dispose();
            Assert.False(Native.NativeHeap.IsLive(row));

            // A non-zero colour shows that a null source with no parameter writes nothing.
            uint colour = 0x123456;
            Module1.ColorManagedToNative(null, &colour, null);
            Assert.Equal(0x123456u, colour);
        }

        [Fact]
        public unsafe void ProxyOverABorrowedObjectThrowsInvalidObjectExceptionOnceTheNativeSideFreesIt()
        {
            var leader = (Native.Leader*)Module1.@new(8);
            // false: the proxy only borrows the object, so freeing it on the native side must make
            // the proxy invalid rather than leave a dangling pointer behind it.
            var proxy = (LeaderProxy)Module1.LeaderProxy_Leader_Creator(leader, false);
            Assert.True(proxy.IsValidObject);
            Assert.True(proxy.getNativeObjectAsLeader() == leader);

            Module1.delete(leader, 8);
            Assert.False(proxy.IsValidObject);
            var e = Assert.Throws<Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy>(() => { proxy.getNativeObjectAsLeader(); });
            Assert.IsAssignableFrom<Autodesk.Revit.Exceptions.InvalidObjectException>(e);
            Assert.Equal("Cannot access disposed object of type Leader.", e.Message);
        }
    }
}
