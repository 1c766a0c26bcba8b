namespace ZennoVex.Utility
{
   using System;

   /// <summary>
   /// Manages a series of actions that are commited as a single unit when <see cref="Commit"/> is invoked.
   /// </summary>
   /// <remarks>
   /// Users are supposed to pass actions that change the state of something and they are supposed to act upon the <see cref="Aborted"/> property (by undoing of what they did) when that is true.
   /// </remarks>
   public interface ITransaction
   {
      /// <summary>
      /// Gets the name of the transaction.
      /// </summary>
      string Name
      {
         get;
      }

      /// <summary>
      /// Gets a value indicting if the transaction has been aborted. It is up to the client code that added actions to the transaction to do the roll-back.
      /// </summary>
      bool Aborted
      {
         // The transaction does not undo anything itself. Code that added actions must check this
         // value and revert its own changes.
         get;
      }

      /// <summary>
      /// Adds an action to be performed with the call to <see cref="Commit"/>.
      /// </summary>
      /// <param name="action">The delegate to call unpon commit.</param>
      void AddOperation(Action action);

      /// <summary>
      /// Aborts the transaction ignoring the actions.
      /// </summary>
      void Abort();

      /// <summary>
      /// Finalise the transaction by calling the delegate.
      /// </summary>
      void Commit();
   }
}
