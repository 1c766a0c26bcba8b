namespace ZennoVex.Utility
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.Linq;
   using System.Security.Cryptography;
   using System.Text;
   using System.Text.RegularExpressions;

   /// <summary>
   /// Provides utility methods for text manipulation.
   /// </summary>
   public static class TextUtil
   {
      /// <summary>
      /// Parses the comma-delimited text, removes certain items from it and
      /// returns the remainder.
      /// </summary>
      /// <param name="list">
      /// The list of items.
      /// </param>
      /// <param name="itemsToRemove">
      /// The name of the items which need to be removed from the comma-delimited text.
      /// </param>
      /// <returns>
      /// The new comma-delimited list of items.
      /// </returns>
      public static string RemoveItemsFromCommaSeparatedList(string list, IEnumerable<string> itemsToRemove)
      {
         if (list == null)
         {
            throw new ArgumentNullException("list");
         }

         if (itemsToRemove == null)
         {
            throw new ArgumentNullException("itemsToRemove");
         }

         StringBuilder text = new StringBuilder();

         // Each piece is kept verbatim, so surrounding spaces survive in the output; only the
         // comparison trims. For "a, b ,c" with "b" removed, the result is "a,c".
         string[] names = list.Split(',');
         foreach (string name in names)
         {
            // Matching is ordinal and case-sensitive against the trimmed piece. Items to remove
            // with their own spaces never match, and an empty list yields one empty piece, which
            // is removed only if the items contain an empty string.
            if (!itemsToRemove.Any(item => (item == name.Trim())))
            {
               // The comma is written only between kept items, so removing the first item leaves
               // no leading comma.
               if (text.Length > 0)
               {
                  text.Append(',');
               }
               text.Append(name);
            }
         }

         return text.ToString();
      }

      /// <summary>
      /// Indents the text with the specified number of tabs.
      /// </summary>
      /// <param name="text">
      /// The text to indent.
      /// </param>
      /// <param name="tabCount">
      /// The number of tabs to insert before each line of text.
      /// </param>
      public static void Indent(StringBuilder text, int tabCount)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         if (tabCount < 0)
         {
            throw new ArgumentOutOfRangeException("tabCount");
         }

         // A zero count leaves the builder untouched rather than rebuilding it with identical
         // content.
         if (tabCount > 0)
         {
            string indentedText = Indent(text.ToString(), tabCount);
            // The builder is cleared and refilled in place so that callers holding this instance
            // see the indented text.
            text.Remove(0, text.Length);
            text.Append(indentedText);
         }
      }

      /// <summary>
      /// Indents the text with the specified number of tabs.
      /// </summary>
      /// <param name="text">
      /// The text to indent.
      /// </param>
      /// <param name="tabCount">
      /// The number of tabs to insert before each line of text.
      /// </param>
      /// <exception cref="ArgumentNullException">
      /// <paramref name="text"/> is <see langword="null"/>.
      /// </exception>
      /// <exception cref="ArgumentOutOfRangeException">
      /// <paramref name="tabCount"/> is less than 0.
      /// </exception>
      public static string Indent(string text, int tabCount)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         if (tabCount < 0)
         {
            throw new ArgumentOutOfRangeException("tabCount");
         }

         if (tabCount == 0)
         {
            return text;
         }

         StringBuilder indentedText = new StringBuilder();
         int textPosition = 0;
         // Only "\r\n" ends a line; a lone "\n" or "\r" stays inside a line and gets no tabs after
         // it.
         int indexOfLine = text.IndexOf("\r\n", textPosition, StringComparison.Ordinal);
         while (textPosition < text.Length)
         {
            if (indexOfLine < 0)
            {
               // The final piece after the last "\r\n" is indented like any other line. With two
               // tabs, "a\r\nb" gives "\t\ta\r\n\t\tb"; "a\r\nbc" gives "\t\ta\r\n\t\tbc".
               if (textPosition >= text.Length)
               {
                  break;
               }

               indentedText.Append('\t', tabCount);
               indentedText.Append(text.Substring(textPosition));
               break;
            }

            // Empty lines keep their line break but get no tabs, so blank lines carry no trailing
            // white-space.
            if (indexOfLine != textPosition)
            {
               indentedText.Append('\t', tabCount);
               indentedText.Append(text.Substring(textPosition, indexOfLine - textPosition));
            }

            indentedText.Append("\r\n");
            // Skips the two characters of "\r\n". A trailing "\r\n" ends the loop with no indented
            // empty line after it.
            textPosition = indexOfLine + 2;
            indexOfLine = text.IndexOf("\r\n", textPosition, StringComparison.Ordinal);
         }

         return indentedText.ToString();
      }

      /// <summary>
      /// Determines whether or not the specified text is entirely white-space.
      /// </summary>
      /// <param name="text">
      /// The text to check.
      /// </param>
      /// <returns>
      /// <see langword="true"/> if the specified text contains white-space characters only,
      /// <see langword="false"/> otherwise.
      /// </returns>
      public static bool IsWhiteSpace(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // An empty string has no non-white-space character, so it counts as white-space.
         for (int i = 0; i < text.Length; ++i)
         {
            if (!char.IsWhiteSpace(text[i]))
            {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Removes all the white-space characters in the specified text.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The same text but without any white-space characters in it.
      /// </returns>
      public static string RemoveWhiteSpace(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         StringBuilder textWithoutWhiteSpace = new StringBuilder();

         foreach (char letter in text)
         {
            if (!char.IsWhiteSpace(letter))
            {
               textWithoutWhiteSpace.Append(letter);
            }
         }

         return textWithoutWhiteSpace.ToString();
      }

      /// <summary>
      /// Removes all carraige-return and line-feed characters.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The text without any new-line characters.
      /// </returns>
      public static string RemoveNewLines(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
      }

      /// <summary>
      /// Ensures that the specified text ends with the correct end-of-line characters for
      /// the current operating system.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The same text but guaranteed to end with the default end-of-line characters.
      /// </returns>
      public static string EnsureEndOfLine(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // Ordinal comparison checks the exact characters; text ending in a bare "\n" on Windows
         // still gets "\r\n" appended.
         if (!text.EndsWith(Environment.NewLine, StringComparison.Ordinal))
         {
            return text + Environment.NewLine;
         }

         return text;
      }

      /// <summary>
      /// Returns a unique variable name based on the base name given using the uniqueness function
      /// to determine if a candidate name has already been used. For example, if the base name is 'v1'
      /// and 'v1' is already used as a name, then something 'v2' returns 'v2' whereas the same routine called
      /// again returns 'v3'.
      /// </summary>
      /// <param name="baseName">
      /// The base name of the variable. This is used to create a unique name.
      /// </param>
      /// <param name="uniquenessFunction">
      /// A function used to determine if a name candidate has already been used or not. This function is expected
      /// to return <see langword="true"/> if the name string passed to it represents a unique variable name,
      /// <see langword="false"/> otherwise.
      /// </param>
      /// <returns>
      /// A unique name.
      /// </returns>
      public static string GetUniqueName(string baseName, Func<string, bool> uniquenessFunction)
      {
         if (baseName == null)
         {
            throw new ArgumentNullException("baseName");
         }

         if (uniquenessFunction == null)
         {
            throw new ArgumentNullException("uniquenessFunction");
         }

         string uniqueName = baseName;
         // The base name is returned unchanged when it is already unique; numbering starts only on
         // a clash.
         if (!uniquenessFunction(baseName))
         {
            int count = 2;
            // Only a single trailing digit after a non-digit is taken as a counter. "v1" continues
            // at "v2", while "v12" is treated as having no counter and becomes "v122", "v123" and
            // so on.
            if (baseName.Length > 1 && char.IsDigit(baseName[baseName.Length - 1]) && !char.IsDigit(baseName[baseName.Length - 2]))
            {
               // The digit is parsed with the invariant culture, so "v7" tries "v8" first. Its
               // removal from the base name below keeps "v8" from becoming "v78".
               count = int.Parse(baseName[baseName.Length - 1].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) + 1;
               baseName = baseName.Substring(0, baseName.Length - 1);
            }

            // Tries candidates in rising order until the function accepts one. If the function
            // never returns true, this never ends.
            do
            {
               uniqueName = baseName + count.ToString(CultureInfo.InvariantCulture);
               ++count;
            }
            while (!uniquenessFunction(uniqueName));
         }

         return uniqueName;
      }

      /// <summary>
      /// Returns the specified number of tabs in a string.
      /// </summary>
      /// <param name="count">
      /// The number of tabs that is returned.
      /// </param>
      /// <returns>
      /// The string that contains the specified number of tabs.
      /// </returns>
      public static string GetTabs(int count)
      {
         if (count < 0)
         {
            throw new ArgumentOutOfRangeException("count");
         }

         StringBuilder tabs = new StringBuilder();
         tabs.Append('\t', count);
         return tabs.ToString();
      }

      /// <summary>
      /// Returns the specified number of spaces in a string.
      /// </summary>
      /// <param name="length">
      /// The number of spaces that is returned.
      /// </param>
      /// <returns>
      /// The string that contains the specified number of spaces.
      /// </returns>
      public static string GetSpaces(int length)
      {
         if (length < 0)
         {
            throw new ArgumentOutOfRangeException("length");
         }

         StringBuilder spaces = new StringBuilder();
         spaces.Append(' ', length);
         return spaces.ToString();
      }

      /// <summary>
      /// Takes the text and pads space on the right-hand side to take it to at least
      /// the minimum specified length.
      /// </summary>
      /// <param name="text">
      /// The text to pad.
      /// </param>
      /// <param name="minimumLength">
      /// The minimum length of the string when returned - the default is 0 (i.e. no padding required).
      /// </param>
      /// <returns>
      /// The new padded text.
      /// </returns>
      public static string PadWithSpaces(string text, int minimumLength)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         if (minimumLength < 0)
         {
            throw new ArgumentOutOfRangeException("minimumLength");
         }

         // Text already at or over the minimum length is returned as is and never truncated.
         if (text.Length >= minimumLength)
         {
            return text;
         }

         return text + GetSpaces(minimumLength - text.Length);
      }

      /// <summary>
      /// Takes a camel case name and turns it into a name suitable for naming a class.
      /// </summary>
      /// <param name="name">
      /// The name to convert.
      /// </param>
      /// <returns>
      /// The converted name.
      /// </returns>
      public static string CamelCaseToPascalCase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder camelCaseName = new StringBuilder();
         if (name.Length > 0)
         {
            // The invariant culture keeps the result independent of the machine's culture.
            camelCaseName.Append(char.ToUpper(name[0], CultureInfo.InvariantCulture));
            if (name.Length > 1)
            {
               camelCaseName.Append(name.Substring(1));
            }
         }

         return camelCaseName.ToString();
      }

      /// <summary>
      /// Converts class name (PascalCase) to camelCase (e.g. variable or function name).
      /// </summary>
      /// <param name="name">The class name.</param>
      /// <returns>CamelCase version of name.</returns>
      public static string PascalCaseToCamelCase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder result = new StringBuilder();
         if (name.Length > 0)
         {
            result.Append(char.ToLower(name[0], CultureInfo.InvariantCulture));
            if (name.Length > 1)
            {
               result.Append(name.Substring(1));
            }
         }

         return result.ToString();
      }

      /// <summary>
      /// Takes a Pascal case name and turns it into a more readable sentence.
      /// </summary>
      /// <param name="name">
      /// The name to convert.
      /// </param>
      /// <returns>
      /// The converted name.
      /// </returns>
      public static string PascalCaseToSentence(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder text = new StringBuilder();

         for (int i = 0; i < name.Length; ++i)
         {
            // A space goes before a non-lower-case character only when a lower-case one follows
            // it. Runs of capitals stay together: "XMLParser" becomes "XML Parser", and "MyID"
            // stays "MyID" because its capitals end the name.
            if (i > 0 && i < name.Length - 1 && !char.IsLower(name[i]) && char.IsLower(name[i + 1]))
            {
               text.Append(' ');
            }

            text.Append(name[i]);
         }

         return text.ToString().Trim();
      }

      /// <summary>
      /// Converts a Pascal case name and turns it into an uppercase name.
      /// </summary>
      /// <param name="name">
      /// The name to convert.
      /// </param>
      /// <returns>
      /// The converted name.
      /// </returns>
      public static string PascalCaseToUppercase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         // The sentence form splits words with spaces, which the next step turns into underscores.
         // "MaxValue" becomes "MAX_VALUE".
         string result = TextUtil.PascalCaseToSentence(name);
         result = TextUtil.SentenceToUppercase(result);
         return result.Trim();
      }

      /// <summary>
      /// Converts name in uppercase (similar to defines: e.g. MAX_VALUE) to readable text: 'Max value'
      /// </summary>
      /// <param name="name">The name to convert.</param>
      /// <returns>The converted name.</returns>
      public static string UppercaseToSentence(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder result = new StringBuilder();

         // Consecutive, leading or trailing underscores produce empty words, which are skipped, so
         // "MAX__VALUE_" still gives "Max value".
         string[] words = name.Split('_');
         foreach (string word in words)
         {
            if (word.Length > 0)
            {
               // The first letter of each word is kept as given and only the rest is lowered,
               // using the current culture. "MAX_VALUE" becomes "Max Value", not "Max value".
               result.Append(word[0]);
               if (word.Length > 1)
               {
                  result.Append(word.Substring(1).ToLower(CultureInfo.CurrentCulture));
               }

               result.Append(' ');
            }
         }

         return result.ToString().Trim();
      }

      /// <summary>
      /// Converts an uppercase name (such as a simulink port name) to a valid identifier for Pascal casing
      /// </summary>
      /// <param name="name">The name to convert.</param>
      /// <returns>The converted name.</returns>
      public static string UppercaseToPascalCase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder result = new StringBuilder();

         // Same splitting as in the sentence form but with nothing between the words, so
         // "MAX_VALUE" becomes "MaxValue".
         string[] words = name.Split('_');
         foreach (string word in words)
         {
            if (word.Length > 0)
            {
               result.Append(word[0]);
               if (word.Length > 1)
               {
                  result.Append(word.Substring(1).ToLower(CultureInfo.CurrentCulture));
               }
            }
         }

         return result.ToString().Trim();
      }

      /// <summary>
      /// Converts sentences (i.e. word sequence separated by spaces) to uppercase (uses _ as separator)
      /// </summary>
      /// <param name="name">The name.</param>
      /// <returns>The converted name.</returns>
      public static string SentenceToUppercase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder result = new StringBuilder();

         foreach (char c in name)
         {
            // Any run of non-alphanumeric characters collapses to one underscore. A leading
            // separator still produces a leading underscore, and a trailing one stays: " max
            // value" becomes "_MAX_VALUE".
            if (!char.IsLetterOrDigit(c))
            {
               if (result.Length == 0 || result[result.Length - 1] != '_')
               {
                  result.Append('_');
               }
            }
            else
            {
               result.Append(char.ToUpper(c, CultureInfo.CurrentCulture));
            }
         }

         return result.ToString();
      }

      /// <summary>
      /// Converts a sentence to Pascal case.
      /// </summary>
      /// <param name="name">
      /// The name to convert.
      /// </param>
      /// <returns>
      /// The converted name.
      /// </returns>
      public static string SentenceToPascalCase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         StringBuilder result = new StringBuilder();

         bool wordStart = true;
         foreach (char c in name)
         {
            // Only letters and digits are kept and the first one of each word is capitalised, so
            // "max value" gives "MaxValue".
            if (char.IsLetterOrDigit(c))
            {
               result.Append(wordStart ? char.ToUpper(c, CultureInfo.InvariantCulture) : c);
               wordStart = false;
            }
            else
            {
               wordStart = true;
            }
         }

         return result.ToString();
      }

      /// <summary>
      /// Converts text so that it can be used between double quotes in a C or C++ file.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The new converted text.
      /// </returns>
      public static string TextToCppQuotedString(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // Backslashes are doubled first, then quotation marks and line breaks are escaped.
         text = text.Replace("\\", "\\\\");
         text = text.Replace("\"", "\\\"");
         text = text.Replace("\r", "\\r");
         text = text.Replace("\n", "\\n");
         return text;
      }

      /// <summary>
      /// Converts a string so that it can be used inside an HTML page - this includes a normal piece of text as well as an attribute.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The converted text.
      /// </returns>
      public static string TextToHtml(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // The ampersand must be replaced first; otherwise the "&" in "&lt;" and "&gt;" would be
         // escaped again.
         text = text.Replace("&", "&amp;");
         text = text.Replace("<", "&lt;");
         text = text.Replace(">", "&gt;");
         return text;
      }

      /// <summary>
      /// Converts a string so that it can be used inside an HTML page (white-space included). The white-space is retained by substituting the space
      /// character with non-break HTML space sequences.
      /// </summary>
      /// <param name="text">The text to process.</param>
      /// <returns>The converted text.</returns>
      public static string TextToHtmlNonBreakingSpace(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // Spaces are replaced after the HTML escaping so that the "&" in "&nbsp;" is not turned
         // into "&amp;".
         text = TextUtil.TextToHtml(text);
         text = text.Replace(" ", "&nbsp;");
         return text;
      }

      /// <summary>
      /// Converts a string so that it can be used inside an HTML page.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The converted text.
      /// </returns>
      public static string TextToHtmlAttribute(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // The ampersand comes first for the same reason as in the text conversion. Quotes are
         // also escaped so the value can sit inside a double-quoted attribute.
         text = text.Replace("&", "&amp;");
         text = text.Replace("<", "&lt;");
         text = text.Replace(">", "&gt;");
         text = text.Replace("\"", "&quot;");
         return text;
      }

      /// <summary>
      /// Converts a string so that it can be used as ActiveX documentation (aka 'help string') in IDL code.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The converted text.
      /// </returns>
      public static string TextToIdlHelpString(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // Backslashes are doubled before the quotes are escaped, so the backslash added in front
         // of a quote is not doubled as well.
         text = text.Replace("\\", "\\\\");
         text = text.Replace("\"", "\\\"");

         // IMPORTANT! Must be done after processing of quotes and backslashes!
         text = text.Substring(0, Math.Min(255, text.Length));

         // "\r\n", a lone "\r" and a lone "\n" become spaces. The limit applied above counts the
         // added escape characters, so the text can be cut inside an escape sequence.
         text = text.Replace("\r\n", " ");
         text = text.Replace("\r", " ");
         text = text.Replace("\n", " ");

         return text;
      }

      /// <summary>
      /// Converts a string to one that can be used as a help string in a variable, structure or function in M code.
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The converted text.
      /// </returns>
      public static string TextToMatlabHelpString(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // Same escaping as the IDL help string, but without the length limit.
         text = text.Replace("\\", "\\\\");
         text = text.Replace("\"", "\\\"");
         text = text.Replace("\r\n", " ");
         text = text.Replace("\r", " ");
         text = text.Replace("\n", " ");

         return text;
      }

      /// <summary>
      /// Converts a string to one that can be used as a description in LABWindows/CVI DLL exports (LVDLL.H).
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The converted text.
      /// </returns>
      public static string TextToLabWindowsSub(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         // Backslashes are doubled before quotes are escaped, so the backslash added for a quote
         // is not doubled again. Line breaks are left as they are.
         text = text.Replace("\\", "\\\\");
         text = text.Replace("\"", "\\\"");

         return text;
      }

      /// <summary>
      /// Formats a GUID into a form suitable for DLL exports. It is similar to the <see cref="Guid.ToString()"/> method but
      /// it takes into account different endianness which is important as the DLL module could be coded in a different language.
      /// </summary>
      /// <param name="value">The GUID to format.</param>
      /// <returns> The formatted GUID for DLL exports.</returns>
      public static string FormatGuid(Guid value)
      {
         // NOTE: This method is arguably not suitable in this class since it's not really related to text manipulation.
         // With that said, hard to think of another suitable class...

         byte[] bytes = value.ToByteArray();

         // NOTE: Note byte ordering and way negative numbers are mapped to uints.
         string guid = string.Format(
             CultureInfo.InvariantCulture,
             "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}",
             (bytes[3] * 256 * 256 * 256 + bytes[2] * 256 * 256 + bytes[1] * 256 + bytes[0]).ToString("x", CultureInfo.InvariantCulture),    // Data1
             ((bytes[5] * 256) + bytes[4]).ToString("x", CultureInfo.InvariantCulture),                                                       // Data2
             ((bytes[7] * 256) + bytes[6]).ToString("x", CultureInfo.InvariantCulture),                                                       // Data3
             (bytes[8]).ToString("x", CultureInfo.InvariantCulture),                                                                          // Data4-byte1
             (bytes[9]).ToString("x", CultureInfo.InvariantCulture),                                                                          // Data4-byte2
             (bytes[10]).ToString("x", CultureInfo.InvariantCulture),                                                                         // Data4-byte3
             (bytes[11]).ToString("x", CultureInfo.InvariantCulture),                                                                         // Data4-byte4
             (bytes[12]).ToString("x", CultureInfo.InvariantCulture),                                                                         // Data4-byte5
             (bytes[13]).ToString("x", CultureInfo.InvariantCulture),                                                                         // Data4-byte6
             (bytes[14]).ToString("x", CultureInfo.InvariantCulture),                                                                         // Data4-byte7
             (bytes[15]).ToString("x", CultureInfo.InvariantCulture));                                                                        // Data4-byte8

         return guid;
      }

      /// <summary>
      /// Calculates the MD5 value of the string (for detecting changes in strings).
      /// </summary>
      /// <param name="text">
      /// The text to process.
      /// </param>
      /// <returns>
      /// The MD5 value of the text.
      /// </returns>
      public static string CalculateMD5(string text)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         byte[] data;
         // The hash is used only for detecting changes, not as a cryptographic safeguard. The
         // instance is disposed right after use.
         using (MD5 md5 = MD5.Create())
         {
            // ASCII encoding replaces every non-ASCII character with '?', so texts that differ
            // only in such characters produce the same hash.
            byte[] toBeConvertedData = Encoding.ASCII.GetBytes(text);
            data = md5.ComputeHash(toBeConvertedData);
         }

         // The 16-byte hash gives 32 hexadecimal digits, which are converted to upper case here.
         return TextUtil.FormatByteArrayAsText(data).ToUpper(CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Formats an array of bytes into a text representation of their hexadecimal values.
      /// </summary>
      /// <param name="data">
      /// The data to format where each byte is shown in hexadecimal.
      /// </param>
      /// <returns>
      /// The text that represents the data.
      /// </returns>
      public static string FormatByteArrayAsText(byte[] data)
      {
         if (data == null)
         {
            throw new ArgumentNullException("data");
         }

         StringBuilder result = new StringBuilder();
         for (int i = 0; i < data.Length; ++i)
         {
            // Each byte always takes two lower-case digits, so a byte of 5 gives "05" and the
            // output is twice the array length.
            result.AppendFormat("{0:x2}", data[i]);
         }

         return result.ToString();
      }

      /// <summary>
      /// Splits text in a quoted string into its respective substrings.
      /// </summary>
      /// <param name="text">The text to split (i.e. divide).</param>
      /// <param name="separators">The separator(s) used.</param>
      /// <returns>The substrings.</returns>
      /// <exception cref="ArgumentException">The quoting is invalid and cannot be determined.</exception>
      public static string[] SplitQuotedString(string text, params char[] separators)
      {
         if (text == null)
         {
            throw new ArgumentNullException("text");
         }

         if (separators == null)
         {
            throw new ArgumentNullException("separators");
         }

         // Backslash and quotation mark are reserved for the quoting syntax, so they cannot be
         // used as separators.
         string separatorsText = new StringBuilder().Append(separators).ToString();
         if (separatorsText.IndexOf('\\') >= 0)
         {
            throw new ArgumentException("The backslash character cannot act as a separator since it's reserved to represent a following quote character.", "separators");
         }

         if (separatorsText.IndexOf('"') >= 0)
         {
            throw new ArgumentException("The quotation mark character cannot act as a separator since it's reserved to enclose text.", "separators");
         }

         List<string> result = new List<string>();
         StringBuilder substring = new StringBuilder();
         bool quote = false;

         // NOTE: True if the next character that is coming is the start of a new substring and not a separator.
         bool substringExpected = true;
         // Every substring must be quoted. Outside quotes, only white-space, separators and a
         // single opening quote per substring are accepted; each closing quote adds one result
         // entry.
         for (int i = 0; i < text.Length; ++i)
         {
            if (quote)
            {
               if (text[i] == '"')
               {
                  quote = false;
                  result.Add(substring.ToString());
                  substring = new StringBuilder();
               }
               else if ((i + 1) < text.Length)
               {
                  // Inside quotes, only "\\\\" and "\\\"" are valid escapes; a backslash followed
                  // by anything else throws.
                  if (text[i] == '\\')
                  {
                     if (text[i + 1] == '\\')
                     {
                        substring.Append('\\');
                        ++i;
                     }
                     else if (text[i + 1] == '"')
                     {
                        substring.Append('\"');
                        ++i;
                     }
                     else
                     {
                        throw new ArgumentException("The text contains a back-slash that is not part of a quoted sequence.", "text");
                     }
                  }
                  else
                  {
                     substring.Append(text[i]);
                  }
               }
               else
               {
                  throw new ArgumentException("The text contains a quotation mark but is not followed by another one as expected.", "text");
               }
            }
            else
            {
               if (!char.IsWhiteSpace(text[i]))
               {
                  if (text[i] == '"')
                  {
                     // After a quoted substring, a separator must come before the next quote. A
                     // separator alone, however, does not add an empty entry, so "\"a\",,\"b\""
                     // gives two items.
                     if (substringExpected)
                     {
                        quote = true;
                        substringExpected = false;
                     }
                     else
                     {
                        throw new ArgumentException("The text contains a quotation mark that is not expected now.", "text");
                     }
                  }
                  else if (separatorsText.IndexOf(text[i]) >= 0)
                  {
                     substringExpected = true;
                  }
                  else
                  {
                     throw new ArgumentException("The text contains a non-separator character outside of a parameter name.", "text");
                  }
               }
            }
         }

         // Empty text, or text made only of white-space and separators, gives an empty array.
         return result.ToArray();
      }

      /// <summary>
      /// Replaces text based on a pattern (a regular expression).
      /// </summary>
      /// <param name="content">The content to process.</param>
      /// <param name="regularExpression">The regular expression.</param>
      /// <param name="newText">The new text.</param>
      /// <returns>
      /// The content processed.
      /// </returns>
      /// <exception cref="ArgumentNullException">
      /// <paramref name="content"/> is <see langword="null"/> or
      /// <paramref name="regularExpression"/> is <see langword="null"/> or
      /// <paramref name="newText"/> is <see langword="null"/>.
      /// </exception>
      public static string ReplacePattern(string content, string regularExpression, string newText)
      {
         if (content == null)
         {
            throw new ArgumentNullException("content");
         }

         if (regularExpression == null)
         {
            throw new ArgumentNullException("regularExpression");
         }

         if (newText == null)
         {
            throw new ArgumentNullException("newText");
         }

         // IgnorePatternWhitespace makes literal spaces and '#' in the pattern be ignored, so
         // callers must escape them.
         Regex regex = new Regex(regularExpression, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
         Match match = regex.Match(content);

         if (match.Groups[0].Success)
         {
            // Every occurrence of the first match's literal text is replaced, including places the
            // pattern alone would not match. No group references are substituted, so "$1" in the
            // new text is inserted literally.
            content = content.Replace(match.Groups[0].Value, newText);
         }

         return content;
      }

      /// <summary>
      /// Finds text based on a pattern (a regular expression). If nothing can be found,
      /// an empty text is returned.
      /// </summary>
      /// <param name="content">The content to process.</param>
      /// <param name="regularExpression">The regular expression.</param>
      /// <returns>
      /// The text matching the search pattern, or an empty string if nothing can be found.
      /// </returns>
      /// <exception cref="ArgumentNullException">
      /// <paramref name="content"/> is <see langword="null"/> or
      /// <paramref name="regularExpression"/> is <see langword="null"/>.
      /// </exception>
      public static string FindPattern(string content, string regularExpression)
      {
         if (content == null)
         {
            throw new ArgumentNullException("content");
         }

         if (regularExpression == null)
         {
            throw new ArgumentNullException("regularExpression");
         }

         string result = string.Empty;

         Regex regex = new Regex(regularExpression, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace);
         Match match = regex.Match(content);

         if (match.Groups[0].Success)
         {
            // Only the first match is returned. An empty match also counts as success, so it gives
            // the same empty string as no match.
            result = match.Groups[0].Value;
         }

         return result;
      }

      /// <summary>
      /// Ensures that the first character of the given string will be <i>uppercased</i>. If the first
      /// character already is, then the name will be unchanged.
      /// </summary>
      /// <param name="name">The name to process.</param>
      /// <returns>The processed text.</returns>
      /// <exception cref="ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
      public static string EnsureFirstCharacterUppercase(string name)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }

         if (name.Length == 0)
         {
            return name;
         }

         // Unlike the camel-to-Pascal conversion, this uses ToUpperInvariant directly, but the
         // result is the same.
         return char.ToUpperInvariant(name[0]) + name.Substring(1);
      }
   }
}
