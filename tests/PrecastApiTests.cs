using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.ShopDrawing;
using Xunit;

namespace Tests
{
    /// <summary>The public precast API (014) as an outside add-in calls it, behind the expiry check.</summary>
    [Collection("precast core")]
    public class PrecastApiTests
    {
        private class SheetOptions : ShopDrawingDefaultOptions
        {
            public override (bool isDefined, ElementId value) TemplateId => (true, new ElementId(61L));
            public override (bool isDefined, Transform value) AssemblyEcs => (true, Transform.Identity);
            public override (bool isDefined, ElementId value) CenterOfGravitySymbolId => (true, ElementId.InvalidElementId);
            public override (bool isDefined, IEnumerable<ITagFamilySymbolOption> value) TagSymbols => (true, Enumerable.Empty<ITagFamilySymbolOption>());
            public override (bool isDefined, string value) ShopDrawingName => (true, "SD W1");
            public override (bool isDefined, ElementId value) DimensionTypeId => (true, ElementId.InvalidElementId);
            public override (bool isDefined, double value) DimensionToDimensionDistance => (true, 0.01);
            public override (bool isDefined, double value) DimensionToElementDistance => (true, 0.01);
            public override (bool isDefined, string value) OutlineName => (true, string.Empty);
            public override (bool isDefined, string value) ExtentsName => (true, string.Empty);
            public override (bool isDefined, ElementId value) TextNoteTypeId => (true, ElementId.InvalidElementId);
            public override (bool isDefined, IEnumerable<IDimensionLineNameOption> value) DimLineNames => (true, Enumerable.Empty<IDimensionLineNameOption>());
            public override ShopDrawingOverwriteMode OverwriteMode => ShopDrawingOverwriteMode.Overwrite;
        }

        [Fact]
        public void OutsideSubscriberGetsTheViewEventsOfAShopDrawingMadeThroughTheApi()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            // The content folder the precast add-in asks for at its first use (an earlier test may leave the setting on a removed folder).
            string content = Path.Combine(Path.GetTempPath(), "precast-content");
            Directory.CreateDirectory(Path.Combine(content, "Config"));
            Assert.True(Jalranix.ZALRERIO.ItGlobals.setPrerequisitesPathToRegistry(content));
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "shopdrawing.json")));
            ExampleHost.Program.ShowInUI(session, document);
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                t.Commit();
            }
            var seen = new List<string>();
            System.EventHandler<CreatingViewEventArgs> creating = (s, e) => seen.Add("creating " + e.AssemblyInstanceId.Value);
            System.EventHandler<CreatedViewEventArgs> created = (s, e) => seen.Add("created " + e.AssemblyInstanceId.Value);
            ShopDrawingEvents.CreatingView += creating;
            ShopDrawingEvents.CreatedView += created;
            try
            {
                ShopDrawingResults result = ShopDrawingCreatorFactory.GetUserDefined(assembly).Create(new SheetOptions(), out ElementId sheetId);

                Assert.Equal(ShopDrawingResults.Ok, result);
                Assert.IsType<ViewSheet>(document.GetElement(sheetId));
                Assert.Equal(new[] { "creating " + assembly.Id.Value, "created " + assembly.Id.Value }, seen);
            }
            finally
            {
                ShopDrawingEvents.CreatingView -= creating;
                ShopDrawingEvents.CreatedView -= created;
            }
        }
    }
}
