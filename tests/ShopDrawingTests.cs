using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.ShopDrawing;
using Xunit;

namespace Tests
{
    /// <summary>Shop drawings (066): an assembly's sheet with its views, built behind the expiry check.</summary>
    [Collection("precast core")]
    public class ShopDrawingTests
    {
        /// <summary>The options an outside caller hands over: every option given.</summary>
        private class Options : IShopDrawingAPIOptions
        {
            /// <summary>
            /// GetTemplateId returns false when no template id is set. Every other option always
            /// answers true.
            /// </summary>
            public ElementId TemplateId = ElementId.InvalidElementId;
            public bool GetTemplateId(out ElementId templateId) { templateId = TemplateId; return TemplateId != ElementId.InvalidElementId; }
            public bool GetCenterOfGravitySymbolId(out ElementId id) { id = ElementId.InvalidElementId; return true; }
            public bool GetTagSymbols(out IEnumerable<ITagSymbolOption> tagSymbolOptions) { tagSymbolOptions = Enumerable.Empty<ITagSymbolOption>(); return true; }
            public bool GetShopDrawingName(out string name) { name = "SD W1"; return true; }
            public bool GetAssemblyEcs(out Transform ecs) { ecs = Transform.Identity; return true; }
            public OverwriteMode OverwriteMode => OverwriteMode.Overwrite;
            public bool GetDimensionTypeId(out ElementId dimensionTypeId) { dimensionTypeId = ElementId.InvalidElementId; return true; }
            public bool GetDimensionToDimensionDistance(out double d) { d = 0.01; return true; }
            public bool GetDimensionToElementDistance(out double d) { d = 0.01; return true; }
            public bool GetOutlineName(out string outlineName) { outlineName = string.Empty; return true; }
            public bool GetExtentsName(out string extentsName) { extentsName = string.Empty; return true; }
            public bool GetTextNoteTypeId(out ElementId textNoteTypeId) { textNoteTypeId = ElementId.InvalidElementId; return true; }
            public bool GetDimLineNames(out IEnumerable<IDimLineNameOption> names) { names = Enumerable.Empty<IDimLineNameOption>(); return true; }
        }

