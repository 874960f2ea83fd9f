/*
 * Keeps one top-level ItTransaction per Revit Document and routes every start, commit and rollback
 * request through it. The first start for a document opens a Revit Transaction, or a
 * SubTransaction when Revit refuses the Transaction, and stores that wrapper in the dictionary.
 * Later starts open SubTransactions and append them to the stored wrapper instead. Public commit
 * and rollback calls look up the document's entry and delegate to it. The internal commit,
 * rollback and remove members act on the raw Revit objects and are open to ItTransaction, which
 * receives this manager in its constructor.
 */
using Jalranix.ZALRERIO.Exceptions;
using RalraNia;

using System.Collections.Generic;
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;

namespace Jalranix.ZALRERIO
{
    public class ItTransactionManager
    {
        /// <summary>
        /// When true, the public commit and rollback methods print a message if called for a
        /// document that has no entry; startLogging and stopLogging toggle it.
        /// </summary>
        internal bool log = false;

        /// <summary>
        /// Holds only the outermost wrapper per document, and nested wrappers live inside it. Keys
        /// are matched with RvtComparer.DocumentEqualityComparer, so that comparer decides which
        /// Document instances share an entry.
        /// </summary>
        internal Dictionary<Document, ItTransaction> transactions = new Dictionary<Document, ItTransaction>(RvtComparer.DocumentEqualityComparer);

        private ItTransactionManager()
        {
        }

        /// <summary>
        /// With the private constructor this is the only instance, so every caller shares the same
        /// dictionary and log flag.
        /// </summary>
        private static readonly ItTransactionManager instance = new ItTransactionManager();

        public static ItTransactionManager Instance => instance;


