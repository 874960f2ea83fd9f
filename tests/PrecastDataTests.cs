using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// The data the precast jobs need, as shipped: the shared-parameter file beside the add-in (the
    /// production number), the language table's names of families, and the CAM drawing date. The
    /// commands run after their expiry check, as in PrecastCommandJobsTests; nothing is set by hand.
    /// </summary>
    [Collection("precast core")]
    public class PrecastDataTests
    {
        private static MivoVel.CmdResult Run(IItExternalCommand command, ExampleHost.Session session, Document document, List<string> shown, params Type[] dialogs)
        {
            MivoVel.CmdResult result;
            string message;
            // Any other modal form (an unexpected message) is closed and kept for the failure message.
            using (CloseUnexpected(shown, dialogs))
                result = RunAfterTheCheck(command, session, document, out message);
            Assert.True(shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));
            return result;
        }

        /// <summary>The split command on the selection, the slab dialog answered hollow core, OK.</summary>
        private static void Split(ExampleHost.Session session, Document document)
        {
            using (Answer<Autodesk.Precast.UI.Slab.DlgSlabProperties>(dialog =>
            {
                var field = typeof(Autodesk.Precast.UI.Slab.DlgSlabProperties).GetField("userControlSplitType1", BindingFlags.NonPublic | BindingFlags.Instance);
                ((Autodesk.Precast.UI.Slab.UserControlSplitType)field.GetValue(dialog)).IndexSelected = 0;
                ((Button)dialog.Controls.Find("cmdOk", true).Single()).PerformClick();
            }))
            {
                Assert.Equal(MivoVel.CmdResult.Succeeded, Run(new CmdSplit(), session, document, new List<string>(), typeof(Autodesk.Precast.UI.Slab.DlgSlabProperties)));
            }
        }

        [Fact]
        public void HollowCoreSplitPlacesTheShiftingDirectionFamilyTheTableNames()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("data-split-cam.json", 40);
            Split(session, document);

            // Two elements of the default type's width (the configuration's defaults name the
            // model's "Hollow core slab" family); the floor's field is marked with the
            // shifting-direction family.
            List<Part> elements = PartUtils.GetAssociatedParts(document, new ElementId(40L), false, true).Select(document.GetElement).Cast<Part>().ToList();
            Assert.Equal(2, elements.Count);
            Assert.All(elements, e => Assert.NotNull(e.load<ItSlabElementHC>()));
            FamilyInstance marker = document.Elements.OfType<FamilyInstance>().Single(f => f.Symbol.Family.Name == "Shifting direction");
            Assert.Equal(RalraNia.Localisation.Localise("shiftingDirectionFamilyName_Loc_MM"), marker.Symbol.Family.Name);
        }

        [Fact]
        public void MachineDataWritesTheSplitElementsInEveryFormatWithProductionNumberAndDate()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("data-split-cam.json", 30, 40);
            Split(session, document);
            // The wall's panels (solid wall) and the floor's elements (hollow core), each in its assembly.
            List<AssemblyInstance> assemblies = document.Elements.OfType<AssemblyInstance>().ToList();
            Assert.Contains(assemblies, a => a.productType() == ProductType.SolidWall);
            Assert.Contains(assemblies, a => a.productType() == ProductType.HollowCoreSlab);
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(assemblies.Select(a => a.Id));

            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
            {
                // The CAM settings dialog: the output folder, every format, Generate.
                using (Answer<Autodesk.Precast.UI.CNC.CNCSettingsForm>(form => Generate(form, dir, "chkUniCAM52", "chkUniCAM60", "chkUXML701", "chkPXML13")))
                {
                    Assert.Equal(MivoVel.CmdResult.Succeeded, Run(new CmdCreateMachineData(), session, document, new List<string>(), typeof(Autodesk.Precast.UI.CNC.CNCSettingsForm)));
                }
            }

            string today = DateTime.Today.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
            foreach (AssemblyInstance assembly in assemblies)
            {
                // The production number bound from the shipped file, found by its GUID and its name.
                string number = assembly.getParameter(ItGlobals.PRODNUMBERPARAM).AsString();
                Assert.False(string.IsNullOrEmpty(number));
                Assert.Equal(number, assembly.LookupParameter("ProdNo").AsString());

                // Each format's file names the element by it (UXML by the assembly's name) and carries today's date (none is set).
                string Output(string format, string extension) => dir.GetFiles(assembly.Name + extension, SearchOption.AllDirectories).Single(f => f.Directory.Name.StartsWith(format)).FullName;
                IEnumerable<XElement> pxml = XDocument.Load(Output("PXML V1.3", ".pxml")).Descendants();
                Assert.Equal(number, pxml.Single(e => e.Name.LocalName == "ElementNo").Value);
                Assert.Equal(today, pxml.Single(e => e.Name.LocalName == "DrawingDate").Value);
                XElement slabDate = XDocument.Load(Output("UXML V7.0.1", ".uxml")).Descendants("SLABDATE").Single();
                Assert.Equal(assembly.Name, slabDate.Element("ELEMENT").Value); // the assembly's name, which its numbering gives it
                Assert.Equal(today, slabDate.Element("SCETCH_DATE").Value);
                foreach (string format in new[] { "Unitechnik V5.2", "Unitechnik V6" })
                {
                    string[] lines = System.IO.File.ReadAllLines(Output(format, ".uni"));
                    Assert.Equal(today, lines.SkipWhile(l => l != "HEADER__").Skip(2).TakeWhile(l => l != "END").ToList()[13]);
                    Assert.Equal(number, lines.SkipWhile(l => l != "SLABDATE").Skip(2).First().Split(' ')[0]);
                }
            }
            dir.Delete(true);
        }
    }
}
