using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using ProjectBrowser;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 015: the browser's document observer turns the host's events into the messages and tree data
    /// the page reads (through DataTransmitter's getters). The transmitter itself holds the WPF
    /// browser control and runs the page's calls on its WPF dispatcher, neither of which loads under
    /// Mono, so the page's calls are made here as the transmitter's queued actions make them.
    /// </summary>
    public class ProjectBrowserTests
    {
        private class PageRecorder : IEventObserver
        {
            public Guid Id { get; } = Guid.NewGuid();
            public readonly List<object[]> Events = new List<object[]>();
            public void HandleEvent(params object[] parameters) => Events.Add(parameters);
        }

        [Fact]
        public void ThePageGetsTheViewsTreeAndTheActivatedViewOfTheModel()
        {
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            var observer = new DocumentEventObserver(EventDispatcher.Instance);
            observer.RegisterEventHandlers(session.UIControlledApplication);
            var page = new PageRecorder();
            EventDispatcher.Instance.AddObserver(page);
            try
            {
                Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("web", "browser-views.json")));
                ExampleHost.Program.ShowInUI(session, document);
                session.Application.RaiseViewActivated(document, null);

                object[] changed = Assert.Single(page.Events);
                Assert.Equal(EventConstants.dataChanged, changed[0]);
                Assert.Equal(true, changed[3]);
                JArray items = JArray.Parse((string)changed[1]);
                Assert.Equal(new[] { "Views (all)", "FloorPlan", "Level 1", "Level 2", "Section", "Section 1", "ThreeD", "{3D}" }, items.Select(i => (string)i["title"]));
                JToken level1 = items.Single(i => (string)i["title"] == "Level 1");
                Assert.Equal((int)items.Single(i => (string)i["title"] == "FloorPlan")["id"], (int)level1["data"]);
                Assert.Equal((int)ViewType.FloorPlan, (int)level1["typeForImage"]);
                JObject status = JObject.Parse((string)changed[2]);
                Assert.Equal(new[] { (int)level1["id"] }, status["ActiveItems"].Select(i => (int)i));
                Assert.True((bool)status["ShouldScroll"]);
                Assert.Equal(string.Empty, changed[4]);

                // A view of the same document activated again brings no new tree.
                session.Application.RaiseViewActivated(document, document.ActiveView);
                Assert.Single(page.Events);
            }
            finally
            {
                EventDispatcher.Instance.RemoveObserver(page);
                observer.UnRegisterEventHandlers(session.UIControlledApplication);
            }
        }
    
    }
}
