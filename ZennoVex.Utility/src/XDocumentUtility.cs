namespace ZennoVex.Utility
{
   using System;
   using System.IO;
   using System.Xml.Linq;

   /// <summary>
   /// Provides utility functions related to <see cref="XDocument"/>.
   /// </summary>
   public static class XDocumentUtility
   {
      /// <summary>
      /// Loads an XML document with a StreamReader so encoding is considered. This is required
      /// because on .NET 2.0, LINQ to XML's XDocument ignores the encoding because the text is
      /// being loaded through XmlTextReader and <see cref="File.ReadAllText(string)"/> does not
      /// detect the encoding.
      /// </summary>
      /// <param name="filePath">The path to the file to be loaded.</param>
      /// <returns>A loaded <see cref="XDocument"/>.</returns>
      public static XDocument LoadWithStreamReader(string filePath)
      {
         if (filePath == null)
         {
            throw new ArgumentNullException("filePath");
         }

         // The second argument turns on detection of the encoding from a byte order mark, so the
         // text reaches the XML parser already decoded correctly.
         using (StreamReader reader = new StreamReader(filePath, true))
         {
            // The document is fully loaded before the reader is closed at the end of the using
            // block, so the file is not kept open afterwards.
            return XDocument.Load(reader);
         }
      }
   }
}
