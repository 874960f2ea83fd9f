using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MivoVel;
using Xunit;

namespace Tests
{
    /// <summary>The canvas of 030 that the precast commands ask for selections and views, on the stand-in's UI document.</summary>
    public class CanvasDocumentTests
    {
        private static Document OpenInUI(out ExampleHost.Session session)
        {
            session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data("small.json"));
            ExampleHost.Program.ShowInUI(session, document);
            return document;
        }

        [Fact]
        public void PreselectedElementsAreFilteredAndAssembliesAndPartsCountByTheirMembers()
        {
            Document document = OpenInUI(out ExampleHost.Session session);
            Element wall = document.GetElement(new ElementId(30L));
            // The part is made from the wall, and the assembly holds only the part.
            Part part = document.AddElement(new Part { SourceIds = { wall.Id } });
            var assembly = document.AddElement(new AssemblyInstance { MemberIds = { part.Id } });
            CanvasDocument canvas = CanvasDocument.GetInstance(document);

            canvas.SelectElementIds(new[] { wall.Id, part.Id, assembly.Id });
            Assert.Equal(new[] { wall.Id, part.Id, assembly.Id }, session.UIApplication.ActiveUIDocument.Selection.GetElementIds());
            // The class filter keeps the part only; the wall and the assembly are dropped.
            Assert.Equal(new Element[] { part }, canvas.RequestSelection(new ElementClassFilter(typeof(Part))));

            // Parts are taken for the element they were made from, assemblies for their main member.
            Assert.Equal(new Element[] { part }, canvas.RequestSelection<Part>(CheckFor.kElementsOnly));
            // The assembly counts here because its member is a Part.
            Assert.Equal(new Element[] { part, assembly }, canvas.RequestSelection<Part>(CheckFor.kElementsWithAssemblies));
            // Parts are taken for the wall they came from, which is no Part, so nothing passes.
            Assert.Empty(canvas.RequestSelection<Part>(CheckFor.kElementsWithParts));

            canvas.ClearSelection();
            // After clearing, even a filter on Element finds nothing.
            Assert.Empty(canvas.RequestSelection(new ElementClassFilter(typeof(Element))));
            // An id not in the document is refused with the Revit argument exception.
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => canvas.SelectElementIds(new[] { new ElementId(999L) }));
        }

        [Fact]
        public void CancelledPicksGiveNothingAndViewsChange()
        {
            Document document = OpenInUI(out ExampleHost.Session session);
            CanvasDocument canvas = CanvasDocument.GetInstance(new CommandData(new Autodesk.Revit.UI.ExternalCommandData { Application = session.UIApplication, View = document.ActiveView }));
            Assert.Same(document, canvas.Document);
            // A null document gives null, not an exception.
            Assert.Null(CanvasDocument.GetInstance((Document)null));

            // The stand-in has no user: every pick is cancelled.
            IList<Element> picked = canvas.RequestSelection("Pick walls", new[] { typeof(Wall) }, CheckFor.Any);
            Assert.Empty(picked);
            Assert.Null(canvas.RequestElementPick(new PickAny(), "Pick one"));

            View other = document.AddElement(new View { Name = "Level 2" });
            canvas.SetActiveView(other);
            Assert.Same(other, document.ActiveView);
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentNullException>(() => canvas.ShowElements(null));
        }

        private class PickAny : IFilterSelection
        {
            /// <summary>
            /// Every element passes and no reference does.
            /// </summary>
            public bool AllowElement(Element elem) => true;
            public bool AllowReference(Reference reference, XYZ position) => false;
        }
    }
}
