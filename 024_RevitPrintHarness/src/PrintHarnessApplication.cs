using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Print Harness external application
    /// 1. Register Print Harness command for execution.
    /// 2. Register dialog deal event
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    public class PrintHarnessApplication : IExternalApplication
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PrintHarnessApplication()
        {
        }


        /// <summary>
        /// The localized prompt of the print driver incompatible dialog
        /// </summary>
        private string m_driverIncompatible = string.Empty;

        private string m_defaultPrinter = string.Empty;

        private bool m_isSupported;

        private Dictionary<string, int> m_popDialogRule;

        /// <summary>
        /// Before a extern application shutdown, the related resources destroy work should be done in this function.
        /// </summary>
        /// <param name="application">The user interface of Revit Application</param>
        /// <returns>
        /// Result.Succeeded: The application shutdown successfully
        /// Result.Failed: The application would quit unexpectedly and the users would be prompted.
        /// Result.Cancelled: The application would quit in the plan without prompts.
        /// </returns>
        Result IExternalApplication.OnShutdown(UIControlledApplication application)
        {
            // Unsubscribes only under the same conditions in which OnStartup subscribed; the
            // handler is attached only when started by the controller.
            if (m_isSupported && m_popDialogRule != null && m_popDialogRule.Count != 0)
            {
                application.DialogBoxShowing -= PopDialogDealProcess;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// The entry function for extern application
        /// Combine the UI command id with the external command
        /// The corresponding command can be executed when user clicks some menus in Revit UI
        /// </summary>
        /// <param name="application"> The user interface of Revit </param>
        /// <returns>
        /// Result.Succeeded: The application start successfully
        /// Result.Failed: Print Harness fail to start, and the users will receive a message.
        /// Result.Cancelled: Print Harness cancels, no prompts.
        /// </returns>
        Result IExternalApplication.OnStartup(UIControlledApplication uiApplication)
        {
            try
            {
                RevitCommandId id = RevitCommandId.LookupCommandId("ID_BATCH_PRINT");
                AddInCommandBinding commandBinding = uiApplication.CreateAddInCommandBinding(id);
                commandBinding.Executed += Executed;

                // Dialog handling is wired up only in a controller-started session; an interactive
                // session instead gets a CanExecute check on the menu command.
                m_isSupported = PrintHarnessAPI.IsStartedByPanel();
                if (m_isSupported)
                {
                    // Before dialog handling events.
                    LocalizationUtilities msgs = new LocalizationUtilities();
                    if (msgs != null)
                    {
                        m_driverIncompatible = msgs.DriverIncompatible;
                    }
                    // The default printer name and driver-incompatible prompt are captured once
                    // here and used to recognise that one prompt in PopDialogDealProcess.
                    m_defaultPrinter = PHUtility.PrintUtility.GetDefaultPrinterName();
                    string xmlPath = new System.IO.FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName + Path.DirectorySeparatorChar + PHAppInfo.PopDialogRulePath;
                    // A missing rule file yields an empty rule set, so every task dialog without a
                    // DialogId is still handled by the fallback in PopDialogDealProcess.
                    m_popDialogRule = GetPopDialogRule(xmlPath);
                    uiApplication.DialogBoxShowing += PopDialogDealProcess;
                }
                else
                {
                    commandBinding.CanExecute += CanExecute;
                }
            }
            catch (Exception)
            {
            }

            // Startup always reports success, even if binding or rule loading threw, so a failure
            // here does not stop the host from loading.
            return Result.Succeeded;
        }

        /// <summary>
        /// This function will be executed when the UI command corresponding to Print Harness is executed.
        /// </summary>
        /// <param name="sender">UIApplication</param>
        /// <param name="e">Event argument</param>
        public void Executed(object sender, ExecutedEventArgs e)
        {
            UIApplication uiApp = sender as UIApplication;

            if (null == uiApp)
            {
                return;
            }
            // In viewer mode with a modified document the command shows a warning and stops
            // instead of printing.
            if (!this.allowPrint(uiApp))
            {
                return;
            }

            PrintHarnessAPI apiEntry = new PrintHarnessAPI();
            string message = string.Empty;
            Result result = apiEntry.Execute(uiApp, ref message);
            // The message is shown only on failure or cancel; an empty message shows nothing.
            if (!string.IsNullOrEmpty(message) && (result == Result.Failed || result == Result.Cancelled))
            {
                TaskDialog.Show(PHUIResources.BPName, message);
            }
        }
        private void CanExecute(object sender, CanExecuteEventArgs e)
        {
            UIApplication uiApp = sender as UIApplication;
            // The command is enabled only with an open document that is not inside a modifiable
            // state, such as an open transaction or edit mode.
            if (null != uiApp && null != uiApp.ActiveUIDocument && !uiApp.ActiveUIDocument.Document.IsModifiable)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        private bool allowPrint(UIApplication uiApp)
        {
            // optimize the logic for the issue[Q-000046668] - [Q-000046676]
            // Any pop-up dialog produced by Revit UI command should be disabled, and the command should exit. 
            if (!uiApp.IsViewerModeActive || uiApp.ActiveUIDocument.Document.IsModified == false)
            {
                // Printing is allowed outside viewer mode, or in viewer mode as long as the
                // document has no changes.
                return true;
            }

            TaskDialog warningDialog = new TaskDialog(Revit.PrintHarness.Properties.Resources.String_Revit_CurrentLicenseStatusTitle);
            // The icon value is cast from a resource id rather than taken from the TaskDialogIcon
            // enum.
            warningDialog.MainIcon = (TaskDialogIcon)ushort.MaxValue; // As defined in PrintHarness.rc, the id for Revit small icon is 65535.
            warningDialog.TitleAutoPrefix = false;
            warningDialog.MainInstruction = string.Format(Revit.PrintHarness.Properties.Resources.String_Revit_CurrentLicenseStatus_MainInstruction,
                                                          uiApp.Application.VersionName,
                                                          uiApp.Application.VersionBuild,
                                                          uiApp.Application.VersionName);
            warningDialog.MainContent = Revit.PrintHarness.Properties.Resources.String_Revit_CurrentLicenseStatus_MainContent;
            warningDialog.Show();

            return false;
        }
        /// <summary>
        /// Get prop dialog rule from xml file
        /// </summary>
        /// <param name="ruleFilePath">The name of the rule file</param>
        /// <returns>The dialog rule </returns>
        static private Dictionary<string, int> GetPopDialogRule(string ruleFilePath)
        {
            Dictionary<string, int> popDialogRule = new Dictionary<string, int>();
            if (!File.Exists(ruleFilePath))
            {
                return popDialogRule;
            }

            XmlDocument doc = new XmlDocument();
            // External entity resolution is turned off by setting the resolver to null before
            // loading.
            XmlTextReader reader = new XmlTextReader(ruleFilePath);
            reader.XmlResolver = null;
            doc.Load(reader);
            XmlElement xmlRoot = doc.DocumentElement;

            try
            {
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                // Each child node maps a dialog id to a button result; a duplicate Name or a
                // non-integer body throws and is caught only by OnStartup's empty catch, leaving
                // the rule set unset.
                foreach (XmlNode node in xmlRoot.ChildNodes)
                {
                    // The attribute "Name" indicates the Dialog's DialogId,"InnerText" indicates the Dialog's DefaultButton.
                    popDialogRule.Add(node.Attributes["Name"].Value, int.Parse(node.InnerText, culture));
                }
            }
            finally
            {
                reader.Close();
            }

            return popDialogRule;
        }

        /// <summary>
        /// Deal the pop-up Dialog
        /// </summary>
        /// <param name="sender">None</param>
        /// <param name="args">Events argumented</param>
        private void PopDialogDealProcess(object sender, DialogBoxShowingEventArgs args)
        {
            TaskDialogShowingEventArgs taskDialogCancel = args as TaskDialogShowingEventArgs;
            if (taskDialogCancel != null)
            {
                // Dialogs listed in the rule file are answered with the configured button.
                if (m_popDialogRule.ContainsKey(taskDialogCancel.DialogId))
                {
                    taskDialogCancel.OverrideResult(m_popDialogRule[taskDialogCancel.DialogId]);
                }
                else if (string.IsNullOrEmpty(taskDialogCancel.DialogId))
                {
                    string promptText = taskDialogCancel.Message;
                    // Dialogs without an id are closed unless the message starts with the default
                    // printer name and matches the driver-incompatible prompt; that one is left to
                    // show so the core can react to it.
                    if (string.IsNullOrEmpty(promptText) || string.IsNullOrEmpty(m_defaultPrinter) || string.IsNullOrEmpty(m_driverIncompatible) || !promptText.StartsWith(m_defaultPrinter) || !LocalizationUtilities.Compare(m_driverIncompatible, promptText))
                    {
                        // Any dialog other than the print driver incompatible prompt is closed
                        taskDialogCancel.OverrideResult((int)TaskDialogResult.Close);
                    }
                }
            }
        }
    }
}
