/*
 * Runs the dowels-and-tubes command. It takes the selected walls, prompting again when the first
 * request is empty, turns them into a deduplicated set of wall assemblies and shows the
 * dowels-and-tubes dialog for that set. On confirmation ItDowelsAndTubes creates the elements from
 * the dialog data inside one transaction group, which is merged only on success. The settings
 * cache is cleared in the finally block on every exit, including early returns and exceptions.
 */
using System.Windows.Forms;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using Jalranix.ZALRERIO.PrecastWall.DowelsAndTubes;

using MivoVel;
using RalraNia;

using Autodesk.Precast.UI.Wall;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace Jalranix.ZALRERIO.Commands
{
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.UsingCommandData)]
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class CmdDowelsAndTubes : IItExternalCommand
	{
        #region resources
        static readonly string _lclWrongSelection = Localisation.Localise("msgWrongSelection");
        static readonly string _lclError = Localisation.Localise("error");
        static readonly string _lclVerticalConnTransactionGr = Localisation.Localise("transactionNameDowelsAndTubes");
        #endregion

        public override ExecutingCommand ExecutingCmd
		{
		    get { return ExecutingCommand.CreateDowels; }
		}

        public override string TransactionName
        {
            get { return _lclVerticalConnTransactionGr; }
        }

        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                var canvasDocument = CanvasDocument.GetInstance(CmdData);

                var selectedElements = new List<Element>(canvasDocument?.RequestSelection<Wall>(CheckFor.Any));

                if (selectedElements.none())
                {
                    selectedElements = canvasDocument?.RequestSelection(Localisation.Localise("messageSelectWallElements"), new[] { typeof(Wall) }, CheckFor.Any);
                }

                // An empty selection ends as Cancelled, not Failed.
                if (selectedElements.none()) return CmdResult.Cancelled;

                ISet<AssemblyInstance> assemblies = new HashSet<AssemblyInstance>(RvtComparer.ElementEqualityComparer);

                getAssembliesFromSelection(selectedElements, assemblies);

                if (!assemblies.Any())
                {
                    // Elements were selected but none led to an assembly, so an error dialog is
                    // shown before cancelling.
                    ModalDialog.Show(_lclError, _lclWrongSelection, ModalDialogButtons.Ok, ModalDialogResult.Ok);
                    return CmdResult.Cancelled;
                }

                using (var transaction = new TransactionGroup(Document, _lclVerticalConnTransactionGr))
                {
                    transaction.Start();

                    var dlg = new ItDlgDowelsAndTubes(Document, assemblies);
                    // Returning here, or after a failed create, disposes the group without
                    // Assimilate, so nothing is committed as one step.
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                        return CmdResult.Cancelled;

                    var command = new ItDowelsAndTubes(Document, assemblies);

                    if (!command.create(dlg.getData()))
                        return CmdResult.Failed;

                    transaction.Assimilate();
                    return CmdResult.Succeeded;
                }
            }
            finally
            {
                ItDowelsAndTubesSetting.clearCache();
            }
        }

        /// <summary>
        /// Adds to the caller's set in place, and the set's comparer drops repeats. An assembly is
        /// kept only when getPart returns a part whose getWall is non-null. A part adds its
        /// assembly without that wall check. A wall adds the assemblies of its associated parts.
        /// </summary>
        void getAssembliesFromSelection(IEnumerable<Element> selectedElements, ISet<AssemblyInstance> assemblies)
		{

			foreach (var element in selectedElements)
			{
				var assembly = element as AssemblyInstance;
                if (assembly != null)
				{
					var asmbPart = assembly.getPart();
					if (asmbPart != null && asmbPart.getWall() != null)
						assemblies.Add(assembly);
					continue;
				}

				var part = element as Part;
                if (part != null && part.AssemblyInstanceId != ElementId.InvalidElementId)
				{
					assembly = Document.GetElement(part.AssemblyInstanceId) as AssemblyInstance;
					if (assembly != null)
						assemblies.Add(assembly);
					continue;
				}

				var wall = element as Wall;
				if (wall != null)
				{
					var ids = PartUtils.GetAssociatedParts(Document, wall.Id, false, true); 
					var parts = ids.Select(p => Document.GetElement(p)).OfType<Part>().Select(p => new RevitElement<Part>(p));
					foreach (var partToAdd in parts)
					{
						// Parts with no assembly or failing the Ge(0) volume check are skipped
						// without being reported.
						if (partToAdd == null || partToAdd.AssemblyInstanceId == ElementId.InvalidElementId || !partToAdd.volume().Ge(0))
							continue;

						assembly = Document.GetElement(partToAdd.AssemblyInstanceId) as AssemblyInstance;
						if (assembly != null)
							assemblies.Add(assembly);
					}
				}
			}
		}
    }
}
