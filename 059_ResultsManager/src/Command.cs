using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ResultsManager
{
	/// <summary>
	/// Arguments of Command.SelectedResults: the package chosen in the manager for exploring.
	/// </summary>
	public class SelectedResultsEventArgs : EventArgs
	{
		public SelectedResultsEventArgs(Guid selectedResultsGuid)
		{
			SelectedResultsGuid = selectedResultsGuid;
		}

		public Guid SelectedResultsGuid { get; private set; }
	}

	/// <summary>
	/// Opens the Results Manager for the active document; tells the explorer which package the
	/// user chose to explore.
	/// </summary>
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class Command : IExternalCommand
	{
		public static event EventHandler<SelectedResultsEventArgs> SelectedResults;

		public static void OnSelectedResults(object sender, Guid selectedResultsGuid)
		{
			SelectedResults?.Invoke(sender, new SelectedResultsEventArgs(selectedResultsGuid));
		}

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			Executor.Create(commandData.Application.ActiveUIDocument.Document);
			Executor.Instance.Run(Guid.Empty);
			return Result.Succeeded;
		}
	}
}
