/*
 * Two external commands, one disabling and one enabling the precast updater, that differ only in
 * their command identifier, their localised transaction name and the flag they pass to
 * UpdateUtil.executeCommon.
 */
using Jalranix.ZALRERIO;
using MivoVel;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using RalraNia;
using Localisation = RalraNia.Localisation;

namespace Jalranix.ZALRERIO.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class DisableUpdater : IItExternalCommand
    {
        /// <summary>
        /// Localised once, when the class is first used, and then returned as the transaction name.
        /// </summary>
        private static readonly string _lclDisablePrecastUpdater = Localisation.Localise("transPrecastUpdaterDisable");
        public override ExecutingCommand ExecutingCmd => ExecutingCommand.DisablePrecastUpdater;
        public override string TransactionName => _lclDisablePrecastUpdater;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // This command passes true and EnableUpdater passes false, so the flag is the only
            // difference in how the two commands run.
            return UpdateUtil.executeCommon(commandData, ref message, true);
        }
    }

    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class EnableUpdater : IItExternalCommand
    {
        private static readonly string _lclEnablePrecastUpdater = Localisation.Localise("transPrecastUpdaterEnable");
        public override ExecutingCommand ExecutingCmd => ExecutingCommand.EnablePrecastUpdater;
        public override string TransactionName => _lclEnablePrecastUpdater;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            return UpdateUtil.executeCommon(commandData, ref message, false);
        }
    }
}
