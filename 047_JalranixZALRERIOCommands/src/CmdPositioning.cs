/*
 * Starts interactive manual positioning for the active project document. In a family document
 * nothing happens. Otherwise a ManualPositioning object is built on the document and started. Both
 * paths return Succeeded, so the command itself never reports a cancel or a failure. The localised
 * transaction group name is exposed through TransactionName.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using MivoVel;

namespace Jalranix.ZALRERIO.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CmdPositioning : IItExternalCommand
    {
        public override ExecutingCommand ExecutingCmd => ExecutingCommand.Positioning;
        private static readonly string _lclPositioningTransactionGr
            = RalraNia.Localisation.Localise("transactionNameZALRERIOPositioning");

        public override string TransactionName => _lclPositioningTransactionGr;

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            // Positioning applies only to project documents, so family documents end the command
            // without doing anything.
            if (Document.IsFamilyDocument)
            {
                return CmdResult.Succeeded;
            }

            var manualPositioning = new ManualPositioning(Document);
            manualPositioning.start();
            return CmdResult.Succeeded;
        }
    }
}
