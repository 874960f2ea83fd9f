using System.IO;
using Autodesk.Revit.UI;
using Xunit;

namespace Tests
{
    /// <summary>The precast ribbon's commands (047) pressed on the example host: the expired free release stops each.</summary>
    public class PrecastCommandsTests
    {
        [Theory]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdSplit")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdPrecastUpdate")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdCreateRebar")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdConvertRebar")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdCFSConfig")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdAddMountingPartsToAssembly")]
        [InlineData("Jalranix.ZALRERIO.Dimensioning.CmdDimensioningPart")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdConfig")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdDowelsAndTubes")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdShopDrawing")]
        [InlineData("Jalranix.ZALRERIO.Commands.CmdCreateMachineData")]
        [InlineData("Jalranix.ZALRERIO.Commands.DisableUpdater")]
        [InlineData("Jalranix.ZALRERIO.Commands.EnableUpdater")]
        public void EachCommandStopsAtTheExpiryCheck(string command)
        {
            // The writer swallows the start-up output; only the run's own output is checked.
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            var output = new StringWriter();
            // Wall 30 of walls.json is passed as the selection for each command.
            Result result = ExampleHost.Program.Run(session, HostStartTests.Data("precast/walls.json"), command, new[] { 30L }, output);
            Assert.Equal(Result.Cancelled, result);
            Assert.Contains("result: Cancelled", output.ToString());
        }
    }
}
