using System;
using System.Collections.ObjectModel;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Provides facilities for performing transactional operations.  This base class represents an implementation of <see cref="ITransaction"/>
    /// whose queued operations are executed when the transaction is committed or disposed, unless it has been aborted.  While this class may be used directly, it is intended that it serve as the
    /// base class for child classes which implement more domain-specific transactional functionality.
    /// </summary>
    public class Transaction : ITransaction, IDisposable
    {
        // Private member variables.
        private Collection<Operation> _operations;
        private string _name;
        private bool _aborted;

        /// <summary>
        /// Initializes a new <see cref="Transaction" /> instance.
        /// </summary>
        public Transaction()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="Transaction" /> instance.
        /// </summary>
        /// <param name="name">The <see cref="Name" /> that will be assigned to the <see cref="Transaction" /> instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name" /> is <c>null</c>.</exception>
        public Transaction(string name)
        {
            // Checked before assignment so that Name is never null and callers can use it without
            // a null test.
            if (name == null) { throw new ArgumentNullException("name"); }

            this.Name = name;
            // Operations are kept in the order they were added, and Commit and Dispose run them in
            // that order.
            this._operations = new Collection<Operation>();
        }

        /// <summary>
        /// Gets the name for this <see cref="Transaction" /> instance.
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Transaction" /> instance has been aborted with a call to <see cref="Abort" />.
        /// </summary>
        public bool Aborted
        {
            get
            {
                return _aborted;
            }
            private set
            {
                _aborted = value;
            }
        }

        /// <summary>
        /// Adds an indeterminate operation to this <see cref="Transaction" /> instance.  An indeterminate operation is one that does
        /// not implement rollback behavior.
        /// </summary>
        /// <param name="action">An <see cref="Action" /> instance defining the behavior of the indeterminate operation.</param>
        public void AddOperation(Action action)
        {
            // Operations added this way carry an empty description. Passing a null action is not
            // rejected here; it only fails when the operation runs.
            _operations.Add(new Operation(string.Empty, action));
        }

        /// <summary>
        /// Adds an operation to this <see cref="Transaction" /> instance.
        /// </summary>
        /// <param name="operation">An <see cref="Operation" /> instance defining the operation.</param>
        protected virtual void AddOperation(Operation operation)
        {
            _operations.Add(operation);
        }

        /// <summary>
        /// Aborts this <see cref="Transaction" /> instance.
        /// </summary>
        public virtual void Abort()
        {
            // Clearing the queue here means that a later Commit or Dispose has nothing to run,
            // even though Commit never reads Aborted itself.
            Aborted = true;
            _operations.Clear();
        }

        /// <summary>
        /// Commits this <see cref="Transaction" /> instance.
        /// </summary>
        public virtual void Commit()
        {
            try
            {
                // If one operation throws, the ones queued after it are skipped. The exception is
                // rethrown with its original stack trace.
                _operations.ForEach(o => o.Execute());
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The queue is emptied whether the run succeeds or fails. Because of that, a
                // Dispose after Commit runs nothing a second time.
                _operations.Clear();
            }
        }

        /// <summary>
        /// Disposes the <see cref="Transaction" /> instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the transaction.
        /// </summary>
        /// <param name="disposing">A value indicating whether the instance is to be disposed ("true") or finalized ("false").</param>
        protected virtual void Dispose(bool disposing)
        {
            // Queued operations run only on an explicit Dispose, never from a finalizer. Inside a
            // finalizer, the delegates may refer to objects that have already been finalized.
            if (disposing)
            {
                // When the transaction was never committed, disposing it acts as the commit.
                // Like Commit, this clears the queue, so a second Dispose does not run the same
                // operations again.
                if (!this.Aborted)
                {
                    try
                    {
                        _operations.ForEach(o => o.Execute());
                    }
                    finally
                    {
                        _operations.Clear();
                    }
                }
            }
        }

        #region Operation

        /// <summary>
        /// Defines the operation's behavior.
        /// </summary>
        protected class Operation
        {
            /// <summary>
            /// Builds a new <see cref="Operation" /> instance.
            /// </summary>
            /// <param name="description">The description for the operation.</param>
            /// <param name="action">An <see cref="Action" /> instance that performs the operation.</param>
            public Operation(string description, Action action)
            {
                this.Description = description;
                this.Action = action;
            }

            /// <summary>
            /// Gets the description for the <see cref="Operation" />.
            /// </summary>
            public string Description { get; private set; }

            /// <summary>
            /// Gets a delegate encapsulating the operation's behavior.
            /// </summary>
            private Action Action { get; set; }

            /// <summary>
            /// Executes the operation.
            /// </summary>
            public virtual void Execute()
            {
                // A null action surfaces here as a NullReferenceException, at the time the
                // transaction runs.
                this.Action.Invoke();
            }
        }

        #endregion
    }
}
