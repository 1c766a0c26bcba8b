namespace ZennoVex.Utility
{
   using System.Reflection;

   /// <summary>
   /// Represents a function that takes an assembly and path to the assembly (and optional arguments).
   /// It returns an object which is needed.
   /// </summary>
   /// <param name="asmFilePath">
   /// Path to the assembly (i.e. file).
   /// </param>
   /// <param name="asm">
   /// The already loaded instance of the assembly.
   /// </param>
   /// <param name="args">
   /// The optional parameters.
   /// </param>
   /// <returns>
   /// Result of the event (i.e. what was returned from the event function).
   /// </returns>
   public delegate object ReflectionUtilityHandler(string asmFilePath, Assembly asm, object args);
}
