using System;
using Autodesk.Revit.DB;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// A fabrication session together with the host transaction it belongs in: when the document
    /// has no open transaction, a host transaction of the given name is started with it and ends
    /// with it (committed on Commit, rolled back on cancel).
    /// </summary>
    internal class FabricationTransaction : FabricationOnlyTransaction
    {
        private Transaction _rvtTransaction;

        internal FabricationTransaction(Document doc, bool isReadOnly, string name, bool bAllowASChangesPropagation = true)
            : base(doc, isReadOnly, true, bAllowASChangesPropagation)
        {
            if (!isReadOnly && !doc.IsModifiable)
            {
                _rvtTransaction = new Transaction(doc, name);
                _rvtTransaction.Start();
            }
        }

        public override void Commit()
        {
            base.Commit();
            if (_rvtTransaction != null && _rvtTransaction.GetStatus() == TransactionStatus.Started)
                _rvtTransaction.Commit();
            _rvtTransaction = null;
        }

        public override void CancelTransaction()
        {
            base.CancelTransaction();
            if (_rvtTransaction != null && _rvtTransaction.GetStatus() == TransactionStatus.Started)
                _rvtTransaction.RollBack();
            _rvtTransaction = null;
        }
    }
}
