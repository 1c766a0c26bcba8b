namespace EvneVex.Utility
{
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    /// Helper class to use with the using statement to simplify database transaction management.
    /// </summary>
    public class TransactionScope : IDisposable
    {
        /// <summary>
        /// Gets the transaction the current object instance currently has hold of.
        /// </summary>
        public ITransaction Transaction { get; private set; }

        /// <summary>
        /// Shared across all instances and threads, keyed by scope id, so nested scopes with the
        /// same id reuse one transaction.
        /// </summary>
        private static ConcurrentDictionary<string, ITransaction> transactions = new ConcurrentDictionary<string, ITransaction>();

        private string ScopeId { get; set; }

        private Func<ITransaction> TransactionFactory { get; set; }

        /// <summary>
        /// Indicates if this is the instance that initialized the transaction.
        /// If so it is also responsible for committing and dispoing the transactin.
        /// </summary>
        protected bool IsTransactionOwner { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionScope"/> class.
        /// </summary>
        /// <param name="scopeId">Id of the transaction scope.</param>
        /// <param name="transactionFactory">The transaction factory.</param>
        /// <exception cref="System.ArgumentException">The scopeId was null or empty.</exception>
        /// <exception cref="System.ArgumentNullException">transactionFactory</exception>
        public TransactionScope(string scopeId, Func<ITransaction> transactionFactory)
        {
            if (string.IsNullOrEmpty(scopeId))
            {
                throw new ArgumentException(string.Format("The parameter {0} cannot be null or empty.", scopeId), "scopeId");
            }
            if (transactionFactory == null)
            {
                throw new ArgumentNullException("transactionFactory");
            }

            ScopeId = scopeId;
            TransactionFactory = transactionFactory;

            ITransaction transaction;
            // The lookup and the insert run under one lock, so only one thread opening the same
            // new scope creates a transaction and becomes owner.
            lock (transactions)
            {
                if (!transactions.TryGetValue(scopeId, out transaction))
                {
                    transaction = TransactionFactory();
                    transactions[ScopeId] = transaction;
                    // Only the instance that created the transaction commits it and removes it on
                    // dispose; others just borrow it.
                    IsTransactionOwner = true;
                }
            }
            Transaction = transaction;
        }

        /// <summary>
        /// Commits the associated transaction, and re-initializes a new one for future communication.
        /// </summary>
        public virtual void CommitAndCreateNewTransaction()
        {
            if (Transaction != null && !Transaction.Aborted)
            {
                Transaction.Commit();
            }
            // After committing, this instance takes ownership of the fresh transaction even if it
            // was not the original owner, so its dispose will commit and remove it.
            Transaction = TransactionFactory();
            transactions[ScopeId] = Transaction;
            IsTransactionOwner = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Non-owners leave the shared transaction untouched so the owning outer scope can
                // still use it.
                if (this.Transaction != null && IsTransactionOwner)
                {
                    try
                    {
                        if (!this.Transaction.Aborted)
                        {
                            this.Transaction.Commit();
                        }
                    }
                    finally
                    {
                        ITransaction _;
                        // Removing the entry lets the next scope with this id create a new
                        // transaction.
                        transactions.TryRemove(ScopeId, out _);
                    }
                }
            }
        }
    }
}
