namespace EvneVex.Utility
{
    using System;

    /// <summary>
    /// Interface for implementing custom transactions that can be used in conjucntion with TransactionManager.
    /// </summary>
    /// <remarks>
    /// A simple transaction could simply execute the operations immediately and store sufficient data to reverse
    /// them on Abort() or already be reversed on Commit().
    /// </remarks>
    public interface ITransaction
    {
        /// <summary>
        /// Gets the name of the transaction.  This can be used as a fail-safe way of not executing nested transactions.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a value indicating whether the transaction has aborted.
        /// </summary>
        bool Aborted { get; }

        /// <summary>
        /// Add an operation to perform in the event of Commit.
        /// </summary>
        /// <param name="action">The operation to perform when the transaction is committed.</param>
        /// <remarks>
        /// Operations will be added when an operation is completed in your code, in the normal forward order of
        /// execution.  For example:
        /// 
        /// <code>
        /// using (var transaction = new MyITransaction())
        /// {
        ///     string result1 = GetSomeValue();
        ///     transaction.AddOperation(() => DeleteSomeValue(result1);
        /// 
        ///     string result2 = GetAnotherValue();
        ///     transaction.AddOperation(() => CleanUpAnotherValue(result2);
        /// 
        ///     Change();
        /// }
        /// </code>
        /// </remarks>
        void AddOperation(Action action);

        /// <summary>
        /// This method will be called to abort the transaction.  It should normally
        /// reset any state modified by the calls performed in Commit() or reverse
        /// such operations.  For example, a file copy operation would delete any
        /// destination files already created, in the reverse order of their order
        /// of creation.  Note that you need to add no new state to this class to
        /// Rollback.  If you need to for example set a modified value for a property
        /// back to a previously stored value and you have code like:
        /// 
        /// string oldValue = sqlKey.GetValue(sqlKey.Name, string.Empty);
        ///
        /// You don't need code like:
        /// 
        /// this.OldValue = sqlKey.GetValue(sqlKey.Name, string.Empty)
        /// 
        /// string OldValue { get; set }
        /// 
        /// and then reference the OldValue property appropriately
        /// </summary>
        /// <remarks>The method does not take a parameter.</remarks>
        void Abort();

        /// <summary>
        /// This method will be called to commit the transaction.  In it, actual operations
        /// that change the underlying resource managed by the transaction should be performed.
        /// </summary>
        /// <remarks>The method does not take a parameter.</remarks>
        void Commit();
    }
}
