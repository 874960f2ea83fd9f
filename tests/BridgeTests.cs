using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalData;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.Proxy.DB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests of the link between Revit proxy objects and managed servers: registration of the
    /// creators, calls forwarded through a wrapper, and the guards on disposed, freed or null
    /// native objects.
    /// </summary>
    public class BridgeTests
    {
        /// <summary>A plug-in's external data type server that answers from its arguments.</summary>
        private class LinkServer : IExternalDataTypeServer
        {
            /// <summary>
            /// Records every ExternalDataType the server is handed, so a test can check that it
            /// wraps the exact proxy the native side passed in.
            /// </summary>
            public readonly List<ExternalDataType> Seen = new List<ExternalDataType>();
            /// <summary>
            /// Holds the last value returned, so a test can check that the native caller gets back
            /// that value's own proxy.
            /// </summary>
            public ExternalDataType Created;

            public Guid GetServerId() => new Guid("6f1f3c5e-2d7a-4b8e-9a0c-1e2f3a4b5c6d");
            public ExternalServiceId GetServiceId() => new ExternalServiceId(Guid.Empty);
            public string GetName() => "links";
            public string GetVendorId() => "TEST";
            public string GetDescription() => "test links";
            public string GetParameterValue(ExternalDataType data, int objectKey, string paramCategory, string paramInternalName)
            {
                Seen.Add(data);
                // For category "Geometry", name "Volume" and key 7 this gives "Geometry/Volume#7".
                return $"{paramCategory}/{paramInternalName}#{objectKey}";
            }
            /// <summary>
            /// Returns data only for a ".nwd" path whose transform origin has X of 5.0. Any other
            /// input gives null, which lets a test check that null passes back through the wrapper.
            /// </summary>
            public ExternalDataType GetNewExternalDataType(Document doc, string filePath, CoordinationModelLinkOptions linkOptions, Transform initialTrf)
                => Created = filePath.EndsWith(".nwd") && initialTrf.Origin.X == 5.0 ? new ExternalDataType(new ExternalDataTypeProxy()) : null;
            /// <summary>
            /// The maximum point (1, 2, 3) is what the outline test reads back through the proxy.
            /// </summary>
            public Outline GetOutline(Document doc, View view, ExternalDataType data) => new Outline(new XYZ(0, 0, 0), new XYZ(1, 2, 3));
            /// <summary>
            /// For handle 42 and point (10, 20) this gives { 42, 30 }.
            /// </summary>
            public IList<int> PickPoint(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, int xCoord, int yCoord, double pickEps)
                => new List<int> { (int)handleInstanceId.Value, xCoord + yCoord };

            /// <summary>
            /// The members below throw, so a test that forwards to any of them fails at once
            /// instead of getting a default value.
            /// </summary>
            public IList<ExternalDataPropertyInfo> GetTypePropertiesNames() => throw new NotSupportedException();
            public ExternalDataType GetNewExternalDataType(Document doc, string accountId, string projectId, string fileId, string viewName, CoordinationModelLinkOptions linkOptions, Transform initialTrf, out string exceptionMessage) => throw new NotSupportedException();
            public ExternalDataType GetNewExternalDataType(Document doc, bool isLocal, ExternalDataType curData) => throw new NotSupportedException();
            public void DataRemoved(Document doc, ExternalDataType data) => throw new NotSupportedException();
            public void Draw(Document doc, View view, DisplayStyle displayStyle, ExternalDataType data, ElementId handleInstanceId) => throw new NotSupportedException();
            public ExternalDataTypeStatus GetStatus(Document doc, ElementId handleTypeId, ExternalDataType data) => throw new NotSupportedException();
            public ExternalDataType GetLatestExternalData(ElementId handleTypeId, ExternalDataType data) => throw new NotSupportedException();
            public void RequestUpdateToLatestExternalData(Document doc, ElementId handleTypeId, ExternalDataType data) => throw new NotSupportedException();
            public bool UpdateToLatestExternalData(Document doc, ElementId handleTypeId, ExternalDataType data) => throw new NotSupportedException();
            public void DataUnloaded(Document doc, ElementId handleTypeId, ExternalDataType data) => throw new NotSupportedException();
            public void DataReloaded(Document doc, ElementId handleTypeId, ExternalDataType curData, ExternalDataType newData) => throw new NotSupportedException();
            public IList<int> PickBox(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, int xCoordMin, int yCoordMin, int xCoordMax, int yCoordMax) => throw new NotSupportedException();
            public bool OverrideGraphicsColor(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, IList<int> objectIds, Color color) => throw new NotSupportedException();
            public IList<ExternalDataPropertyInfo> GetAllParameters(ExternalDataType data) => throw new NotSupportedException();
            public bool ResetGraphicsColorOverride(Document doc, View view, ExternalDataType data, ElementId handleInstanceId, IList<int> objectIds) => throw new NotSupportedException();
            public bool Selected(bool selected, Document doc, ExternalDataType data, ElementId handleInstanceId, IList<int> objectIds) => throw new NotSupportedException();
            public bool Preselected(bool preselected, Document doc, View view, ExternalDataType data, ElementId handleInstanceId, int objectId) => throw new NotSupportedException();
            public IList<ExternalDataPropertyInfo> GetObjectParameters(ExternalDataType data, int objectKey) => throw new NotSupportedException();
            public string GetExternalObjectId(ExternalDataType data, int objectKey) => throw new NotSupportedException();
            public string GetExternalObjectOriginalId(ExternalDataType data, int objectKey) => throw new NotSupportedException();
            public int GetObjectKey(ExternalDataType data, string externalObjectId) => throw new NotSupportedException();
            public void UpdateOnDocumentOpened(Document doc) => throw new NotSupportedException();
            public ExternalDataType CreateExternalDataTypeFromSourceId(Document doc, string sourceId) => throw new NotSupportedException();
            public string GetObjectCategory(ExternalDataType data, int objectKey) => throw new NotSupportedException();
            public string GetTopicId() => throw new NotSupportedException();
            public bool AdjustLocalPointForMirroring(Document doc, View view, ElementId handleInstanceId, XYZ inPoint, out XYZ adjustedPoint) => throw new NotSupportedException();
        }

        [Fact]
        public void StartRegistersTheBridgeCreatorsAndListsThem()
        {
            var output = new StringWriter();
            // Start writes one line per registered creator, as "bridge <interface> -> <creator>"
            // or "wrapper <interface> -> <creator>".
            ExampleHost.Program.Start(output);
            Assert.IsType<ICloudModelUIServerBridgeCreator>(MapOfBridgeCreators.find(typeof(ICloudModelUIServerBase)));
            Assert.IsType<IExternalDataTypeServerInterfaceWrapperCreator>(MapOfManagedWrapperCreators.find(typeof(IExternalDataTypeServer)));
            Assert.Contains("bridge Autodesk.Revit.Proxy.DB.IEntitlementExternalServerBase -> Autodesk.Revit.Proxy.DB.IEntitlementExternalServerBridgeCreator", output.ToString());
            Assert.Contains("wrapper Autodesk.Revit.DB.ExternalService.IGenericRepoHelperServer -> Autodesk.Revit.DB.ExternalService.IGenericRepoHelperServerInterfaceWrapperCreator", output.ToString());
        }

        [Fact]
        public void WrapperForwardsNativeCallsToTheManagedServerAndHandsBackProxies()
        {
            // The session is built and then dropped. The test relies only on what its construction
            // does before the wrapper map is used.
            new ExampleHost.Session();
            var server = new LinkServer();
            // The wrapper is used through the native base interface, as native code would call it.
            var native = (IExternalDataTypeServerBase)MapOfManagedWrapperCreators.createManagedWrapper(typeof(IExternalDataTypeServer), server);
            var data = new ExternalDataTypeProxy();

            Assert.Equal("Geometry/Volume#7", native.GetParameterValue(data, 7, "Geometry", "Volume"));
            // Single shows the server was called exactly once. Same shows the proxy was not copied
            // on the way in.
            Assert.Same(data, server.Seen.Single().m_proxy);

            // An origin of X = 5 meets the server's condition, so a value is created.
            var trf = new TransformProxy(new XYZProxy(5, 0, 0), new XYZProxy(1, 0, 0), new XYZProxy(0, 1, 0), new XYZProxy(0, 0, 1));
            ExternalDataTypeProxy created = native.GetNewExternalDataType(new DocumentProxy(null), "model.nwd", null, trf);
            Assert.Same(server.Created.m_proxy, created);
            // A ".dwg" path makes the server return null, and the native side gets null rather
            // than an empty proxy.
            Assert.Null(native.GetNewExternalDataType(new DocumentProxy(null), "model.dwg", null, trf));

            // The null document and view reach a server that ignores them.
            OutlineProxy outline = native.GetOutline(null, null, data);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { outline.MaximumPoint.X, outline.MaximumPoint.Y, outline.MaximumPoint.Z });
            Assert.Equal(new[] { 42, 30 }, native.PickPoint(null, null, data, new ElementIdProxy(42), 10, 20, 0.5));
        }

        [Fact]
        public void WrapperCreatorGivesNoWrapperForAnObjectThatIsNoSuchServer()
        {
            new ExampleHost.Session();
            // An object that is not an IExternalDataTypeServer yields null rather than an
            // exception.
            Assert.Null(MapOfManagedWrapperCreators.find(typeof(IExternalDataTypeServer)).createManagedWrapper(new object()));
        }

        [Fact]
        public unsafe void ProxyGuardThrowsInvalidObjectExceptionOnceTheNativeObjectIsDisposed()
        {
            var iterator = (FilteredWorksetIteratorProxy)null;
            // A raw native allocation is handed to the proxy. The heap check below shows that
            // Dispose releases it.
            FilteredWorksetIterator* native = (FilteredWorksetIterator*)Module1.@new(16);
            iterator = new FilteredWorksetIteratorProxy(native);
            Assert.True(iterator.getNativeObjectAsFilteredWorksetIterator() == native);
            iterator.Dispose();
            Assert.False(Native.NativeHeap.IsLive(native));
            // After disposal the accessor throws rather than returning the freed address.
            var e = Assert.Throws<Autodesk.Revit.Proxy.Exceptions.InvalidObjectExceptionProxy>(() => { iterator.getNativeObjectAsFilteredWorksetIterator(); });
            // The proxy exception derives from the public InvalidObjectException, so handlers for
            // the public type catch it.
            Assert.IsAssignableFrom<Autodesk.Revit.Exceptions.InvalidObjectException>(e);
            Assert.Equal("Cannot access disposed object of type FilteredWorksetIterator.", e.Message);
        }

        [Fact]
        public unsafe void WeakHandleLosesItsObjectWhenTheNativeSideFreesIt()
        {
            var handle = new Autodesk.Revit.FilteredWorksetCollectorWeakHandle();
            var collector = (Native.FilteredWorksetCollector*)Module1.@new(56);
            handle.assign(collector);
            Assert.True(handle.isValid());
            Assert.True(handle.getValidPtr() == collector);
            // The object is freed on the native side without the handle being told. The size must
            // match the one used for the allocation.
            Module1.delete(collector, 56);
            Assert.False(handle.isValid());
            // The handle returns null instead of the stale address.
            Assert.True(handle.getValidPtr() == null);
            // Disposing a handle whose target is already gone completes without throwing.
            handle.Dispose();
        }

        [Fact]
        public void NullIteratorIsRefusedWithTheHostsArgumentNullException()
        {
            unsafe
            {
                // ThrowsAny accepts a type derived from the host's ArgumentNullException.
                var e = Assert.ThrowsAny<Autodesk.Revit.Exceptions.ArgumentNullException>(() => new FilteredWorksetIdIteratorProxy(null));
                Assert.Equal("object", e.ParamName);
            }
        }
    }
}
