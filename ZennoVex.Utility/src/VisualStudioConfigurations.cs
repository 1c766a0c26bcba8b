namespace ZennoVex.Utility
{
   /// <summary>
   ///   Constant strings denoting visual studio configurations.
   /// </summary>
   public static class VisualStudioConfigurations
   {
      /// <summary>
      ///   Debug constant configuration string.
      /// </summary>
      public const string Debug = "Debug";

      /// <summary>
      ///   Release constant configuration string.
      /// </summary>
      public const string Release = "Release";
   }
}
