namespace EvneVex.Utility
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A RAII-style construction that collects operations which
    /// change the system and performs them when the transaction
    /// is committed or disposed.
    /// </summary>
    public class Transaction : ITransaction
    {
        /// <summary>
        /// Creates a new Transaction with an empty name.
        /// </summary>
        public Transaction() : this(string.Empty)
        {
        }

        /// <summary>
        /// Creates a Transaction named by the caller.
        /// </summary>
        /// <param name="name">Non-null name of the transaction.</param>
        public Transaction(string name)
        {
            if (null == name)
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
            this.Operations = new Collection<Transaction.Operation>();
        }

        /// <summary>
        /// Gets the name of the Transaction.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets whether or not the transaction was aborted.
        /// </summary>
        public bool Aborted { get; private set; }

        /// <summary>
        /// Gets the operations associated with this transaction.
        /// </summary>
        private Collection<Operation> Operations { get; set; }

        /// <summary>
        /// Adds an action to the end of a transaction.
        /// </summary>
        /// <param name="action">Lambda for adding to be performed during commit phase.</param>
        public void AddOperation(Action action)
        {
            // Operations run in the order they were added.
            this.Operations.Add(new Operation(string.Empty, action));
        }

        /// <summary>
        /// Add an operation to a transaction.
        /// </summary>
        /// <param name="operation">Operation to be added to transaction.</param>
        protected virtual void AddOperation(Transaction.Operation operation)
        {
            this.Operations.Add(operation);
        }

        /// <summary>
        /// Aborts the actions in this transaction.
        /// </summary>
        public virtual void Abort()
        {
            this.Aborted = true;
            // Clearing the list also keeps a later Commit from running anything.
            this.Operations.Clear();
        }

        /// <summary>
        /// Commits the actions in the transaction.
        /// </summary>
        public virtual void Commit()
        {
            try
            {
                foreach (Operation operation in this.Operations)
                {
                    operation.Execute();
                }
            }
            catch (Exception)
            {
                // The exception propagates unchanged; the finally block still clears the list, so
                // operations after a failing one are dropped and never retried.
                throw;
            }
            finally
            {
                // Clearing here means a Dispose after Commit runs nothing a second time.
                this.Operations.Clear();
            }
        }

        /// <summary>
        /// Implementation of IDisposable.Dispose.  Performs the remaining
        /// operations unless the transaction was aborted.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Conformance to the IDisposable pattern.
        /// </summary>
        /// <param name="disposing">
        /// True if being called from Dispose, False if called from a finalizer.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Operations that were never committed run on Dispose. The list is then cleared,
            // so a second Dispose runs nothing. The finalizer path (disposing false) never runs
            // them.
            if (disposing && !this.Aborted)
            {
                try
                {
                    foreach (Operation operation in this.Operations)
                    {
                        operation.Execute();
                    }
                }
                finally
                {
                    this.Operations.Clear();
                }
            }
        }

        /// <summary>
        /// Operation for a Transaction.
        /// </summary>
        protected class Operation
        {
            /// <summary>
            /// Create an Operation with associated description and actions.
            /// </summary>
            /// <param name="description">Human-readable description of the operation.</param>
            /// <param name="action">Lambda to be invoked during the Commit.</param>
            public Operation(string description, Action action)
            {
                this.Description = description;
                this.Action = action;
            }

            /// <summary>
            /// Gets the human-readable description of the operation.
            /// </summary>
            public string Description { get; private set; }

            /// <summary>
            /// Gets the Action taken during the Commit phase of a Transaction.
            /// </summary>
            private Action Action { get; set; }

            /// <summary>
            /// Invokes the operation.
            /// </summary>
            public virtual void Execute()
            {
                // Action is not null-checked, so a null action throws here, at commit time.
                this.Action.Invoke();
            }
        }
    }
}
