using System;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Entry point. IsError becomes true when building or running the controller throws.
    /// </summary>
    static class PrintHarness
    {
        #region Members
        private static bool m_isError = false;
        public static bool IsError
        {
            get { return PrintHarness.m_isError; }
            set { PrintHarness.m_isError = value; }
        }
        #endregion

        #region Main methods
        /// <summary>
        /// Process start
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // we use arg[1], since it is used for specifying the version of batch printer we used.
            // and when it is correct, means when it can be found in registry key
            // it can also be assumed that file path of args[0] is in valid format
            // since in C# if wrong file path is used, the format must be like \, / is not allowed.
            if ((args.Length != 2) || !File.Exists(args[0]))
            {
                PHMessageBox.ShowWarning(PHMsgPanelResource.CannotRunManually);
                return;
            }

            // we do not use OnModalForm here, since the first Open modal form has been shwon.
            // so there is no need to show other forms at this time.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string revitVersion = args[1];
            PHAppInfo.VersionNumber = revitVersion;

            // get ui culture from regeistry to make harness respect current language setting.
            CultureInfo culture = LocalizationUtilities.getUICulturePerRegistrySetting(revitVersion);
            if (null != culture)
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                PHMsgPanelResource.Culture = culture;
            }

            bool knownError = false;

            string msgBeforeBPStart = String.Format(PHMsgPanelResource.MessageBeforeBPStart, Environment.NewLine);
            DialogResult result = PHMessageBox.ShowInformation(msgBeforeBPStart, MessageBoxButtons.OKCancel);
            // Cancel exits before any log, pipe or background process has been created.
            if (DialogResult.Cancel == result)
            {
                return;
            }

            try
            {
                // Start background Revit  process to monitor the view
                //PHController will finish initializing before showform.showdialog(this) called,
                //If any error ocurr at that time, revit.printharness process will never know that.
                PHController phController = new PHController(args[0], out knownError);
                phController.Start();
            }
            catch (Exception)
            {
                // write other error messages to log file
                PrintHarness.m_isError = true;

                // When knownError is true, a specific dialog has already been shown, so the
                // generic one is skipped.
                if (!knownError)
                {
                    PHMessageBox.ShowError(PHMsgPanelResource.EncounteUnknownError);
                }

                // These lines reach the log file only if the controller's listener was added
                // before the failure.
                Trace.WriteLine(PHMsgPanelResource.EncounteUnknownError);
                Trace.WriteLine(PrintHarnessTraceListener.EndLine);
                // kill process, do not dispose because we do not won't handle finalizer
                Process.GetCurrentProcess().Kill();
            }
        }
        #endregion
    }
}
