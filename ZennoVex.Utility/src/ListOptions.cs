namespace ZennoVex.Utility
{
   using System;

   /// <summary>
   /// Used to fine tuning the output of a comma-separated list.
   /// </summary>
   [Flags]
   public enum ListOptions
   {
      /// <summary>
      /// No special options.
      /// </summary>
      None = 0,

      /// <summary>
      /// Adds a space after each comma.
      /// </summary>
      PadAfterComma = 1,

      /// <summary>
      /// Each identifier in the list will be surrounded by
      /// quotes.
      /// </summary>
      AddSurroundingQuotes = 2
   }
}
