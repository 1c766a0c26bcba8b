namespace EvneVex.Utility
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Transaction class
    /// </summary>
    public sealed class LegacyTransaction : IDisposable
    {
        /// <summary>
        /// Create an instance of a transaction
        /// </summary>
        public LegacyTransaction()
        {
            // Actions run in insertion order when the transaction is disposed.
            this.Operations = new Collection<Action>();
        }

        /// <summary>
        /// Gets list of operations in the transaction
        /// </summary>
        public Collection<Action> Operations { get; private set; }

        /// <summary>
        /// Unconditional dispose implementation.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose implementation.
        /// </summary>
        /// <param name="commit">True if the transaction should be committed</param>
        private void Dispose(bool commit)
        {
            // Dispose always passes true, so every queued action runs on any disposal, even after
            // an exception inside the using block. If an action throws, the later actions do not
            // run.
            if (commit)
            {
                foreach (Action op in this.Operations)
                {
                    op();
                }
            }
        }
    }
}
