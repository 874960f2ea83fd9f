// Stand-in for the visual-programming host bridge's services (RevitServices.Persistence and
// RevitServices.Transactions): the current host application and documents the nodes work on, and
// the one host transaction a graph run keeps open until the run ends.
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitServices.Persistence
{
    public class DocumentManager
    {
        private static readonly DocumentManager s_instance = new DocumentManager();
        public static DocumentManager Instance => s_instance;

        /// <summary>The host application; set when the visual-programming application starts.</summary>
        public UIApplication CurrentUIApplication { get; set; }

        public UIDocument CurrentUIDocument => CurrentUIApplication?.ActiveUIDocument;

        public Document CurrentDBDocument => CurrentUIDocument?.Document;
    }
}

namespace RevitServices.Transactions
{
    /// <summary>Keeps one host transaction open across the nodes of a run; it is committed when forced closed.</summary>
    public class TransactionManager
    {
        private static readonly TransactionManager s_instance = new TransactionManager();
        public static TransactionManager Instance => s_instance;

        private Transaction m_transaction;

        /// <summary>Whether the last node's work on the open transaction is finished.</summary>
        public bool TaskDone { get; private set; }

        public void EnsureInTransaction(Document document)
        {
            TaskDone = false;
            if (m_transaction != null && m_transaction.GetStatus() == TransactionStatus.Started && m_transaction.Document == document)
                return;
            ForceCloseTransaction();
            if (document.IsModifiable)
                return;
            m_transaction = new Transaction(document, "Dynamo-" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + " Script");
            m_transaction.Start();
        }

        public void TransactionTaskDone() { TaskDone = true; }

        public void ForceCloseTransaction()
        {
            if (m_transaction != null && m_transaction.GetStatus() == TransactionStatus.Started)
                m_transaction.Commit();
            m_transaction = null;
            TaskDone = true;
        }
    }
}
