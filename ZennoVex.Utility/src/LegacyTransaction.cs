namespace ZennoVex.Utility
{
   using System;
   using System.Collections.ObjectModel;

   /// <summary>
   /// Represents a series of steps that are to be committed as a single operation (if not <see cref="ITransaction"/>).
   /// </summary>
   public sealed class LegacyTransaction : IDisposable
   {
      /// <summary>
      /// A batch of actions that run together when the object is disposed. Disposing is what runs
      /// them, not a cleanup step.
      /// </summary>
      private Collection<Action> actions;

      /// <summary>
      /// Initializes a new instance of <see cref="LegacyTransaction"/>.
      /// </summary>
      public LegacyTransaction()
      {
         this.Operations = new Collection<Action>();
      }

      /// <summary>
      /// Gets or sets list of operations this transaction contains.
      /// </summary>
      public Collection<Action> Operations
      {
         get
         {
            return this.actions;
         }

         private set
         {
            this.actions = value;
         }
      }

      /// <summary>
      /// Releases memory allocated by the class
      /// </summary>
      public void Dispose()
      {
         this.Dispose(true);
         // There is no finalizer, so this call changes nothing in practice; the actions run only
         // through an explicit Dispose.
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Releases memory allocated by the class (to be used by Dispose())
      /// </summary>
      /// <param name="disposing">
      /// True for calling from Dispose().
      /// </param>
      private void Dispose(bool disposing)
      {
         if (disposing)
         {
            // The actions run in the order they were added. An exception stops the remaining ones,
            // and disposing a second time runs all of them again.
            foreach (Action action in this.Operations)
            {
               action();
            }
         }
      }
   }
}
