/*
 * Wraps every concrete command in one shared run sequence. Execute rejects missing input and
 * initialises shared state through initInstance. run then opens a TransactionGroup named by
 * TransactionName, loads families where the command needs them, calls the abstract execute, posts
 * collected failures and assimilates the group into one undo step. Two FailuresProcessing handlers
 * are attached only while run is working: one deletes warnings whose ids are in the static
 * ignoreList, the other logs every failure message. Cancellations and errors roll the group back
 * through resetAfterException, and Message carries text between the caller, the command and the
 * final dialog.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Linq;
using System.IO;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Jalranix.ZALRERIO.Commands
{
  /// <summary>
  /// Implements the IExternalCommand interface and handles transaction 
  /// management and error handling.
  /// </summary>
  public abstract class IItExternalCommand : MivoVel.InternalCommand
  {
    private const string strNotDeveloper = "NOTDEVELOPER";
    private const string strNewLine = "\n";
    /// <summary>
    /// The localised texts are looked up once, when the type is first used, and every command
    /// instance shares them.
    /// </summary>
    private static readonly string _lclError = RalraNia.Localisation.Localise("error");
    private static readonly string _lclMessage = RalraNia.Localisation.Localise("Message");
    private static readonly string _lclErrorDuringCommand = RalraNia.Localisation.Localise("errorDuringCommand");
    private static readonly string _lclPrerequisitsFolderRequirements = RalraNia.Localisation.Localise("lclPrerequisitsFolderRequirements");
    /// <summary>
    /// Holds the outcome of the last call to run; Execute returns it after run has finished.
    /// </summary>
    private MivoVel.CmdResult theResult;
    /// <summary>
    /// Holds the pre-selected elements from the caller, which are passed unchanged to execute.
    /// </summary>
    private ElementSet ElementSet;
    #region execute
    // This is executed by each command!
    public abstract ExecutingCommand ExecutingCmd { get; }

    public abstract string TransactionName { get; }
    /// <summary>
    /// Shared by all commands. initInstance clears it and lets ItFailures.initialize refill it at
    /// the start of each command, and failureIgnoreStatusMessages reads it while failures are
    /// processed.
    /// </summary>
    public static List<FailureDefinitionId> ignoreList = new List<FailureDefinitionId>();
    /// <summary>
    /// The method is the internal main entry point for ready-to-run Revit commands
    /// in their purely API-agnostic form (i.e. without IExternalCommand 
    /// specifics such as UIApplication instance, etc.).
    /// </summary>
    /// <param name="commandData">
    /// The input data block containing UIDocument and Document instances.
    /// </param>
    /// <param name="message">
    /// The message to display in case the command fails.
    /// </param> 
    /// <param name="elements">
    /// Pre-selected elements if command requires adding additional element.
    /// </param>
    /// <returns>
    /// Returns the result describing whether execution of the command 
    /// succeeded, and if succeeded, whether any data has been modified.
    /// </returns>
    public abstract MivoVel.CmdResult execute(MivoVel.CommandData commandData,
      ref string message, ElementSet elements);

    /// <summary>
    /// Set to OK after execute returns normally and again by resetAfterException, so after an
    /// exception LastResult is OK while CurrentResult keeps its earlier value.
    /// </summary>
    static public ItDlgResult LastResult { get; set; }

    static public ItDlgResult CurrentResult { get; set; }

    protected internal MivoVel.CommandData CmdData { get; set; }

    private ItTransactionManager m_trans;
    /// <summary>
    /// The private setter ignores null, so passing null keeps the manager already installed.
    /// </summary>
    protected internal ItTransactionManager TransactionManager
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      [DebuggerStepThrough]
      get { return m_trans; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { if (value != null) m_trans = value; }
    }

    /// <summary>
    /// Document quick-reference
    /// </summary>
    protected internal Document Document
    {
      // Read through CmdData on each access, so the getter throws while CmdData is null.
      [MethodImpl(MethodImplOptions.NoInlining)]
      [DebuggerStepThrough]
      get { return CmdData.ActiveDocument; }
    }

    /// <summary>
    /// Document quick-reference
    /// </summary>
    protected internal Autodesk.Revit.ApplicationServices.Application DocApplication
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      [DebuggerStepThrough]
      get { return Document.Application; }
    }
    #region InitParams
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected internal void initInstance(MivoVel.CommandData data, ItTransactionManager transactionManager)
    {
      // Stores the command data, re-enables asserts and installs the transaction manager. The
      // active document is published globally only when data is not null.
      CmdData = data;
      ItDebug.ignoreFutureAsserts = false;
      TransactionManager = transactionManager;
      if (data != null)
        ItGlobals.ActiveDocument = Document;
      // The ignore list is emptied before ItFailures.initialize runs, so entries from an earlier
      // command do not carry over.
      ignoreList.Clear();
      ItFailures.initialize(ignoreList);
    }

    public static string AssemblyDirectory
    {
      get
      {
        // UriBuilder turns the file location into a URI whose Path uses forward slashes and
        // escapes characters such as spaces. UnescapeDataString undoes the escaping before
        // GetDirectoryName strips the file name.
        string codeBase = typeof(IItExternalCommand).Assembly.Location;
        UriBuilder uri = new UriBuilder(codeBase);
        string path = Uri.UnescapeDataString(uri.Path);
        return Path.GetDirectoryName(path);
      }
    }

    // this executed for each command!
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected internal void initInstance(MivoVel.CommandData data)
    {
      // Shared state is set first and the derived-class hook runs next. Only then are the geometry
      // cache and the document cache cleared.
      initInstance(data, ItTransactionManager.Instance);
      initInstance();
      ItGeometryCache.resetCache();//each command call, because we may mix selected elements selection and reset cache
      if (data.isNotNull() && data.ActiveDocument.isNotNull())
        data.ActiveDocument.resetCache();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void initInstance() { }
    protected virtual void exitInstance() { }
    #endregion
    #endregion

    /// <summary>
    /// Attached to FailuresProcessing during run. It prints the transaction name once when any
    /// failure exists, then one indented line per message with its definition id, severity and
    /// description.
    /// </summary>
    private void failureLogging(object sender, Autodesk.Revit.DB.Events.FailuresProcessingEventArgs e)
    {
      FailuresAccessor failuresAccessor = e.GetFailuresAccessor();

      if (failuresAccessor != null)
      {
        IList<FailureMessageAccessor> failureMessages = failuresAccessor.GetFailureMessages();

        if (failureMessages.Any())
          ItLogging.print("Transaction " + failuresAccessor.GetTransactionName() + " resulted in Failure: ", 1);

        foreach (FailureMessageAccessor failureMessageAccessor in failureMessages)
        {
          ItLogging.print(failureMessageAccessor.GetFailureDefinitionId() + "(" + failureMessageAccessor.GetSeverity() + "): " +
              failureMessageAccessor.GetDescriptionText(), 2);
        }
      }
    }
    /// <summary>
    /// Continue is set first, so an empty failure list, or one with nothing to ignore, leaves
    /// normal failure handling unchanged.
    /// </summary>
    private void failureIgnoreStatusMessages(object sender, Autodesk.Revit.DB.Events.FailuresProcessingEventArgs e)
    {
      FailuresAccessor fa = e.GetFailuresAccessor();
      IList<FailureMessageAccessor> failList = fa.GetFailureMessages();
      e.SetProcessingResult(FailureProcessingResult.Continue);
      if (failList.Count == 0)
      {
        return;
      }
      // FailuresAccessor.ResolveFailure(FailureMessageAccessor failure) method to resolve the failure and make the transaction commit.

      bool ign = false;
      // handle ignores
      foreach (FailureMessageAccessor fma in failList)
      {
        // The comparer decides which ids match, rather than default equality on
        // FailureDefinitionId.
        if (ignoreList.Contains(fma.GetFailureDefinitionId(), new FailureDefinitionIdComparer()))
        {
          // Each matching warning is deleted, and the flag makes the handler switch the processing
          // result to ProceedWithCommit.
          fa.DeleteWarning(fma);
          ign = true;
        }
      }

      // Once something has been deleted, processing proceeds with commit, whether or not a commit
      // is already in progress.
      if (ign)
      {
        bool commitingTrans = fa.IsTransactionBeingCommitted();
        if (!commitingTrans)
        {
          e.SetProcessingResult(FailureProcessingResult.ProceedWithCommit);
        }
        else
        {
          e.SetProcessingResult(FailureProcessingResult.ProceedWithCommit);
        }
      }
    }
    /// <summary>
    /// Hook called at the start of run, before the failure handlers are attached; the default does
    /// nothing.
    /// </summary>
    protected virtual void registerDataStores()
    {
    }
    /// <summary>
    /// Hook called by resetAfterException before the transaction group is rolled back.
    /// </summary>
    protected virtual void cancelCommand() { }
    #region run

    // This is excuted to each command!
    [System.Reflection.Obfuscation(Exclude = true)]
    public override MivoVel.CmdResult Execute(MivoVel.CommandData commandData,
        ref string message, ElementSet elements)
    {
      // ADP data is cleared here and again in run's finally block, so nothing left over from an
      // earlier command is sent.
      MivoVel.ADP.ADPUtils.Clear();
      // For free release we have to check license
      if (Jalranix.ZALRERIO.License.TimeBomb.hasExploded()) return MivoVel.CmdResult.Cancelled;
      // Missing command data, document or input elements end the command as Cancelled before any
      // shared state is touched.
      if (commandData.isNull() || commandData.ActiveDocument.isNull() || commandData.InputElements.isNull())
        return MivoVel.CmdResult.Cancelled;

      initInstance(commandData);
      // The incoming message is copied into Message so execute can read and change it. The finally
      // block writes the final text back to the caller's ref parameter.
      Message = message;
      ElementSet = elements;  // pre-selected elements if command requires adding additional elements

      try
      {
        run();
      }
      finally
      {
        message = Message;
      }

      return theResult;
    }

    private void run()
    {
      // Starts as Succeeded and is overwritten by execute, the cancel path or the error path. It
      // is copied to theResult only at the end of run.
      var result = MivoVel.CmdResult.Succeeded;

      if (CmdData.isNull())
        return;
      registerDataStores();

      EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs> warningHandler = failureIgnoreStatusMessages;
      // Both handlers are added here and removed in the finally block, so they react only to
      // transactions of this command.
      DocApplication.FailuresProcessing += warningHandler;
      EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs> warningErrorLogging = failureLogging;
      DocApplication.FailuresProcessing += warningErrorLogging;
      // The transaction manager is reset before the group starts and again after it is disposed,
      // so open transactions are not carried between commands.
      TransactionManager.reset(Document);
      ItCreateIron.resetCreatedRebars();
      // Every transaction of the command, including Post Failures, runs inside this group, so
      // Assimilate can merge them into one undo entry named TransactionName.
      using (var tg = new TransactionGroup(Document, TransactionName))
      {
        tg.Start();

        try
        {
          #region load families
          // The eight commands listed here skip family synchronisation; every other command needs
          // a families path.
          if (ExecutingCmd != ExecutingCommand.View_CutPlaneAttributes
            && ExecutingCmd != ExecutingCommand.View_SectionAttributes
            && ExecutingCmd != ExecutingCommand.View_DetailAttributes
            && ExecutingCmd != ExecutingCommand.AddTitleBlock
            && ExecutingCmd != ExecutingCommand.DimensionFromItem
            && ExecutingCmd != ExecutingCommand.Document_Analysis
            && ExecutingCmd != ExecutingCommand.Attributes_Administration
            && ExecutingCmd != ExecutingCommand.ItemProperties)
          {
            var sFamiliesPath = FamiliesProvider.GetFamiliesPath(FamilyGroup.None);
            // With no families path, the group is rolled back and run returns at once, and the
            // finally block still detaches the handlers.
            if (string.IsNullOrEmpty(sFamiliesPath))
            {
              tg.RollBack();
              result = MivoVel.CmdResult.Cancelled;
              return;
            }

            IList<Jalranix.ZALRERIO.FileIO.RevitFamily> loadedFamilies = Jalranix.ZALRERIO.FileIO.RevitFamilies.SynchroniseContent(sFamiliesPath);
            // An empty result only shows the prerequisites message; the command then goes on.
            if (loadedFamilies.none())
            {
              MivoVel.ModalDialog.Show(_lclError, _lclPrerequisitsFolderRequirements);
            }
          }
          #endregion

          var message = Message;
          // Progress starts with 100 steps and is finished in the finally block on every path.
          CommandProgressScope.Start(TransactionName, 100);
          // A local copy is used because a property cannot be passed by ref. Message is updated
          // only when execute returns without throwing.
          result = execute(CmdData, ref message, ElementSet);
          Message = message;
          LastResult = CurrentResult = ItDlgResult.OK;

          #region Posting fehlermeldungen

          using (var trans = ItTransactionManager.Instance.start(Document, "Post Failures", null))
          {
            // Failures that ItFailures gathered during execute are pushed in their own transaction
            // inside the group, so they are assimilated with the command's changes.
            ItFailures.PushFailures(Document);
            trans.commit();
          }
          #endregion

          // ADP data is sent only when the group ends up committed.
          var status = tg.Assimilate();
          if (status == TransactionStatus.Committed)
            MivoVel.ADP.ADPUtils.SendADPData(DocApplication);
        }
        catch (OperationCanceledException)
        {
          // Passing null skips exception logging; the group is still rolled back and the result
          // becomes Cancelled.
          resetAfterException(null, tg);
          result = MivoVel.CmdResult.Cancelled;
        }
        catch (Exception ex)
        {
          // Any other exception shows a generic error and writes its message to the journal.
          // resetAfterException then logs it and rolls the group back, and the result becomes
          // Failed.
          MivoVel.ModalDialog.Show(_lclError, _lclErrorDuringCommand);
          ItGlobals.WriteToJournal(ex.Message, DocApplication);
          resetAfterException(ex, tg);

          result = MivoVel.CmdResult.Failed;
        }
        finally
        {
          CommandProgressScope.Finish();
          DocApplication.FailuresProcessing -= warningErrorLogging;
          DocApplication.FailuresProcessing -= warningHandler;
          ItParameter.resetSharedParameterFile();
          ItCreateIron.resetCreatedRebars();
          try
          {
            // Exceptions from the exitInstance hook are swallowed so that the clean-up steps after
            // it still run.
            exitInstance();
          }
          catch (Exception exi)
          {
            ItBaseExtensions.unused(exi);
          }
          ItGlobals.IsUpdaterActive = true;
          MivoVel.ADP.ADPUtils.Clear();
        }
      }

      TransactionManager.reset(Document);

      // After the group is closed, a non-empty Message is shown as it is only on success. On any
      // other result a generic error is shown instead and Message is cleared.
      if (!Message.isNullOrEmpty())
      {
        if (result == MivoVel.CmdResult.Succeeded)
        {
          MivoVel.ModalDialog.Show(_lclMessage, Message);
        }
        else
        {
          MivoVel.ModalDialog.Show(_lclError, _lclErrorDuringCommand);
          Message = string.Empty;
        }
      }
      theResult = result;
    }

    private void resetAfterException(Exception e, TransactionGroup tg)
    {
      // Shared clean-up for both catch paths: logs the exception when one is given, calls
      // cancelCommand, rolls the group back, resets the transaction manager and clears Message.
      LastResult = ItDlgResult.OK;

      if (e != null)
        ItLogging.printException(e);

      cancelCommand();
      tg.RollBack();
      TransactionManager.reset(Document);
      Message = string.Empty;
    }
    #endregion

    [Conditional("NOTDEVELOPER")]
    private void docheck()
    {
    }
    static int check { get; set; }
    static internal void recheck()
    {
    }
    [Conditional("NOTDEVELOPER")]
    private void prepare()
    {
    }
    public string Message { get; set; }

    public void setProjectDataVersionNumber()
    {
      setProjectDataVersionNumber(Document);
    }
    /// <summary>
    /// Loads the project data stored on ProjectInformation under ItProjectData.guid, or falls back
    /// to the cached instance for this document. It then binds the document, which also sets it on
    /// every entry, and saves the data back; any exception is swallowed, so a failed save gives no
    /// sign.
    /// </summary>
    public static void setProjectDataVersionNumber(Document doc)
    {
      try
      {
        var projData = DataStoreExtensions.load<ProjectData.ItProjectData>(doc.ProjectInformation, ProjectData.ItProjectData.guid);
        if (projData.isNull())
          projData = ProjectData.ItProjectData.Instance(doc);
        projData.doc = doc;
        DataStoreExtensions.save(doc.ProjectInformation, projData, ProjectData.ItProjectData.guid);
      }
#pragma warning disable 168
      catch (Exception ex)
#pragma warning restore 168
      {
        ItBaseExtensions.unused(ex);
      }
    }
  }
}
