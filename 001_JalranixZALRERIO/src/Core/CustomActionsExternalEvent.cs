/*
 * Runs a queued update delegate as a Revit external event, inside one transaction group that is
 * either kept as a single undo step or rolled back. DynUpdater hands over the delegate through
 * SetCustomActionData and raises the event. Revit then calls Execute(UIApplication), which checks
 * that work is pending and that no cancel was requested. It then either runs Execute() directly or
 * triggers the ribbon update button. While the delegate runs, FailuresProcessing handlers delete
 * warnings that are on IgnoreList and log every failure. Running tells DynUpdater to ignore model
 * changes made during that time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraNia;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Precast.UI.Ribbon;

namespace Jalranix.ZALRERIO.Core
{
	public class CustomActionsExternalEvent : IExternalEventHandler
	{
		private const string _nameExternalEvent = "Precast_CustomActionsExternalEvent";
		/// <summary>
		/// Static switch for Execute(UIApplication): when true the delegate runs here; when false
		/// the ribbon update button is invoked instead.
		/// </summary>
		private static bool _updateByExternalEvent = false;
		private const string _updateCommand = "CustomCtrl_%panelHelp%About";
		private UIApplication _UIApp;

		/// <summary>
		/// Delegate from DynUpdater; its Result flags decide whether the transaction group is kept
		/// or rolled back.
		/// </summary>
		private Func<ItUpdate.Result> _handler;
		private bool _cancel;

		public static readonly List<FailureDefinitionId> IgnoreList = new List<FailureDefinitionId>();

		/// <summary>
		/// True only while Execute() runs; DynUpdater.Execute returns early while it is set, so
		/// changes made by the delegate do not queue new work.
		/// </summary>
		public bool Running { get; private set; }

		public bool Cancel
		{
			get { return _cancel; }
			// Setting either value also drops the pending delegate, so a cancelled request is
			// never run; Execute(UIApplication) consumes the flag by setting it back to false.
			set
			{
				_cancel = value;
				_handler = null;
			}
		}

		public void SetCustomActionData(Document document, Func<ItUpdate.Result> handler)
		{
			// Null input leaves the previous application and delegate untouched.
			if (document.isNull() || handler.isNull())
				return;

			_UIApp = new UIApplication(document.Application);
			_handler = handler;
		}


		/// <summary>
		/// SetCustomActionData must have run first: Document resolves through _UIApp, and that
		/// lookup happens before the try block.
		/// </summary>
		public void Execute()
		{
			Running = true;

			ItGlobals.ActiveDocument = Document;

			using (var tGr = new TransactionGroup(Document, Localisation.Localise("transactionNameZALRERIOUpdate")))
			{
				tGr.Start();
				try
				{
					// With no delegate the result stays Success, so an empty group is assimilated.
					var result = ItUpdate.Result.Success;
					if (_handler != null)
					{
						InitInstance();
						// Subscribed only when a delegate exists; unsubscribing in finally is
						// harmless otherwise, because removing an absent .NET event handler does
						// nothing.
						RegisterFailureProcessing();

						ItCreateIron.resetCreatedRebars();

						result = _handler();
					}

					// HasFlag accepts Success combined with other flags; assimilating merges all
					// inner transactions into one undo entry.
					if(result.HasFlag(ItUpdate.Result.Success))
						tGr.Assimilate();
					else
						tGr.RollBack();
				}
				catch (Exception ex)
				{
					ItLogging.print("SingleIdleEvent");
					ItLogging.printException(ex);
					tGr.RollBack();
				}
				finally
				{
					UnregisterFailureProcessing();

					ItParameter.resetSharedParameterFile();
					Running = false;
				}
			}
		}


		public void Execute(UIApplication app)
		{
			// Nothing to do when the updater has no to-do list or it has already run.
			if (!RegisterUpdater.updater.ActionPending())
				return;

			if (Cancel)
			{
				Cancel = false;
				return;
			}

			if (_updateByExternalEvent)
			{
				Execute();
			}
			else
			{
				RibbonUIManager.InvokeUpdateButton();
			}
		}

		public string GetName()
		{
			return _nameExternalEvent;
		}



		#region FailureHandling

		/// <summary>
		/// Delegates fire in subscription order, so ignored warnings are deleted before
		/// FailureLogging sees the messages.
		/// </summary>
		private void RegisterFailureProcessing()
		{
			// Subscribe to the FailuresProcessing event
			DocApplication.FailuresProcessing += FailureIgnoreStatusMessages;
			DocApplication.FailuresProcessing += FailureLogging;
		}

		private void UnregisterFailureProcessing()
		{
			DocApplication.FailuresProcessing -= FailureLogging;
			DocApplication.FailuresProcessing -= FailureIgnoreStatusMessages;
		}
		#endregion



		#region PropertyWrapper
		/// <summary>
		/// Resolved on every access from the active UI document, not from the document passed to
		/// SetCustomActionData.
		/// </summary>
		protected internal Document      Document       => UIDocument.Document;
		protected internal UIDocument    UIDocument     => UIApplication.ActiveUIDocument;
		protected internal Autodesk.Revit.ApplicationServices.Application DocApplication  => Document.Application;

		protected internal UIApplication UIApplication  => _UIApp;

		#endregion



		protected internal void InitInstance()
		{
			IgnoreList.Clear();
			ItFailures.initialize(IgnoreList);
		}

		/// <summary>
		/// Defaults to Continue; each message whose id matches IgnoreList (through
		/// FailureDefinitionIdComparer) is deleted and switches the result to ProceedWithCommit.
		/// </summary>
		private void FailureIgnoreStatusMessages(object sender, FailuresProcessingEventArgs e)
		{
			FailuresAccessor failuresAccessor = e.GetFailuresAccessor();
			failuresAccessor.GetTransactionName();
			IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();

			// assume we will not handle the failure
			e.SetProcessingResult(FailureProcessingResult.Continue);

			if ((failures.Count) == 0) return;
			foreach (FailureMessageAccessor failureMessageAccessor in failures)
			{
				if (IgnoreList.Contains(failureMessageAccessor.GetFailureDefinitionId(), new FailureDefinitionIdComparer()))
				{
					failuresAccessor.DeleteWarning(failureMessageAccessor);
					e.SetProcessingResult(FailureProcessingResult.ProceedWithCommit);
				}
			}
		}

		/// <summary>
		/// Logs the transaction name on every FailuresProcessing call, even one with no messages,
		/// then one line per message with id, severity and text.
		/// </summary>
		private void FailureLogging(object sender, FailuresProcessingEventArgs e)
		{
			FailuresAccessor failuresAccessor = e.GetFailuresAccessor();
			if (failuresAccessor == null)
				return;
			
			//Inside event handler, get all warnings
			ItLogging.print("Transaction " + failuresAccessor.GetTransactionName() + " Resulted in Failure: ",1);
			foreach (FailureMessageAccessor fma in failuresAccessor.GetFailureMessages())
			{
				ItLogging.print(fma.GetFailureDefinitionId() + "(" + fma.GetSeverity() + "): " + fma.GetDescriptionText(),2);
			}
		}
	}
}
