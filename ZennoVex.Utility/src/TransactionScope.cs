/*
 * Shares one ITransaction per scope id across TransactionScope instances through a static
 * dictionary. The first scope built for an id calls the factory, stores the result and becomes its
 * owner. Later scopes with that id reuse the stored transaction. Disposing the owner commits the
 * transaction unless it was aborted, then removes the entry, so the next scope for that id starts
 * a fresh transaction. Disposing a non-owner leaves the transaction alone.
 */
using System;
using System.Collections.Concurrent;
namespace ZennoVex.Utility
{
    /// <summary>
    /// Shares a transaction among all scopes created with the same scope identifier.
    /// </summary>
    public class TransactionScope : IDisposable
    {
        public TransactionScope(Guid scopeId, Func<ITransaction> transactionFactory)
        {
            // An empty id is rejected, so Guid.Empty never becomes a dictionary key.
            if (scopeId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(Resources.Str_ErrorTransactionCommitted, scopeId), "scopeId");
            }
            if (transactionFactory == null)
            {
                throw new ArgumentNullException("transactionFactory");
            }

            ScopeId = scopeId;
            TransactionFactory = transactionFactory;

            // The check and the insert run under one lock, so only one thread starting the same id
            // creates a transaction and counts as its owner.
            ITransaction transaction;
            lock (Transactions)
            {
                if (!Transactions.TryGetValue(scopeId, out transaction))
                {
                    transaction = TransactionFactory();
                    Transactions[ScopeId] = transaction;
                    IsTransactionOwner = true;
                }
            }
            
            Transaction = transaction;
        }
        
        /// <summary>
        /// Static, so it is shared by every scope in the process and keyed by scope id.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, ITransaction> Transactions = new ConcurrentDictionary<Guid, ITransaction>();
        
        private Guid ScopeId { get; set; }
        
        public ITransaction Transaction { get; private set; }
        
        private Func<ITransaction> TransactionFactory { get; set; }
        
        protected bool IsTransactionOwner { get; set; }
        
        /// <summary>
        /// Commits the current transaction unless it was aborted. Then it stores a new one from the
        /// same factory under the id and makes this scope its owner, so this scope's Dispose will
        /// commit and remove it.
        /// </summary>
        public virtual void CommitAndCreateNewTransaction()
        {
            // Commit the transaction
            if (Transaction != null && !Transaction.Aborted)
            {
                Transaction.Commit();
            }
            
            // Create a new transaction
            Transaction = TransactionFactory();
            Transactions[ScopeId] = Transaction;
            IsTransactionOwner = true;
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Transaction != null)
                {
                    if (IsTransactionOwner)
                    {
                        try
                        {
                            if (!Transaction.Aborted)
                            {
                                Transaction.Commit();
                            }
                        }
                        finally
                        {
                            // Removal sits in finally so the id is freed even when Commit throws.
                            Transactions.TryRemove(ScopeId, out _);
                        }
                    }
                }
            }
        }
    }
}
