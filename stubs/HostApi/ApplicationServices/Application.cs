// Stand-in for the host API's application objects (Autodesk.Revit.ApplicationServices):
// Application, the session that opens documents and keeps the journal, and ControlledApplication,
// the same session as the add-in applications see it at start-up. Committed transactions are handed
// on to whoever of the stand-in listens (updaters, document events).
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { Unknown = -1, English_USA = 0, German, Spanish, French, Italian, Dutch, Chinese_Simplified, Chinese_Traditional, Japanese, Korean, Russian, Czech, Polish, Hungarian, Brazilian_Portuguese, English_GB }

    public partial class Application : IDisposable
    {
        internal readonly List<Document> m_documents = new List<Document>();
        /// <summary>The lines written to the journal in this session.</summary>
        internal readonly List<string> JournalLines = new List<string>();

        /// <summary>A new session: the external services and updaters of an earlier session are gone.</summary>
        internal Application() { Current = this; Autodesk.Revit.DB.ExternalService.ExternalServiceRegistry.Reset(); UpdaterRegistry.Reset(); FailureDefinition.Reset(); }

        /// <summary>The session last started (the native side of the host reaches its session through it).</summary>
        internal static Application Current { get; private set; }

        public string VersionNumber => "2026";
        public string VersionName => "Host 2026 (stand-in)";
        public string VersionBuild => "26.0.0.0";
        public LanguageType Language { get; internal set; } = LanguageType.English_USA;
        public double ShortCurveTolerance => 0.00256026455729167;
        public string SharedParametersFilename { get; set; } = string.Empty;
        public string CurrentUsersAddinsDataFolderPath => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "host-addins", VersionNumber);
        public DocumentSet Documents => new DocumentSet(m_documents);

        public Document OpenDocumentFile(string modelPathName)
        {
            Document document = ModelFile.Read(this, modelPathName);
            m_documents.Add(document);
            return document;
        }

        public void WriteJournalComment(string comment, bool timeStamp)
        {
            JournalLines.Add((timeStamp ? DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss.fff") + " " : "") + comment);
        }

        /// <summary>The in-house debug reports posted in this process (message, author, date, sequence, file).</summary>
        internal static readonly List<string> InHouseDbgInfo = new List<string>();

        public static void PostInHouseDbgInfo(string message, string user, string date, int sequence = 0, string file = null)
        {
            InHouseDbgInfo.Add($"{message} [{user} {date} #{sequence}{(file == null ? "" : " " + file)}]");
        }

        /// <summary>Raised before a transaction commits, with its changes (updaters run here).</summary>
        internal event Action<Document, Document.ChangeLog> TransactionCommitting;
        /// <summary>Raised after a transaction committed, with its changes and name.</summary>
        internal event Action<Document, Document.ChangeLog, string> TransactionCommitted;

        internal void OnTransactionCommitting(Document document, Document.ChangeLog log) { UpdaterRegistry.Run(document, log); TransactionCommitting?.Invoke(document, log); }
        internal void OnTransactionCommitted(Document document, Document.ChangeLog log, string name) { TransactionCommitted?.Invoke(document, log, name); RaiseDocumentChanged(document, log, name); }

        public void Dispose() { }
    }

    public partial class ControlledApplication
    {
        internal ControlledApplication(Application application) { Application = application; StartNativeModules(); }

        /// <summary>The host's native modules that start and stop with the application (stubs/Native).</summary>
        partial void StartNativeModules();
        partial void StopNativeModules();

        /// <summary>What the host does at shutdown, after the add-in applications were shut down.</summary>
        internal void Shutdown() => StopNativeModules();

        /// <summary>The session behind this view of it.</summary>
        internal Application Application { get; }

        public string VersionNumber => Application.VersionNumber;
        public string VersionName => Application.VersionName;
        public string VersionBuild => Application.VersionBuild;
        public LanguageType Language => Application.Language;
        public string SharedParametersFilename { get => Application.SharedParametersFilename; set => Application.SharedParametersFilename = value; }
        public string CurrentUsersAddinsDataFolderPath => Application.CurrentUsersAddinsDataFolderPath;

        public void WriteJournalComment(string comment, bool timeStamp) => Application.WriteJournalComment(comment, timeStamp);
    }
}
