/*
 * Serves as the Revit add-in entry point. OnStartup sets up debug modes and localisation, builds
 * the ribbon and registers the updater. It then subscribes to save and project-standards transfer
 * events and loads product assemblies. OnShutdown undoes the registrations and subscriptions.
 * Before each save, any transaction still recorded by ItTransactionManager is reported to the user
 * and cleared.
 */
using Jalranix.ZALRERIO.Config;
using System.Windows.Forms;
using RalraNia;
using Autodesk.Precast.UI.Ribbon;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Jalranix.ZALRERIO.Core
{
	public class PrecastStartup : IExternalApplication
	{
		private RibbonUIManager uiCreator = new RibbonUIManager();
		private RegisterUpdater regUpdater = new RegisterUpdater();
		private const string _lclTransactionNotBeingClosed = "msgTransactionNotBeingClosed";
		

		public Result OnStartup(UIControlledApplication application)
		{
			DbgModesContainer.Instance();

			ItGlobals.RevitLang = application.ControlledApplication.Language;
			// Set before the ribbon is built so ribbon texts use the Revit UI language.
			RalraNia.Localisation.Local = ItGlobals.getLocal();

			Result result = Result.Succeeded;
			result = uiCreator.OnStartup(application);
			// A failed ribbon setup ends startup before any event is subscribed.
			if (result != Result.Succeeded)
				return result;

			// This result is not checked until after the event subscriptions, so they happen even
			// if registration fails; only assembly loading is skipped.
			result = regUpdater.OnStartup(application);

			application.ControlledApplication.DocumentSaving += checkAnyTransactionsOpenedOnSaving;
			application.ControlledApplication.DocumentSavingAs += checkAnyTransactionsOpenedOnSavingAs;

			application.TransferringProjectStandards += PrecastConfigTransferHandler.OnTransferringProjectStandards;
			application.TransferredProjectStandards += PrecastConfigTransferHandler.OnTransferredProjectStandards;


			if (result == Result.Succeeded)
				result = AssemblyLoader.LoadProductAssemblies() ? Result.Succeeded : Result.Failed;

			return result;
		}

		/// <summary>
		/// Ribbon and updater shut down first, then the same handlers are removed; the result is
		/// always Succeeded.
		/// </summary>
		public Result OnShutdown(UIControlledApplication application)
		{
			uiCreator.OnShutdown(application);
			regUpdater.OnShutdown(application);
			
			application.ControlledApplication.DocumentSaving -= checkAnyTransactionsOpenedOnSaving;
			application.ControlledApplication.DocumentSavingAs -= checkAnyTransactionsOpenedOnSavingAs;
		
			application.TransferringProjectStandards -= PrecastConfigTransferHandler.OnTransferringProjectStandards;
			application.TransferredProjectStandards -= PrecastConfigTransferHandler.OnTransferredProjectStandards;

			return Result.Succeeded;
		}

		private void checkAnyTransactionsOpenedOnSaving(object sender, DocumentSavingEventArgs args)
		{
			Document doc = args.Document;
			removeTransactions(doc);
		}

		private void checkAnyTransactionsOpenedOnSavingAs(object sender, DocumentSavingAsEventArgs args)
		{
			Document doc = args.Document;
			removeTransactions(doc);
		}

		/// <summary>
		/// Shows the name of the last open transaction in a modal box, then resets the manager for
		/// that document; the save itself goes ahead.
		/// </summary>
		private void removeTransactions(Document doc)
		{
			var mgr = ItTransactionManager.Instance;

			if (mgr.isNull())
				return;

			var trans = mgr.getLastTransaction(doc);
			if (trans.isNull())
				return;

			MessageBox.Show(string.Format(Localisation.Localise(_lclTransactionNotBeingClosed), trans.Name));
			mgr.reset(doc);
		}
	}
}
