/*
 * Runs the registered updater's pending work when the user asks for it. Nothing happens if the
 * updater's external event is already running or no action is pending. Otherwise the command calls
 * Execute on that event. Every path returns Succeeded, so the command itself never reports a
 * failure.
 */
using System.Diagnostics.CodeAnalysis;

using Jalranix.ZALRERIO.Core;

using MivoVel;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class CmdPrecastUpdate : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd => ExecutingCommand.Update;
        private static readonly string _lclUpdateProject
            = RalraNia.Localisation.Localise("transactionNameZALRERIOUpdate");

        public override string TransactionName => _lclUpdateProject;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // The null check comes first because Running is read from the event object itself.
            if (RegisterUpdater.updater.CustomExternalEvent.isNotNull() && RegisterUpdater.updater.CustomExternalEvent.Running)
            {
                return CmdResult.Succeeded;
            }

            if (RegisterUpdater.updater.ActionPending())
            {
                RegisterUpdater.updater.CustomExternalEvent.Execute();
                return CmdResult.Succeeded;
            }

            return CmdResult.Succeeded;

        }
    }
}
