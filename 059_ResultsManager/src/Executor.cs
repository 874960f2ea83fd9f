using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ResultsManager
{
	/// <summary>
	/// Runs the Results Manager for a document: one MainForm at a time, and the work the form asks
	/// for that needs the host's API context. That work is queued and run by an external event, each
	/// piece in its own transaction; its second part then runs on the form's thread unless the work
	/// cancelled it (a local action only).
	/// </summary>
	public class Executor
	{
		private static Executor instance;
		private static CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
		private static int externalEventsTriggers;

		/// <summary>
		/// The preview 3D view of each document the manager was opened for, the current one first.
		/// </summary>
		public static List<KeyValuePair<string, View3D>> DocView3Ds = new List<KeyValuePair<string, View3D>>();

		private readonly ExternalEvent externalEvent;
		private readonly Queue<EventAction> actions = new Queue<EventAction>();
		private EventAction activeAction;
		private MainForm form;

		private class EventAction
		{
			public string Name;
			public Action InApiContext;
			public Action Finally;
			public bool Local;
			public bool Cancelled;
		}

		private Executor()
		{
			externalEvent = ExternalEvent.Create(new ExecutorEventHandler(this));
		}

		public static Executor Instance
		{
			get { return instance; }
		}

		public static bool Created
		{
			get { return instance != null; }
		}

		public Document Document { get; private set; }

		/// <summary>
		/// Creates the executor (once) for the document; called in the host's API context, whose
		/// user-interface culture the manager's texts then follow.
		/// </summary>
		public static void Create(Document document)
		{
			if (instance == null)
				instance = new Executor();
			instance.Document = document;
			uiCulture = Thread.CurrentThread.CurrentUICulture;
		}

		/// <summary>
		/// Shows the manager for the executor's document with the given package selected; an open
		/// manager is brought to the front instead. Its preview view is prepared in a transaction.
		/// </summary>
		public void Run(Guid selectedResults)
		{
			bool opened = form != null && !form.IsDisposed;
			using (Transaction transaction = new Transaction(Document, "Results Manager"))
			{
				bool started = !Document.IsModifiable && transaction.Start() == TransactionStatus.Started;
				if (!opened)
					form = new MainForm();
				form.Initialize(Document);
				form.AddItemsInfo();
				if (started)
					transaction.Commit();
			}
			form.SelectItem(selectedResults);
			if (opened)
				form.SwitchToThisDialog();
			else
				form.ShowManager(null);
		}

		/// <summary>
		/// Queues work for the host's API context: inApiContext runs in a transaction named after
		/// the event, then afterwards on the manager's thread. A local action may be cancelled by
		/// its own work (CancelActiveLocalAction), which skips afterwards.
		/// </summary>
		public void TotalEventsExecute(string name, Action inApiContext, Action afterwards, bool local)
		{
			lock (actions)
				actions.Enqueue(new EventAction { Name = name, InApiContext = inApiContext, Finally = afterwards, Local = local });
			externalEvent.Raise();
		}

		public void CancelActiveLocalAction()
		{
			if (activeAction != null && activeAction.Local)
				activeAction.Cancelled = true;
		}

		private void ExecuteActions()
		{
			while (true)
			{
				EventAction action;
				lock (actions)
				{
					if (actions.Count == 0)
						return;
					action = actions.Dequeue();
				}
				activeAction = action;
				try
				{
					if (action.InApiContext != null)
					{
						using (Transaction transaction = new Transaction(Document, action.Name))
						{
							transaction.Start();
							action.InApiContext();
							if (transaction.GetStatus() == TransactionStatus.Started)
								transaction.Commit();
						}
					}
				}
				catch (Exception)
				{
					action.Cancelled = true;
				}
				finally
				{
					activeAction = null;
				}
				if (!action.Cancelled && action.Finally != null)
				{
					if (form != null && !form.IsDisposed && form.InvokeRequired)
						form.BeginInvoke(action.Finally);
					else
						action.Finally();
				}
			}
		}

		/// <summary>
		/// Puts the manager's texts in the host's user-interface culture on the calling thread.
		/// </summary>
		public static void Localize()
		{
			Thread.CurrentThread.CurrentUICulture = uiCulture;
		}

		/// <summary>
		/// Held while work on another thread (a download) waits for the host's API context.
		/// </summary>
		public static void AddExternalEventsTrigger()
		{
			Interlocked.Increment(ref externalEventsTriggers);
		}

		public static void ReleaseExternalEventsTrigger(bool all)
		{
			if (all)
				Interlocked.Exchange(ref externalEventsTriggers, 0);
			else if (Interlocked.Decrement(ref externalEventsTriggers) < 0)
				Interlocked.Exchange(ref externalEventsTriggers, 0);
		}

		internal static int ExternalEventsTriggers
		{
			get { return externalEventsTriggers; }
		}

		/// <summary>
		/// The manager closed: the next Run opens a new one. Work already queued still runs.
		/// </summary>
		public static void Dispose()
		{
			if (instance != null)
				instance.form = null;
		}

		private class ExecutorEventHandler : IExternalEventHandler
		{
			private readonly Executor executor;

			public ExecutorEventHandler(Executor executor)
			{
				this.executor = executor;
			}

			public void Execute(UIApplication app)
			{
				executor.ExecuteActions();
			}

			public string GetName()
			{
				return "ResultsManagerExecutor";
			}
		}
	}
}
