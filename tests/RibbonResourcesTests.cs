using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using RalraNia;
using Xunit;

namespace Tests
{
    /// <summary>The ribbon layouts embedded in 044 as the precast ribbon loader (062's CreateUiFromXML) reads them.</summary>
    public class RibbonResourcesTests
    {
        private static readonly string[] GroupTypes = { "SlideOut", "SimpleButton", "PulldownButton", "SplitButton", "StackedButtons", "ComboBox", "ToggleButton" };

        /// <summary>Every panel's groups have a known type and every button they refer to has one definition in "commands".</summary>
        private static void AssertLoadable(XDocument layout)
        {
            Assert.NotNull(layout);
            // Definitions are looked up only in the first commands element.
            XElement commands = layout.Descendants("commands").First();
            Assert.NotEmpty(layout.Descendants("panel"));
            foreach (XElement panel in layout.Descendants("panel"))
            {
                Assert.False(string.IsNullOrWhiteSpace((string)panel.Attribute("panelId")));
                foreach (XElement group in panel.Descendants("Group"))
                {
                    // Only a group's first groupType is checked.
                    Assert.Contains((string)group.Descendants("groupType").First(), GroupTypes);
                    foreach (XElement reference in group.Descendants("Button"))
                    {
                        // Single fails both when a referenced button has no definition and when
                        // its id is defined twice.
                        XElement definition = commands.Descendants("Button").Single(b => (string)b.Attribute("buttonId") == (string)reference.Attribute("buttonId"));
                        foreach (string field in new[] { "name", "uiname", "assemblyname", "classname" })
                            Assert.False(string.IsNullOrWhiteSpace((string)definition.Element(field)), field);
                    }
                }
            }
        }

        [Fact]
        public void MainRibbonLayoutLoadsWithTheUpdateButtonOnThePartsPanel()
        {
            XDocument layout = RibbonResources.GetMainRibbon(new CultureInfo("en-US"));
            AssertLoadable(layout);

            // The ribbon hides and invokes the update button by its id CustomCtrl_%PanelParts%PRECAST_INTERNAL_UPDATE.
            XElement parts = layout.Descendants("panel").Single(p => (string)p.Attribute("panelId") == "PanelParts");
            // Each button reference on the panel is resolved to its command name through the
            // commands element.
            var names = parts.Descendants("Button").Select(r => layout.Descendants("commands").First().Descendants("Button")
                .Single(b => (string)b.Attribute("buttonId") == (string)r.Attribute("buttonId")).Element("name").Value);
            Assert.Contains("PRECAST_INTERNAL_UPDATE", names);
            // The split command must be wired to this class name.
            Assert.Contains(layout.Descendants("classname"), c => c.Value == "Jalranix.ZALRERIO.Commands.CmdSplit");
        }

        [Fact]
        public void CultureWithoutItsOwnLayoutFallsBackToTheNeutralOneAndDebugLayoutLoads()
        {
            XDocument neutral = RibbonResources.GetMainRibbon(new CultureInfo("en-US"));
            XDocument german = RibbonResources.GetMainRibbon(new CultureInfo("de-DE"));
            // de-DE has no layout of its own, so it must give exactly the neutral layout's text.
            Assert.Equal(neutral.ToString(), german.ToString());

            XDocument debug = RibbonResources.GetDebugRibbon(new CultureInfo("fr-FR"));
            // The debug layout has to meet the same loadability rules.
            AssertLoadable(debug);
            Assert.Contains(debug.Descendants("classname"), c => c.Value == "Jalranix.ZALRERIO.Commands.CmdDebugTests");
        }
    }
}
