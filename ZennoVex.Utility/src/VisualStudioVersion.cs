namespace ZennoVex.Utility
{
   /// <summary>
   /// Visual studio version(s) supported.
   /// </summary>
   public enum VisualStudioVersion
   {
      /// <summary>
      /// Unknown visual studio version.
      /// </summary>
      Unknown,

      /// <summary>
      /// Visual studio version 10.0 (i.e. 2010)
      /// </summary>
      VS100,

      /// <summary>
      /// Visual studio version 11.0 (i.e. 2012)
      /// </summary>
      VS110,

      /// <summary>
      /// Visual studio version 12.0 (i.e. 2013)
      /// </summary>
      VS120,
   }
}