        private static (ExampleHost.Session, Document, AssemblyInstance) OpenWithAssembly()
        {
            // The content folder the precast add-in asks for at its first use (an earlier test may leave the setting on a removed folder).
            string content = Path.Combine(Path.GetTempPath(), "precast-content");
            // CreateDirectory leaves an existing folder as it is, so reruns keep working. The
            // Config subfolder is created along with the root.
            Directory.CreateDirectory(Path.Combine(content, "Config"));
            // The setting is written before the session is made, so the add-in finds the folder at
            // its first use.
            Assert.True(Jalranix.ZALRERIO.ItGlobals.setPrerequisitesPathToRegistry(content));
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "shopdrawing.json")));
            ExampleHost.Program.ShowInUI(session, document);
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                // Parts are made from element 30 first; the assembly then groups those parts under
                // the Parts category.
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                t.Commit();
            }
            return (session, document, assembly);
        }

        [Fact]
        public void ShopDrawingOfAnAssemblyPutsItsSheetAndViewsIntoTheDocument()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document, assembly) = OpenWithAssembly();
            var creator = CreateShopDrawingFactory.GetForUserDefinedAssembly(assembly);

            ItShopDrawing.Result result = creator.Create(new Options { TemplateId = new ElementId(61L) }, out ElementId sheetId);

            Assert.Equal(ItShopDrawing.Result.Succeeded, result);
            // The returned id must be a sheet tied to the assembly.
            var sheet = Assert.IsType<ViewSheet>(document.GetElement(sheetId));
            Assert.Equal(assembly.Id, sheet.AssociatedAssemblyInstanceId);
            // At least one viewport on that sheet must show a view of the same assembly.
            Assert.Contains(document.Elements.OfType<Viewport>(), v => v.SheetId == sheetId && document.GetElement(v.ViewId) is View view && view.AssociatedAssemblyInstanceId == assembly.Id);
        }

        [Fact]
        public void ShopDrawingWithoutATitleBlockStopsAndLeavesNoSheetOrView()
        {
            var (session, document, assembly) = OpenWithAssembly();
            var creator = CreateShopDrawingFactory.GetForUserDefinedAssembly(assembly);

            // The template id names the wall, which is no title block.
            ItShopDrawing.Result result = creator.Create(new Options { TemplateId = new ElementId(30L) }, out ElementId sheetId);

            Assert.Equal(ItShopDrawing.Result.NoTemplate, result);
            // On failure no sheet id is handed out.
            Assert.Equal(ElementId.InvalidElementId, sheetId);
            Assert.Empty(document.Elements.OfType<View>().Where(v => v.AssociatedAssemblyInstanceId == assembly.Id));
        }

        [Fact]
        public void TemplateScheduleSortedAndFilteredByAFormulaIsCopiedWithoutThem()
        {
            var (session, document, assembly) = OpenWithAssembly();
            using (var t = new Transaction(document, "Template"))
            {
                t.Start();
                var template = (ViewSchedule)document.GetElement(new ElementId(80L));
                // The formula field takes no parameter, hence the invalid id. The template
                // schedule is then both sorted and filtered by it.
                ScheduleField formula = template.Definition.AddField(ScheduleFieldType.Formula, ElementId.InvalidElementId);
                template.Definition.AddField(ScheduleFieldType.Instance, new ElementId(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS));
                template.Definition.AddSortGroupField(new ScheduleSortGroupField(formula.FieldId));
                template.Definition.AddFilter(new ScheduleFilter(formula.FieldId, ScheduleFilterType.HasValue));
                t.Commit();
            }

            ItShopDrawing.Result result = CreateShopDrawingFactory.GetForUserDefinedAssembly(assembly).Create(new Options { TemplateId = new ElementId(71L) }, out ElementId sheetId);

            Assert.Equal(ItShopDrawing.Result.Succeeded, result);
            // Exactly one schedule lands on the new sheet.
            Assert.Single(document.Elements.OfType<ScheduleSheetInstance>(), s => s.OwnerViewId == sheetId);
        }

        [Fact]
        public void ViewportMarkerWithoutAViewingDirectionIsNotTakenFromTheTitleBlock()
        {
            var (session, document, assembly) = OpenWithAssembly();
            List<string> viewports = null;
            // Schedules are left out and only the view markers' names are kept. If the event never
            // fires, viewports stays null and the final check fails.
            EventHandler<Jalranix.ZALRERIO.ShopDrawing.Events.MovingViewsIntEventArgs> moving = (s, e) => viewports = e.TemplateData.Viewports.Where(v => !v.mIsSchedule).Select(v => v.Name).ToList();
            // The event is static, so the handler is removed in finally.
            Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.MovingViewports += moving;
            try
            {
                // The title block holds the marker "Note" without a viewing direction beside "Front".
                CreateShopDrawingFactory.GetForUserDefinedAssembly(assembly).Create(new Options { TemplateId = new ElementId(71L) }, out ElementId sheetId);
            }
            finally
            {
                Jalranix.ZALRERIO.ShopDrawing.Events.ShopDrawingIntEvents.MovingViewports -= moving;
            }

            Assert.Equal(new[] { "Front" }, viewports);
        }

        [Fact]
        public void HollowCoreShopDrawingCopiesAMissingViewTemplateThatControlsAllButItsForwardingParameters()
        {
            var (session, document) = PrecastJobs.Open("shopdrawing.json");
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(40L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(40L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                // The assembly is saved as hollow core before the sheet templates for that product
                // type are set up.
                assembly.save(new ItAssembly(ProductType.HollowCore));
                PrecastJobs.SheetTemplates(document, ProductType.HollowCore);
                // The title block's front view marker names a view template the model lacks.
                document.GetElement(new ElementId(64L)).LookupParameter("View Template").Set("HC front");
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);

            var shown = new List<string>();
            string message;
            MivoVel.CmdResult result;
            // CloseUnexpected records the dialogs shown during the run so they can appear in the
            // failure message.
            using (PrecastJobs.CloseUnexpected(shown))
                result = PrecastJobs.RunAfterTheCheck(new Jalranix.ZALRERIO.Commands.CmdShopDrawing(), session, document, out message);

            Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            // The copy of the model's section template controls its detail level; only the forwarding parameters stay uncontrolled.
            View template = document.Elements.OfType<View>().Single(v => v.IsTemplate && v.Name == "HC front");
            // Exactly the two forwarding parameters stay uncontrolled, so every other template
            // parameter must be controlled.
            Assert.Equal(new[] { BuiltInParameter.VIEW_TEMPLATE_FORWARD_PARAM, BuiltInParameter.VIEW_TEMPLATE_APPLY_VIEW_TEMPLATE }.Select(b => new ElementId(b)).OrderBy(id => id.Value),
                template.GetNonControlledTemplateParameterIds().OrderBy(id => id.Value));
        }
    }
}