        /// <summary>
        /// Example: the first call for document D opens a Transaction and stores it under D. A
        /// second call before D's entry is removed opens a SubTransaction and appends it to the
        /// stored wrapper, without a dictionary entry of its own.
        /// </summary>
        public ItTransaction start(Document document, string name, IFailuresPreprocessor failureHandler = null)
        {
            ItDebug.assert(document != null);
            ItDebug.assert(!String.IsNullOrWhiteSpace(name));
            ItTransaction t;
            try
            {
                ItTransaction topTransaction = null;

                if (!transactions.TryGetValue(document, out topTransaction))
                {
                    try
                    {
                        // TryStartTransaction returns null rather than throwing when Revit rejects
                        // the Transaction, and the ?? then opens a SubTransaction. Only a failure
                        // of that fallback reaches the catch below.
                        t = TryStartTransaction(document, name, failureHandler) ?? StartSubTransaction(document, name);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
                    {
						// A blank Revit message is replaced by the text errorMessageUnknownReason,
						// so the formatted message always has a non-empty reason.
						var reason = String.IsNullOrWhiteSpace(e.Message) ? "errorMessageUnknownReason" : e.Message;
                        throw new ItTransactionStartException(Localisation.LocaliseFormat("errorMessageSubTransactionStartFailed", reason), e);
                    }

                    // Stored only after a successful start, so a failed start leaves the
                    // dictionary unchanged.
                    transactions[document] = t;
                }
                else
                {
                    try
                    {
                        t = StartSubTransaction(document, name);
                        // The nested step is reachable only through the top wrapper, which
                        // getLastTransaction queries.
                        topTransaction.append(t);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
                    {
						var reason = String.IsNullOrWhiteSpace(e.Message) ? "errorMessageUnknownReason" : e.Message;
						throw new ItTransactionStartException(Localisation.LocaliseFormat("errorMessageSubTransactionStartFailed", reason), e);
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including the wrapped ItTransactionStartException, is logged with
                // the requested name and then rethrown unchanged.
                ItLogging.print("Exception on start of transaction '" + name + "':" + e.Message);
                throw;
            }

            return t;
        }

        private ItTransaction StartSubTransaction(Document document, string name)
        {
            SubTransaction subTransacetion = new SubTransaction(document);

            // Started before wrapping, so the returned wrapper holds a running SubTransaction. A
            // Start failure propagates to the caller's catch.
            subTransacetion.Start();

            ItTransaction t = new ItTransaction(this, document, subTransacetion, name);
            return t;
        }

        /// <summary>
        /// Unlike StartSubTransaction, this swallows Revit's InvalidOperationException and returns
        /// null, which start treats as the signal to fall back. Only this path passes the failure
        /// preprocessor to the wrapper.
        /// </summary>
        private ItTransaction TryStartTransaction(Document document, string name, IFailuresPreprocessor failureHandler)
        {
            try
            {
                Transaction transaction = new Transaction(document, name);
                transaction.Start();

                ItTransaction t = new ItTransaction(this, document, transaction, name, failureHandler);
                return t;
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                ItBaseExtensions.unused(e);
            }

            return null;
        }

        /// <summary>
        /// Rolls back and disposes this document's wrapper if present, then clears the whole
        /// dictionary. Entries for every other document are therefore dropped too, without rollback
        /// or disposal. Exceptions from rollback or disposal are logged, not rethrown, and the
        /// Clear still runs.
        /// </summary>
        public void reset(Document document)
        {
            ItDebug.assert(document != null);
            try
            {
                ItTransaction itTransaction = null;
                if (transactions.TryGetValue(document, out itTransaction))
                {
                    // canRollback guards only the rollback; Dispose runs in either case.
                    if (itTransaction.canRollback())
                    {
                        itTransaction.rollbackAll();
                    }

                    itTransaction.Dispose();
                }

                transactions.Remove(document);

            }
            catch (Exception e)
            {
                ItLogging.printException(e);
            }

            transactions.Clear();
        }

        public void startLogging()
        {
            log = true;
        }

        public void stopLogging()
        {
            log = false;
        }

        /// <summary>
        /// Reports only whether an entry exists for the document, nothing about the state of the
        /// stored transaction.
        /// </summary>
        public bool hasTransactions(Document document)
        {
            ItDebug.assert(document != null);
            ItTransaction tcsTransaction;
            bool has = transactions.TryGetValue(document, out tcsTransaction);

            return has;
        }

        /// <summary>
        /// Returns null when the document has no entry; otherwise the top wrapper's
        /// getLastTransaction chooses the result.
        /// </summary>
        public ItTransaction getLastTransaction(Document document)
        {
            ItDebug.assert(document != null);
            ItTransaction lastTransaction = null;
            ItTransaction retval;
            bool has = transactions.TryGetValue(document, out retval);

            if (has)
            {
                lastTransaction = retval.getLastTransaction();
            }

            return lastTransaction;
        }

        /// <summary>
        /// With no entry this returns quietly, printing only when logging is on. Otherwise it
        /// delegates to the top wrapper and logs, then rethrows, any exception with that wrapper's
        /// name.
        /// </summary>
        public void commitAll(Document document)
        {
            ItDebug.assert(document != null);
            ItTransaction itTransaction = null;

            try
            {
                if (!transactions.TryGetValue(document, out itTransaction))
                {
                    if (log)
                    {
                        ItLogging.print("commitAll: Nothing to commit");
                    }
                    return;
                }

                itTransaction.commitAll();
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on commitAll in '" + itTransaction.Name + "': " + e.Message);
                throw;
            }
        }

        public void rollbackAll(Document document)
        {
            rollbackAll(document, null);
        }

        /// <summary>
        /// reason may be null, as the one-argument overload passes. It is forwarded to the wrapper
        /// and also appears in the nothing-to-roll-back log line.
        /// </summary>
        public void rollbackAll(Document document, string reason)
        {
            ItDebug.assert(document != null);
            ItTransaction itTransaction = null;
            try
            {
                if (!transactions.TryGetValue(document, out itTransaction))
                {
                    if (log)
                    {
                        ItLogging.print("rollbackAll (reason: " + reason + "): Nothing to rollback");
                    }
                    return;
                }

                itTransaction.rollbackAll(reason);
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on rollbackAll in '" + itTransaction.Name + "': " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Same lookup and logging pattern as commitAll, but it calls the top wrapper's commitLast.
        /// </summary>
        public void commitLast(Document document)
        {
            ItDebug.assert(document != null);
            ItTransaction itTransaction = null;

            try
            {
                if (!transactions.TryGetValue(document, out itTransaction))
                {
                    if (log)
                    {
                        ItLogging.print("commitAll: Nothing to commit");
                    }
                    return;
                }

                itTransaction.commitLast();
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on commitLast in '" + itTransaction.Name + "': " + e.Message);
                throw;
            }
        }

        public void rollbackLast(Document document)
        {
            rollbackLast(document, null);
        }

        /// <summary>
        /// Same pattern as rollbackAll, with reason forwarded to the top wrapper's rollbackLast and
        /// included in the exception log.
        /// </summary>
        public void rollbackLast(Document document, string reason)
        {
            ItDebug.assert(document != null);
            ItTransaction itTransaction = null;
            try
            {
                if (!transactions.TryGetValue(document, out itTransaction))
                {
                    if (log)
                    {
                        ItLogging.print("commitAll: Nothing to commit");
                    }
                    return;
                }

                itTransaction.rollbackLast(reason);
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on rollbackLast (reason: " + reason + ") in '" + itTransaction.Name + "': " + e.Message);
                throw;
            }
        }

        // private transaction related operations
        internal TransactionStatus commit(object transaction, FailureHandlingOptions failureHandlingOptions)
        {
            // Dispatches on runtime type. A null yields Uninitialized without touching Revit, a
            // Transaction is committed with the optional failure options, and a SubTransaction is
            // committed without them.
            if (transaction == null)
            {
                return TransactionStatus.Uninitialized;
            }

            var t = transaction as Transaction;
            if (t != null)
            {
                return commit(t, failureHandlingOptions);
            }

            var ts = transaction as SubTransaction;
            if (ts != null)
            {
                return commit(ts);
            }

            // Reached only for objects that are neither Transaction nor SubTransaction.
            throw new Exception("Bad transaction object in internal commit.");
        }

        /// <summary>
        /// Passes failureHandlingOptions to Revit only when given; otherwise plain Commit runs.
        /// Revit's InvalidOperationException becomes ItTransactionCommitException with the original
        /// as inner exception. That new exception bypasses the second catch, so only other
        /// exceptions are logged, with the transaction name, and rethrown.
        /// </summary>
        TransactionStatus commit(Transaction transaction, FailureHandlingOptions failureHandlingOptions)
        {
            if (transaction == null)
            {
                return TransactionStatus.Uninitialized;
            }

            try
            {
                if (failureHandlingOptions != null)
                {
                    return transaction.Commit(failureHandlingOptions);
                }
                else
                {
                    return transaction.Commit();
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                var reason = String.IsNullOrWhiteSpace(e.Message) ? "errorMessageUnknownReason" : e.Message;
                throw new ItTransactionCommitException(Localisation.LocaliseFormat("errorMessageTransactionCommitFailed", reason), e); 
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on internal commit (" + transaction.GetName() + "): " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// SubTransaction commit takes no failure options. Error handling mirrors the Transaction
        /// overload, but its log line carries no name.
        /// </summary>
        TransactionStatus commit(SubTransaction transaction)
        {
            if (transaction == null)
            {
                return TransactionStatus.Uninitialized;
            }

            try
            {
                return transaction.Commit();
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                var reason = String.IsNullOrWhiteSpace(e.Message) ? "errorMessageUnknownReason" : e.Message;
                throw new ItTransactionCommitException(Localisation.LocaliseFormat("errorMessageTransactionCommitFailed", reason), e); 
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on internal commit of subtransaction: " + e.Message);
                throw;
            }
        }

        internal void rollback(object transaction, FailureHandlingOptions failureHandlingOptions)
        {
            // Unlike commit, a null is only asserted here: it fails both type checks below and
            // reaches the throw.
            ItDebug.assert(transaction != null);
            var t = transaction as Transaction;
            if (t != null)
            {
                rollback(t, failureHandlingOptions);
                return;
            }
            else if (transaction is SubTransaction)
            {
                rollback((SubTransaction)transaction);
                return;
            }

            throw new Exception("Bad transaction object in internal rollback.");
        }

        /// <summary>
        /// Rolls back with the failure options when given. Revit's InvalidOperationException
        /// becomes ItTransactionRollbackException, and other exceptions are logged with the
        /// transaction name and rethrown.
        /// </summary>
        void rollback(Transaction transaction, FailureHandlingOptions failureHandlingOptions)
        {
            if (transaction == null)
            {
                return;
            }

            try
            {
                if (failureHandlingOptions != null)
                {
                    transaction.RollBack(failureHandlingOptions);
                }
                else
                {
                    transaction.RollBack();
                }
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                var reason = String.IsNullOrWhiteSpace(e.Message) ? "errorMessageUnknownReason" : e.Message;
                throw new ItTransactionRollbackException(Localisation.LocaliseFormat("errorMessageTransactionCommitFailed", reason), e);                    
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on internal rollback (" + transaction.GetName() + "): " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Has no null check. The dispatcher reaches it only after an is SubTransaction test, which
        /// null never passes.
        /// </summary>
        void rollback(SubTransaction transaction)
        {
            try
            {
                transaction.RollBack();
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException e)
            {
                var reason = String.IsNullOrWhiteSpace(e.Message) ? "errorMessageUnknownReason" : e.Message;
                throw new ItTransactionRollbackException(Localisation.LocaliseFormat("errorMessageTransactionCommitFailed", reason), e);                   
            }
            catch (Exception e)
            {
                ItLogging.print("Exception on internal rollback of subtransaction: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Removes whatever entry is keyed by this wrapper's Document. The wrapper itself is
        /// neither rolled back nor disposed here.
        /// </summary>
        internal void remove(ItTransaction itTransaction)
        {
            ItDebug.assert(itTransaction != null);
            if (itTransaction != null)
            {
                transactions.Remove(itTransaction.Document);
            }
        }
    }
}
