/*
 * Wraps a Revit Transaction or SubTransaction made by ItTransactionManager and tracks its own
 * status alongside Revit's. Through append, wrappers form a doubly linked chain from outer to
 * inner. commitAll and rollbackAll handle the innermost first, while commitLast and rollbackLast
 * act only on the tail. Each commit or rollback disposes the wrapper, which unlinks it from its
 * outer link or, at the head, removes it from the manager. Disposing a wrapper that is still
 * Started rolls back it and every inner one, then disposes the Revit object.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
  public class ItTransaction : IDisposable
	{
		
		private ItTransaction ()
		{ }

		public String                   Name	       {  get; private set; }
		public Document                 Document   {  get; private set; }
		public ItTransactionStatus      Status	   {  get; private set; }
		public Object                   Transaction{  get; private set; }
		internal ItTransaction ( ItTransactionManager manager, Document document, Object transaction, string name, IFailuresPreprocessor failureHandler ):
			this( manager, document, transaction, name )
		{
			// A failures preprocessor is installed only on a full Transaction; for a
			// SubTransaction the handler is not applied.
			if (failureHandler!=null)
			{
				if (transaction is Autodesk.Revit.DB.Transaction tsa)
				{ 
					FailureHandlingOptions failOpt = tsa.GetFailureHandlingOptions();
					failOpt.SetFailuresPreprocessor( failureHandler );
					tsa.SetFailureHandlingOptions(failOpt);
				}
			}
		}



		internal ItTransaction ( ItTransactionManager manager, Document document, Object transaction, string name)
		{

			this.myManager = manager;
			// Status starts as Started whatever the Revit object's state is; canCommit and
			// canRollback check the real state.
			Status = ItTransactionStatus.Started;
			this.Document = document;
			this.Transaction = transaction;
			this.Name = name;
		}


		public bool canCommit ()
		{
			bool started = Status == ItTransactionStatus.Started;
			if (!started || Transaction == null)
				return false;
			bool ok;
			if (Transaction is Autodesk.Revit.DB.Transaction tran)
				ok = tran.GetStatus() == global::Autodesk.Revit.DB.TransactionStatus.Started;
			else // -> subtransaction
				ok = ((SubTransaction)Transaction).GetStatus() == global::Autodesk.Revit.DB.TransactionStatus.Started;
			// If Revit's status no longer matches, the wrapper is marked Invalid and disposed
			// before the exception leaves, which also unlinks it.
			if (!ok)
			{
				try
				{
					invalidate();
					throw new Exceptions.ItTransactionException("Transaction '" + this.Name + "' changed uncontrolled. TransactionHandling can't proceed.");

				}
				finally
				{
					this.Dispose();
				}
			}
			return ok;

		}

		public bool canRollback ()
		{
			bool started = Status == ItTransactionStatus.Started;
			if (!started || Transaction == null)
				return false;
			bool ok;
			if (Transaction is Autodesk.Revit.DB.Transaction tran)
				ok = tran.GetStatus() == global::Autodesk.Revit.DB.TransactionStatus.Started;
			else // -> subTransaction
				ok = ((SubTransaction)Transaction).GetStatus() == global::Autodesk.Revit.DB.TransactionStatus.Started;
			if (!ok)
			{
				try
				{
					invalidate();
					throw new Exceptions.ItTransactionException("Transaction '" + this.Name + "' changed uncontrolled. TransactionHandling can't proceed.");

				}
				finally
				{
					this.Dispose();
				}
			}
			return ok;
		}

		internal void invalidate ()
		{
			this.Status = ItTransactionStatus.Invalid;
		}

		private void removeFromChain ()
		{
			// An inner wrapper detaches from its outer one; a head wrapper is removed from the
			// manager instead.
			if ( previousTransaction != null)
				previousTransaction.nextTransaction = null;
			else
				myManager.remove( this );
		}


		/// <summary>
		/// Walks recursively to the tail and links the new wrapper there in both directions.
		/// </summary>
		internal void append ( ItTransaction transaction )
		{
			ItDebug.assert( transaction != null, "Failure in: " );
			if (nextTransaction != null)
				nextTransaction.append( transaction );
			else
			{
				nextTransaction = transaction;
				transaction.previousTransaction = this;
			}

		}

		public ItTransaction getLastTransaction ()
		{
			if ( nextTransaction != null)
				return nextTransaction.getLastTransaction();
			return this;
		}




		public void commit ()
		{ commit(null); }
		public void commit ( FailureHandlingOptions failureHandlingOptions )
		{
			if (!this.canCommit())
				throw new Exceptions.ItTransactionException("The operation 'commit' is not valid for the current state of the transaction '" + this.Name + "'.");

			try
			{
				TransactionStatus res = myManager.commit(Transaction, failureHandlingOptions);
				// Any Revit result other than Committed is recorded as CommittedWithErrors.
				Status = res == TransactionStatus.Committed ? ItTransactionStatus.Committed : ItTransactionStatus.CommittedWithErrors;
				return;
			}
			catch (Exception err)
			{
				// A commit that throws leaves the wrapper Invalid; the finally block still
				// disposes it before the exception is rethrown.
				invalidate();
				ItLogging.print("Exception in Transaction.commit: " + err.Message);
				throw;
			}
			finally
			{
				Dispose();
			}
		}

		public void rollback ()
		{
			rollback( null, null );
		}
		public void rollback ( FailureHandlingOptions failureHandlingOptions  )
		{
			rollback( null, failureHandlingOptions );
		}
		public void rollback ( string reason )
		{
			rollback(reason, null );
		}

		public void rollback ( string reason, FailureHandlingOptions failureHandlingOptions )
		{
			if (!canRollback())
				throw new Exceptions.ItTransactionException("The operation 'rollback' is not valid for the current state of the transaction '" + this.Name + "'.");
			try
			{
				myManager.rollback(Transaction, failureHandlingOptions);
				Status = ItTransactionStatus.RolledBack;
			}
			catch (Exception err )
			{
				invalidate();
				ItLogging.print("Exception in Transaction.rollback (reason: " + reason + "): " + err.Message);
				throw;
			}
			finally
			{
				Dispose();
			}
			// Logged only after a successful rollback, and only when the manager has logging
			// turned on.
			if (myManager.log)
				ItLogging.print("Rollback of '" + Name + "', reason: '" + reason + "'");
		}
		public void commitAll ()
		{ commitAll (null); }
		public void commitAll ( FailureHandlingOptions failureHandlingOptions )
		{
			// Inner transactions commit first, so the tail is committed before this one.
			if ( nextTransaction != null )
				nextTransaction.commitAll( failureHandlingOptions );
			commit(failureHandlingOptions);
		}


		public void commitLast ()
		{
			if ( nextTransaction != null )
				nextTransaction.commitLast();
			else
				commit();
		}

		public void rollbackAll ()
		{ rollbackAll (null, null); }
		public void rollbackAll (string reason)
		{ rollbackAll (reason, null);}

		public void rollbackAll (FailureHandlingOptions failureHandlingOptions)
		{ rollbackAll (null, failureHandlingOptions );}

		public void rollbackAll (string reason, FailureHandlingOptions failureHandlingOptions)
		{
			if (nextTransaction != null) nextTransaction.rollbackAll(reason, failureHandlingOptions);
			// A wrapper that is no longer Started is skipped rather than raising, but canRollback
			// still throws if Revit's status is no longer Started.
			if (canRollback()) rollback(reason, failureHandlingOptions);
		}


		public void rollbackLast (string reason)
		{
			if (nextTransaction != null) nextTransaction.rollbackLast( reason );
			else rollback( reason );
		}
		public FailureHandlingOptions getFailureHandlingOptions () 
		{
			FailureHandlingOptions failOpt = null;
			if (Transaction is Autodesk.Revit.DB.Transaction tt )
				failOpt = tt.GetFailureHandlingOptions();

			Autodesk.Revit.DB.Transaction tr = null;
			// When the wrapped object is a SubTransaction or null, a short-lived Transaction on
			// the document supplies default options and is disposed at once.
			if (failOpt == null)
			{
				tr = new Autodesk.Revit.DB.Transaction(Document);
				failOpt = tr.GetFailureHandlingOptions();
				tr.Dispose();
			}
			return failOpt;
		}
		public void setFailureHandlingOptions ( FailureHandlingOptions opts )
		{
			// Has no effect for a SubTransaction.
			if (Transaction is Autodesk.Revit.DB.Transaction tt)
				tt.SetFailureHandlingOptions( opts );
		}


		/// <summary>
		/// The finalizer skips managed cleanup, so no rollback or unlinking happens; only the Revit
		/// object is disposed.
		/// </summary>
		~ItTransaction ()
		{ this.Dispose (false); }

		/// <summary>
		/// Synchronized locks on this instance, so concurrent Dispose calls run one at a time.
		/// </summary>
		[MethodImplAttribute( MethodImplOptions.Synchronized )]
		public void Dispose()
		{
		  this.Dispose( true );
		  System.GC.SuppressFinalize( this );
		}

		private void Dispose( bool explicitlyDisposing )
		{
		  // We allow multiple calls to Dispose
		  if (m_IsDisposed || isDisposing)
		    return;

			// This flag also stops re-entry: the rollback inside FreeManagedResources calls
			// Dispose again, which returns at once.
			isDisposing = true;
			if (explicitlyDisposing)
				this.FreeManagedResources();
			this.FreeUnmanagedResources();
			m_IsDisposed = true;
			isDisposing = false;
		}

		private void FreeManagedResources()
		{

			try
			{
				if (this.Status == ItTransactionStatus.Started)
				{
					try
					{
						// Rolls back this wrapper and every inner one; failures are asserted
						// rather than thrown, so cleanup continues.
						this.rollbackAll ( strRollBackMessage );
					}
					catch (Exception er)
					{
						ItDebug.assert(false, er.Message);
						ItBaseExtensions.unused( er );
					}
				}
			}
			finally
			{
				if (this.nextTransaction != null)
				{
					try
					{
						this.nextTransaction.Dispose();
					}
					catch(Exception er)
					{
						ItDebug.assert(false, er.Message);
						ItBaseExtensions.unused( er );
					}
					this.nextTransaction = null;
				}
				removeFromChain();

			}
		}

		private void FreeUnmanagedResources()
		{
			IDisposable rrr = Transaction as IDisposable;
			if (rrr != null)
				rrr.Dispose();
			// Nulled so that canCommit and canRollback return false afterwards.
			Transaction = null;
		}

		public void setAssemblyTransaction(bool b)
		{
			// The flag is copied to every outer wrapper but not to inner ones.
			isAssemblyTransaction = b;
			if (previousTransaction != null)
				previousTransaction.setAssemblyTransaction(b);
		}

		private const string strRollBackMessage = "Transaction was disposed before it was committed or rolled back";

		private ItTransactionManager	myManager        ;
		private ItTransaction			nextTransaction  ;
		private ItTransaction			previousTransaction;
		private Boolean					m_IsDisposed     ;
		private Boolean					isDisposing      ;
		public		Boolean				isAssemblyTransaction;
	}
}
