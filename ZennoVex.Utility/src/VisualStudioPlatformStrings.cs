namespace ZennoVex.Utility
{
   /// <summary>
   ///   Constant strings denoting visual studio project platforms.
   /// </summary>
   public static class VisualStudioProjectPlatforms
   {
      /// <summary>
      /// AnyCPU constant project platform string.
      /// </summary>
      public const string AnyCPU = "Any CPU";

      /// <summary>
      ///    X86 constant project platform string.
      /// </summary>
      public const string x86 = "x86";

      /// <summary>
      ///   x64 constant project platform string.
      /// </summary>
      public const string x64 = "x64";
   }

   /// <summary>
   ///   Constant strings denoting visual studio solution platforms.
   /// </summary>
   public static class VisualStudioSolutionPlatforms
   {
      /// <summary>
      /// Mixed platform constant solution platform string.
      /// </summary>
      public const string MixedPlatforms = "Mixed Platforms";

      /// <summary>
      /// X86 constant solution platform string.
      /// </summary>
      public const string x86 = "x86";

      /// <summary>
      /// X64 constant solution platform string.
      /// </summary>
      public const string x64 = "x64";
   }
}
