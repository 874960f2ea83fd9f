/*
 * Shows a progress window for opening a model and its linked models, run on its own STA worker
 * thread with its own dispatcher so the calling thread can keep working. Instance creates the
 * single window through CreateModelessWindowWorkerThread, which blocks until the window exists.
 * Callers then push status through the update and error methods, and each of these marshals its UI
 * work onto the window's dispatcher with BeginInvoke. Download and load progress share m_lastModel
 * to notice when reporting moves to another model. Closing goes through a one-shot timer and the
 * Closed handler, which clears the singleton, runs PostCloseAction and signals m_closed for
 * EnsureClosed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Windows.Interop;
using System.Windows.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Exceptions;
using System.ComponentModel;
using UiResources = Autodesk.Revit.CloudWorksharing.UI.Properties.Resources;
using Autodesk.Revit.CloudWorksharing.UI;
using Autodesk.Revit.CloudWorksharing.UI.Utils;

namespace Autodesk.Revit.CloudWorksharing.UI.Views
{
   /// <summary>
   /// Interaction logic for CollaborationOpenDialog.xaml
   /// </summary>
   public partial class CollaborationOpenDialog : Autodesk.UI.Windows.ChildWindow
   {
      private const int IDCLOSE = 8;

      /// <summary>
      /// After an operation is finished, the dialog will be closed after this delay to let user be aware of the progress completion.
      /// </summary>
      private const uint DelayTimeToDimissItself = 2000;

      /// <summary>
      /// The one live dialog. It is assigned on the worker thread and cleared in the Closed
      /// handler, so Instance builds a fresh window after the previous one has closed.
      /// </summary>
      private static CollaborationOpenDialog m_instance;

      private static IntPtr m_hwndParentForInstance;

      /// <summary>
      /// Set by the Loaded handler after the system menu is stripped; EnsureLoaded blocks on it.
      /// </summary>
      private ManualResetEvent m_loaded; //ensure no UI race condition caused by async API calls from event hanlders
      /// <summary>
      /// Set last in the Closed handler. EnsureClosed blocks on it, and so does UpdateMainProgress
      /// when it reports 100 without an error.
      /// </summary>
      private ManualResetEvent m_closed; //ensure no UI race condition caused by async API calls from event hanlders

      private WindowInteropHelper m_windowInteropHelper;

      /// <summary>
      /// Owner window that ShowModelessDialog disables and the Closing handler re-enables, so the
      /// owner behaves as if the dialog were modal.
      /// </summary>
      private IntPtr OwnerHandle;
      private IntPtr Handle;

      public Action PostCloseAction;

      /// <summary>
      /// One-shot timer that schedules Close. It is replaced on every CloseWindow call and disposed
      /// when the window closes.
      /// </summary>
      private Timer m_closerTimer;

      /// <summary>
      /// Name of the model last reported by download or load progress, null until the first report;
      /// a change of name resets the load bar.
      /// </summary>
      private string m_lastModel;

      /// <summary>
      /// Picks the single-user help page in OnContextHelp instead of the error-specific pages.
      /// </summary>
      public bool isSingleUser;

      /// <summary>
      /// Open dialog instance creator
      /// </summary>
      /// <param name="hwndParent">Parent window hwnd</param>
      public static CollaborationOpenDialog Instance(IntPtr hwndParent)
      {
         // Only the first call, or the first after the dialog has closed, creates a window; while
         // one is showing, the hwndParent passed in is ignored.
         if (m_instance == null)
         {
            m_hwndParentForInstance = hwndParent;
            // Returns only after the worker thread has assigned m_instance or has failed; if the
            // constructor threw, m_instance stays null and null is returned.
            CreateModelessWindowWorkerThread();
         }

         return m_instance;
      }

      public static bool IsDisplaying()
      {
         return m_instance != null;
      }

      /// <summary>
      /// To get the UIApplication Object 
      /// </summary>
      private static Autodesk.Revit.UI.UIControlledApplication sUIControlledApp;
      internal static void register(Autodesk.Revit.UI.UIControlledApplication revitApp)
      {
         CollaborationOpenDialog.sUIControlledApp = revitApp;
      }

      public void SetHostName(string hostName)
      {
         // Callers run on another thread than the dialog, so the text changes are queued to the
         // dialog's dispatcher.
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            MainMsg.Text = string.Format((string)Resources["OpenHost"], hostName);
            DownloadMsg.Text = string.Format((string)Resources["DownloadHost_Pending"], hostName);
            LoadMsg.Text = string.Format((string)Resources["LoadHost"], hostName);
         }));
      }

      /// <summary>
      /// Written on the caller's thread by setFailure and read both there and inside dispatcher
      /// callbacks; it keeps a failed open on screen.
      /// </summary>
      private bool ErrorHappened { get; set; }

      private TroubleshootingExceptionTypes? ExceptionType { get; set; }

      public void UpdateMainProgress(double percent)
      {
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            MainProgress.Value = percent;

            // A full bar shows the finished text and schedules the delayed close, unless a failure
            // was recorded.
            if (MainProgress.Value == MainProgress.Maximum)
            {
               MainMsg.Text = (string)Resources["FinishOpen"];
               if (!ErrorHappened)
               {
                  CloseWindow();
               }
            }
         }));

         // Tests the caller's value rather than the bar, and blocks the calling thread until
         // Closed fires, about DelayTimeToDimissItself ms after the dispatcher applies the update.
         if (percent == 100 && !ErrorHappened)
         {
            EnsureClosed();
         }
      }

      public void UpdateDownloadProgress(bool isHost, bool fullDownload, string name, double percent, double speed, double remainingSize)
      {
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            // A new model name switches the load caption and resets the load bar, so a link's load
            // does not start from the previous model's value.
            if (m_lastModel == null || !m_lastModel.Equals(name))
            {
               string loadMsg = isHost ? (string)Resources["LoadHost"] : (string)Resources["LoadLink"];
               LoadMsg.Text = string.Format(loadMsg, name);
               LoadProgress.Value = LoadProgress.Minimum;
            }

            string downloadMsg = string.Empty;
            // A full download and an incremental update use different wording for the same format
            // arguments.
            if(fullDownload)
            {
               downloadMsg = isHost ? (string)Resources["DownloadHost"] : (string)Resources["DownloadLink"];
            }
            else
            {
               downloadMsg = isHost ? (string)Resources["UpdateHost"] : (string)Resources["UpdateLink"];
            }            
            
            // The format arguments are {0} name, {1} speed and {2} remaining size, both sizes
            // scaled by FormatUnit.
            DownloadMsg.Text = string.Format(downloadMsg, name, FormatUnit(speed), FormatUnit(remainingSize));
            DownloadProgress.Value = percent;

            if (DownloadProgress.Value == DownloadProgress.Maximum)
            {
               FinishDownload(isHost);
            }
            m_lastModel = name;


         }));
      }

      public void UpdateLoadProgress(bool isHost, string name, double percent)
      {
         Dispatcher.BeginInvoke(new System.Action(() =>
         {

            // Load progress for another model, or arriving before the download bar is full, means
            // that download is over, so its bar is completed first.
            if (m_lastModel == null || !m_lastModel.Equals(name) || DownloadProgress.Value != DownloadProgress.Maximum)
            {
               FinishDownload(isHost);
            }

            string loadMsg = isHost ? (string)Resources["LoadHost"] : (string)Resources["LoadLink"];
            LoadMsg.Text = string.Format(loadMsg, name);
            LoadProgress.Value = percent;
            m_lastModel = name;
         }));
      }

      public void setFailure()
      {
         // Set on the caller's thread before the UI update is queued, so a later
         // UpdateMainProgress(100) sees it and does not close the window.
         ErrorHappened = true;
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            image_warn.Visibility = Visibility.Visible;
            FailMsg.Text = (string)Resources["FailOpen"];
         }));
      }

      public void SetErrorType(TroubleshootingExceptionTypes exceptionType)
      {
         // Only stored here; OnContextHelp reads it to choose the help page.
         ExceptionType = exceptionType;
      }

      public void UpdateErrorMessage(string msg, string detailMsg)
      {
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            FailMsg.Text = msg;
            // An empty detail clears the field, so detail text from an earlier error does not
            // remain.
            if (!string.IsNullOrEmpty(detailMsg))
            {
               DetailMsg.Text = detailMsg;
            }
            else
            {
               DetailMsg.Text = string.Empty;
            }
         }));
      }

      public void UpdateTroubleshootHyperlinkText(string msg)
      {
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            HelpHyperLinkRun.Text = msg;
         }));
      }

      private void FinishDownload(bool isHost)
      {
         DownloadMsg.Text = isHost ? (string)Resources["HostDLFin"] : (string)Resources["LinkDLFin"];
         DownloadProgress.Value = DownloadProgress.Maximum;
      }

      /// <summary>
      /// Divides by 1024 at most three times, and only while the value is strictly greater than
      /// 1024. For example 3,500,000 becomes 3417.97 and then 3.34, giving "3.3MB". Exactly 1024
      /// stays "1024.0Byte", and sizes past the GB range are still shown in GB.
      /// </summary>
      private string FormatUnit(double size)
      {
         string units = "Byte";
         if (size > 1024)
         {
            size /= 1024;
            units = "KB";
         }

         if (size > 1024)
         {
            size /= 1024;
            units = "MB";
         }

         if (size > 1024)
         {
            size /= 1024;
            units = "GB";
         }

         return string.Format("{0:0.0}{1}", size, units);
      }

      /// <summary>
      /// Close open model dialog window
      /// </summary>
      /// <param name="delayed">Delay close or not</param>
      public void CloseWindow(bool delayed = true)
      {
         // During the delay the details expander is collapsed and locked so it cannot be reopened
         // while the window is about to close.
         if (delayed)
         {
            // if it is a delayed action, disable the extender to keep implement after the delay
            Expander.IsEnabled = false;
            Expander.IsExpanded = false;
         }
         //close the window asynchronously, so that dependent threads are not blocked by messaging operation
         m_closerTimer?.Dispose();
         // Disposing the previous timer first means the latest call decides when Close runs. The
         // due time is 2000 ms or zero, and Timeout.Infinite stops it from repeating.
         m_closerTimer = new Timer(timer_Elapsed, null, delayed ? DelayTimeToDimissItself : 0u, Timeout.Infinite);
      }

      /// <summary>
      /// Timer callbacks run on a thread-pool thread, so Close has to be marshalled to the window's
      /// own dispatcher.
      /// </summary>
      internal void timer_Elapsed(object sender)
      {
         Dispatcher.BeginInvoke(new System.Action(() =>
         {
            Close();
         }));
      }

      internal void EnsureLoaded()
      {
         m_loaded.WaitOne();
      }

      internal void EnsureClosed()
      {
         m_closed.WaitOne();
      }

      private bool? ShowModelessDialog()
      {
         // The owner is disabled because the dialog runs on another thread and cannot be shown
         // modally to it; the Closing handler re-enables the owner.
         NativeMethods.EnableWindow(OwnerHandle, false);
         var waitForm = new ShowAndWaitHelper(this);
         waitForm.ShowAndWait();
         return true;
      }

      public static void CreateModelessWindowWorkerThread()
      {
         // The caller's UI culture is copied onto the new thread so the dialog's resource strings
         // use the same language.
         CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
         // Lets the caller return only once m_instance is assigned, or once creation has failed.
         AutoResetEvent instanceCreated = new AutoResetEvent(false); 
         bool dialogCreated = false;

         Thread thread = new Thread(() =>
         {
            try
            {
               Thread.CurrentThread.CurrentUICulture = cultureInfo;

               m_instance = new CollaborationOpenDialog();

               // Only InvalidOperationException on this dispatcher is swallowed. It is written to
               // the Revit journal when the application was registered and to Trace otherwise; any
               // other exception stays unhandled.
               Dispatcher.CurrentDispatcher.UnhandledException +=
                   (dispatcherSender, dispatcherArgs) =>
                   {
                      if (dispatcherArgs.Exception is System.InvalidOperationException)
                      {
                         string message = "Suppressed InvalidOperationException on CollaborationOpenDialog worker-thread dispatcher: " + dispatcherArgs.Exception;

                         if (sUIControlledApp?.ControlledApplication != null)
                         {
                            sUIControlledApp.ControlledApplication.WriteJournalComment(message, true);
                         }
                         else
                         {
                            Trace.WriteLine(message);
                         }

                         dispatcherArgs.Handled = true;
                      }
                   };

               // Signalled before showing, because ShowModelessDialog blocks for the whole life of
               // the window.
               instanceCreated.Set();
               dialogCreated = true;
               m_instance.ShowModelessDialog();
            }
            finally
            {
               // If construction or handler setup threw, the event is still set so the waiting
               // caller is released.
               if (!dialogCreated)
               {
                  instanceCreated.Set();
               }
               // implicitly calling Dispatcher.PushFrame:
               Dispatcher.CurrentDispatcher.InvokeShutdown();
            }            
         });
         // WPF windows need an STA thread. Marking it background keeps the thread from holding the
         // process open.
         thread.SetApartmentState(ApartmentState.STA);
         thread.IsBackground = true;
         thread.Start();
         instanceCreated.WaitOne();
      }

      // Disable the context help button
      #region Disable dialogue box
      private void CollaborationOpenDialog_Loaded(object sender, RoutedEventArgs e)
      {
         IntPtr hwnd = m_windowInteropHelper.Handle;
         // Clearing WS_SYSMENU removes the title-bar system menu and its close button.
         NativeMethods.SetWindowLong(hwnd, NativeMethods.GWL_STYLE, NativeMethods.GetWindowLong(hwnd, NativeMethods.GWL_STYLE) & ~(NativeMethods.WS_SYSMENU));

         m_loaded.Set();
      }
      #endregion

      /// <summary>
      /// Controls the window's closing
      /// </summary>
      private void CollaborationOpenDialog_Closing(object sender, CancelEventArgs e)
      {
         // Reverses the owner disabling done in ShowModelessDialog.
         NativeMethods.EnableWindow(Handle, false);
         NativeMethods.EnableWindow(OwnerHandle, true);
      }

      private void CollaborationOpenDialog_ExpanderChanged(object sender, RoutedEventArgs e)
      {
         if (Expander.IsExpanded)
         {
            Expander.Header = (string)Resources["FewerDetail"];
            ExpanderContents.Visibility = Visibility.Visible;
         }
         else
         {
            Expander.Header = (string)Resources["MoreDetail"];
            ExpanderContents.Visibility = Visibility.Collapsed;
         }
      }

      private void CollaborationOpenDialog_CloseButtonClicked(object sender, RoutedEventArgs e)
      {  
         // A click on the close button closes the window at once, with no dismissal delay.
         CloseWindow(false);
      }

      protected override bool OnContextHelp()
      {
         Autodesk.Revit.UI.ContextualHelp help;

         // For multi-user opens, the help page follows the last error type set; with none set, the
         // general troubleshooting page is used.
         if (!isSingleUser)
         {
            switch (this.ExceptionType)
            {
               case TroubleshootingExceptionTypes.ModelCorrupted:
                  help = new Autodesk.Revit.UI.ContextualHelp(Autodesk.Revit.UI.ContextualHelpType.Url, UiResources.String_Revit_ModelCorrupted_ResourceId);
                  break;
               case TroubleshootingExceptionTypes.RevitServerCommunication:
                  help = new Autodesk.Revit.UI.ContextualHelp(Autodesk.Revit.UI.ContextualHelpType.Url, UiResources.String_Revit_InternetConnectionIssue_ResourceId);
                  break;
               default:
                  help = new Autodesk.Revit.UI.ContextualHelp(Autodesk.Revit.UI.ContextualHelpType.Url, UiResources.TroubleShootingHelpResourceId);
                  break;
            }
         }
         else
         {
            help = new Autodesk.Revit.UI.ContextualHelp(Autodesk.Revit.UI.ContextualHelpType.Url, UiResources.String_SingleUserTroubleShootingResourceId);
         }

         help.Launch();
         return true;
      }

      #region Disable alt+f4
      protected override void OnKeyDown(KeyEventArgs e)
      {
         // Alt+F4 is swallowed; together with the removed system menu, this keeps the user from
         // closing the window from the keyboard.
         if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
         {
            e.Handled = true;
         }
         else
         {
            base.OnKeyDown(e);
         }
      }
      #endregion

      private void CollaborationOpenDialog_Closed(object sender, EventArgs e)
      {
         m_closerTimer?.Dispose();
         m_closerTimer = null;
         // The singleton is cleared before m_closed is signalled, so a thread released by
         // EnsureClosed sees IsDisplaying return false and can create a new dialog.
         // PostCloseAction runs on the dialog's thread before those waiters are released.
         m_instance = null;
         PostCloseAction?.Invoke();
         m_closed.Set();
      }
   }

   /// <summary>
   /// Holds a UI culture together with an owner window handle.
   /// </summary>
   class SWCInfo
   {
      public CultureInfo m_cultureInfo;
      public IntPtr m_ownerHandle;

      public SWCInfo(CultureInfo info, IntPtr handle)
      {
         m_cultureInfo = info;
         m_ownerHandle = handle;
      }

   }
}
