namespace EvneVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Various string utilities.
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// Remove items from a comma-separated list.
        /// </summary>
        /// <param name="list">String to be tranlated</param>
        /// <param name="itemsToRemove">items to remove</param>
        /// <returns>translated string</returns>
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

            var cleanedList = new StringBuilder();
            // Splitting on ',' keeps the surrounding spaces of each item, and they are kept in the
            // output too; only the comparison against itemsToRemove uses the trimmed item. For
            // example "a, b ,c" with "b" removed gives "a,c".
            var listItems = list.Split(new char[] { ',' });
            foreach (var item in listItems)
            {
                // Matching is ordinal and case-sensitive. An empty list yields one empty item,
                // which is kept unless itemsToRemove contains an empty string.
                if (!itemsToRemove.Any(z => z == item.Trim()))
                {
                    // The comma is written before every kept item except the first, so removing
                    // the first item leaves no leading comma.
                    if (cleanedList.Length > 0)
                    {
                        cleanedList.Append(',');
                    }

                    cleanedList.Append(item);
                }
            }

            return cleanedList.ToString();
        }

        /// <summary>
        /// Add indentation to text
        /// </summary>
        /// <param name="text">string to be indented</param>
        /// <param name="tabCount">number of tabs to indent</param>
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

            if (0 < tabCount)
            {
                // The builder is rewritten in place so callers holding the same instance see the
                // indented text. With zero tabs it is left untouched.
                string indentedText = StringUtility.Indent(text.ToString(), tabCount);
                text.Remove(0, text.Length);
                text.Append(indentedText);
            }
        }

        /// <summary>
        /// Add indentation to text
        /// </summary>
        /// <param name="text">string to be indented</param>
        /// <param name="tabCount">number of tabs to indent</param>
        /// <returns>indented text</returns>
        public static string Indent(string text, int tabCount)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            if (tabCount < 0)
            {
                throw new ArgumentOutOfRangeException("tabCount");
            }

            if (0 == tabCount)
            {
                return text;
            }

            StringBuilder builder = new StringBuilder();
            int start = 0;
            // Only "\r\n" counts as a line break here. A lone "\n" stays inside a line and gets no
            // tabs of its own.
            int index = text.IndexOf("\r\n", start, StringComparison.Ordinal);

            while (start < text.Length)
            {
                if (index < 0)
                {
                    if (start < text.Length)
                    {
                        builder.Append('\t', tabCount);
                        builder.Append(text.Substring(start));
                    }

                    break;
                }

                // Empty lines get no tabs, so blank lines do not pick up trailing whitespace. For
                // example "a\r\n\r\nb" with one tab gives "\ta\r\n\r\n\tb".
                if (index != start)
                {
                    builder.Append('\t', tabCount);
                    builder.Append(text.Substring(start, index - start));
                }

                builder.Append("\r\n");

                // This skips the two characters of "\r\n". A trailing "\r\n" ends the loop with
                // start equal to the length, so no tabbed empty line is added after it.
                start = index + 2;
                index = text.IndexOf("\r\n", start, StringComparison.Ordinal);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Determine if text is whitespace (including empty strings).
        /// </summary>
        /// <param name="text">text to test for whitespace content</param>
        /// <returns>true if whitespace</returns>
        public static bool IsWhiteSpace(string text)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            // An empty string passes this loop untouched and counts as whitespace.
            for (int i = 0; i < text.Length; ++i)
            {
                if (!Char.IsWhiteSpace(text[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Remove all whitespace
        /// </summary>
        /// <param name="text">original text</param>
        /// <returns>text with whitespace removed</returns>
        public static string RemoveWhiteSpace(string text)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            StringBuilder builder = new StringBuilder();
            foreach (char ch in text)
            {
                if (!Char.IsWhiteSpace(ch))
                {
                    builder.Append(ch);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Remove all carriage return and line feed characters
        /// </summary>
        /// <param name="text">original text</param>
        /// <returns>text without \r and \n</returns>
        public static string RemoveNewLines(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            return text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// Create a string that ends with a \r\n
        /// </summary>
        /// <param name="text">original text</param>
        /// <returns>text that ends with \r\n</returns>
        public static string EnsureEndOfLine(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Environment.NewLine is "\r\n" on Windows, so text ending in a bare "\n" still gets a
            // full newline appended.
            if (!text.EndsWith(Environment.NewLine, StringComparison.Ordinal))
            {
                return text + Environment.NewLine;
            }

            return text;
        }

        /// <summary>
        /// Ensure that a generated name is unique using a custom uniqueness test
        /// </summary>
        /// <param name="baseName">string to be made unique</param>
        /// <param name="uniquenessFunction">custom function that tests for uniqueness</param>
        /// <returns>unique string</returns>
        public static string GetUniqueName(string baseName, Func<string, bool> uniquenessFunction)
        {
            if (null == baseName)
            {
                throw new ArgumentNullException("baseName");
            }

            if (uniquenessFunction == null)
            {
                throw new ArgumentNullException("uniquenessFunction");
            }

            string uniqueName = baseName;
            // The base name is returned unchanged when it already passes the test. Numbering
            // starts only after that first check fails.
            if (!uniquenessFunction(baseName))
            {
                int number = 2;

                // Only a single trailing digit, preceded by a non-digit, continues the count. For
                // example "Item3" tries "Item4", "Item5" and so on. "Item12" has two trailing
                // digits, so it gets a suffix instead and tries "Item122" onward.
                if (baseName.Length > 1 && char.IsDigit(baseName[baseName.Length - 1]) && !char.IsDigit(baseName[baseName.Length - 2]))
                {
                    number = int.Parse(baseName[baseName.Length - 1].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) + 1;
                    baseName = baseName.Substring(0, baseName.Length - 1);
                }

                // This loops until the uniqueness function accepts a name. If it never does, the
                // loop does not end until number overflows.
                do
                {
                    uniqueName = baseName + number.ToString(CultureInfo.InvariantCulture);
                    ++number;
                }
                while (!uniquenessFunction(uniqueName));
            }

            return uniqueName;
        }

        /// <summary>
        /// Get given number of tabs in a string
        /// </summary>
        /// <param name="count">number of tabs</param>
        /// <returns>tabs</returns>
        public static string GetTabs(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            StringBuilder sb = new StringBuilder();
            sb.Append('\t', count);

            return sb.ToString();
        }

        /// <summary>
        /// Get a string with a selected number of spaces
        /// </summary>
        /// <param name="length">length of the return string</param>
        /// <returns>string containing the specified number of spaces</returns>
        public static string GetSpaces(int length)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(' ', length);

            return sb.ToString();
        }

        /// <summary>
        /// Pads the given text with spaces up to the minimum length
        /// </summary>
        /// <param name="text">The text to be padded</param>
        /// <param name="minimumLength">The minimum length of the result</param>
        /// <returns>a string containing text followed by spaces</returns>
        public static string PadWithSpaces(string text, int minimumLength)
        {
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            if (minimumLength < 0)
            {
                throw new ArgumentOutOfRangeException("minimumLength");
            }

            if (text.Length >= minimumLength)
            {
                return text;
            }

            return text + StringUtility.GetSpaces(minimumLength - text.Length);
        }

        /// <summary>
        /// Convert camel case to pascal case
        /// </summary>
        /// <param name="name">original name in camel case</param>
        /// <returns>name converted to pascal case</returns>
        public static string CamelCaseToPascalCase(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            if (0 < name.Length)
            {
                // Only the first character changes, and it uses invariant casing. The rest of the
                // name is copied as is.
                builder.Append(Char.ToUpper(name[0], CultureInfo.InvariantCulture));
                if (1 < name.Length)
                {
                    builder.Append(name.Substring(1));
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert pascal case to camel case
        /// </summary>
        /// <param name="name">original name in pascal case</param>
        /// <returns>name converted to camel case</returns>
        public static string PascalCaseToCamelCase(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            if (0 < name.Length)
            {
                builder.Append(Char.ToLower(name[0], CultureInfo.InvariantCulture));
                if (1 < name.Length)
                {
                    builder.Append(name.Substring(1));
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert pascal case to sentence
        /// </summary>
        /// <param name="name">original name in pascal case</param>
        /// <returns>camel case converted to sentence</returns>
        public static string PascalCaseToSentence(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < name.Length; ++i)
            {
                // A space goes before a non-lowercase character that is followed by a lowercase
                // one, never at index 0 or the last index. This keeps acronyms together. For
                // example "XMLParser" becomes "XML Parser" and "MyName" becomes "My Name".
                if ((0 < i) && ((name.Length - 1) > i) && (!char.IsLower(name[i])) && (char.IsLower(name[i + 1])))
                {
                    builder.Append(' ');
                }

                builder.Append(name[i]);
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Convert pascal case to uppercase
        /// </summary>
        /// <param name="name">string to be converted to uppercase</param>
        /// <returns>string in upper case</returns>
        public static string PascalCaseToUppercase(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // The sentence form is converted by SentenceToUppercase. For example "MyName" becomes
            // "My Name", then "MY_NAME".
            return StringUtility.SentenceToUppercase(StringUtility.PascalCaseToSentence(name)).Trim();
        }

        /// <summary>
        /// Convert uppercase to sentence
        /// </summary>
        /// <param name="name">original name in uppercase</param>
        /// <returns>uppercase converted to sentence</returns>
        public static string UppercaseToSentence(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            // Empty pieces from leading, trailing or doubled underscores are skipped. Each piece
            // keeps its first character and lowercases the rest. For example "MY__NAME" becomes
            // "My Name".
            foreach (string piece in name.Split(new char[] { '_' }))
            {
                if (0 < piece.Length)
                {
                    builder.Append(piece[0]);
                    if (1 < piece.Length)
                    {
                        // Lowercasing uses the current culture, so the result can vary by machine
                        // locale.
                        builder.Append(piece.Substring(1).ToLower(CultureInfo.CurrentCulture));
                    }

                    builder.Append(' ');
                }
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Convert uppercase to camel case
        /// </summary>
        /// <param name="name">original name in uppercase</param>
        /// <returns>uppercase converted to camel case</returns>
        public static string UppercaseToPascalCase(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            // This works the same way as UppercaseToSentence but joins the pieces with no space.
            // For example "MY_NAME" becomes "MyName".
            foreach (string piece in name.Split(new char[] { '_' }))
            {
                if (0 < piece.Length)
                {
                    builder.Append(piece[0]);
                    if (1 < piece.Length)
                    {
                        builder.Append(piece.Substring(1).ToLower(CultureInfo.CurrentCulture));
                    }
                }
            }

            return builder.ToString().Trim();
        }

        /// <summary>
        /// Convert sentence to uppercase
        /// </summary>
        /// <param name="name">original name in sentence format</param>
        /// <returns>sentence converted to uppercase</returns>
        public static string SentenceToUppercase(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            foreach (char ch in name)
            {
                // Each run of non-letter, non-digit characters collapses to one underscore, and
                // leading or trailing runs keep theirs. For example " a  b" becomes "_A_B".
                if (!char.IsLetterOrDigit(ch))
                {
                    if (0 == builder.Length || '_' != builder[builder.Length - 1])
                    {
                        builder.Append('_');
                    }
                }
                else
                {
                    builder.Append(char.ToUpper(ch, CultureInfo.CurrentCulture));
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert sentence to pascal case (remove spaces)
        /// </summary>
        /// <param name="name">original name in sentence form</param>
        /// <returns>sentence converted to pascal case</returns>
        public static string SentenceToPascalCase(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            StringBuilder builder = new StringBuilder();

            bool wordStart = true;
            foreach (char ch in name)
            {
                // The first letter or digit of each word is capitalised, so "max value" gives
                // "MaxValue".
                if (char.IsLetterOrDigit(ch))
                {
                    builder.Append(wordStart ? char.ToUpper(ch, CultureInfo.InvariantCulture) : ch);
                    wordStart = false;
                }
                else
                {
                    wordStart = true;
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Convert string to a string that can be used in a C++ string constant
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>converted string</returns>
        public static string TextToCppQuotedString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Backslashes are doubled first, then double quotes and line breaks are escaped.
            text = text.Replace("\\", "\\\\");
            text = text.Replace("\"", "\\\"");
            text = text.Replace("\r", "\\r");
            text = text.Replace("\n", "\\n");

            return text;
        }

        /// <summary>
        /// Convert string to a string that can be used inside HTML
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>converted string</returns>
        public static string TextToHtml(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // "&" must be replaced first. Done later, it would re-escape the "&" of "&lt;" and
            // "&gt;" into "&amp;lt;".
            text = text.Replace("&", "&amp;");
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");

            return text;
        }

        /// <summary>
        /// Convert string to a string that can be used inside HTML
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>converted string</returns>
        public static string TextToHtmlNonBreakingSpace(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            text = StringUtility.TextToHtml(text);
            // This runs after TextToHtml so the "&" in "&nbsp;" is not escaped a second time.
            text = text.Replace(" ", "&nbsp;");

            return text;
        }

        /// <summary>
        /// Convert string to a string that can be used in an html attribute, such as the title tag
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>converted string</returns>
        public static string TextToHtmlAttribute(this string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Here too "&" goes first. Single quotes are not escaped, so the attribute value needs
            // double quotes around it.
            text = text.Replace("&", "&amp;");
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");
            text = text.Replace("\"", "&quot;");
            return text;
        }

        /// <summary>
        /// Convert string so it can be used in .IDL file as help comment
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>IDL-friendly string</returns>
        public static string TextToIdlHelpString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Process special IDL characters
            text = text.Replace("\\", "\\\\");
            // Backslashes are doubled before quotes are escaped. Otherwise the backslash added
            // before each quote would itself get doubled.
            text = text.Replace("\"", "\\\"");

            // Cut off long description
            text = text.Substring(0, Math.Min(255, text.Length));

            // IDL format doesn't allow multiple lines, so remove them
            text = text.Replace("\r\n", " ");
            // A lone "\r" or "\n" also becomes a space. The 255-character cut runs after
            // escaping, so it counts the added backslashes and can split an escape pair at the
            // end.
            text = text.Replace("\r", " ");
            text = text.Replace("\n", " ");

            return text;
        }

        /// <summary>
        /// Convert string so it can be used in .M file as help comment
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>MATLAB-friendly string</returns>
        public static string TextToMatlabHelpString(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Process special MATLAB characters
            text = text.Replace("\\", "\\\\");
            // Backslashes are doubled before quotes are escaped for the same reason as in
            // TextToIdlHelpString. Unlike that method, there is no length limit here.
            text = text.Replace("\"", "\\\"");

            // IDL format doesn't allow multiple lines, so remove them
            text = text.Replace("\r\n", " ");
            // A lone "\r" or "\n" also becomes a space.
            text = text.Replace("\r", " ");
            text = text.Replace("\n", " ");

            return text;
        }

        /// <summary>
        /// Convert string so it can be used in .inc file as sub header comment
        /// </summary>
        /// <param name="text">text that needs to be converted</param>
        /// <returns>LabWindows-friendly string</returns>
        public static string TextToLabWindowsSub(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Process special IDL characters
            text = text.Replace("\\", "\\\\");
            // Backslashes are doubled first, then quotes are escaped. Line breaks are kept.
            text = text.Replace("\"", "\\\"");

            return text;
        }

        /// <summary>
        /// Formats a GUID as a C-style structure initializer.
        /// </summary>
        /// <param name="value">GUID to format</param>
        /// <returns>GUID formatted as a string.</returns>
        public static string FormatGuid(Guid value)
        {
            // ToByteArray stores the first three GUID fields little-endian, so each one is rebuilt
            // here from its bytes in reverse order. For example bytes 3,2,1,0 form the first
            // field.
            byte[] guid = value.ToByteArray();

            // Numbers are written in lowercase hex without zero padding. A byte of 0x05 appears as
            // "0x5", which is still a valid C literal.
            return String.Format(CultureInfo.InvariantCulture, " {{ 0x{0}, 0x{1}, 0x{2}, {{ 0x{3}, 0x{4}, 0x{5}, 0x{6}, 0x{7}, 0x{8}, 0x{9}, 0x{10} }} }}",
            (guid[3] * 256 * 256 * 256 + guid[2] * 256 * 256 + guid[1] * 256 + guid[0]).ToString("x", CultureInfo.InvariantCulture),
            (guid[5] * 256 + guid[4]).ToString("x", CultureInfo.InvariantCulture),
            (guid[7] * 256 + guid[6]).ToString("x", CultureInfo.InvariantCulture),
            guid[8].ToString("x", CultureInfo.InvariantCulture),
            guid[9].ToString("x", CultureInfo.InvariantCulture),
            guid[10].ToString("x", CultureInfo.InvariantCulture),
            guid[11].ToString("x", CultureInfo.InvariantCulture),
            guid[12].ToString("x", CultureInfo.InvariantCulture),
            guid[13].ToString("x", CultureInfo.InvariantCulture),
            guid[14].ToString("x", CultureInfo.InvariantCulture),
            guid[15].ToString("x", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Calculate the MD5 hash of a string
        /// </summary>
        /// <param name="text">string to hast</param>
        /// <returns>hashed string</returns>
        /// <remarks>this hash is irreversible</remarks>
        public static string CalculateMD5(String text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            byte[] result;

            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                // ASCII encoding turns every non-ASCII character into '?', so differing non-ASCII
                // texts of the same length hash the same.
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
                result = md5.ComputeHash(bytes);
            }

            // The result is 32 uppercase hex characters, because the 16 hash bytes are written two
            // digits each.
            return FormatByteArrayAsText(result).ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Format a byte array into text format
        /// </summary>
        /// <param name="data">input byte array</param>
        /// <returns>text representation of the byte array</returns>
        public static string FormatByteArrayAsText(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < data.Length; ++i)
            {
                sb.AppendFormat("{0:x2}", data[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Split a string that can contain quoted strings using some separators
        /// </summary>
        /// <param name="text">text to split</param>
        /// <param name="separators">list of separators that wiil be used to split</param>
        /// <returns>
        /// An array of strings containing the split strings.
        /// </returns>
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

            // Backslash and double quote are refused as separators because they are the escape and
            // quote characters of the syntax.
            string separatorString = new System.Text.StringBuilder().Append(separators).ToString();
            if (separatorString.IndexOf('\\') >= 0)
            {
                throw new ArgumentException("The backslash character is an invalid separator.");
            }

            if (separatorString.IndexOf('"') >= 0)
            {
                throw new ArgumentException("The double-quote character is an invalid separator.");
            }

            List<string> result = new List<string>();

            StringBuilder sb = new StringBuilder();
            bool insideQuote = false;
            // This starts true so the first quoted item needs no leading separator. Separators
            // alone never add an item.
            bool nextCharacterIsSeparator = true;
            for (int i = 0; i < text.Length; ++i)
            {
                if (insideQuote)
                {
                    if (text[i] == '"')
                    {
                        insideQuote = false;
                        // Only quoted items are returned, and an empty pair of quotes adds an
                        // empty string. For example "\"a\", \"b\"" gives ["a", "b"].
                        result.Add(sb.ToString());
                        sb = new StringBuilder();
                    }
                    else if (i + 1 < text.Length)
                    {
                        if (text[i] == '\\')
                        {
                            if (text[i + 1] == '\\')
                            {
                                sb.Append('\\');
                                ++i;
                            }
                            else if (text[i + 1] == '"')
                            {
                                sb.Append('"');
                                ++i;
                            }
                            else
                            {
                                throw new ArgumentException("Syntax error: Unrecognized escape sequence.");
                            }
                        }
                        else
                        {
                            sb.Append(text[i]);
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Syntax error: Missing closing quote.");
                    }
                }
                else if (!char.IsWhiteSpace(text[i]))
                {
                    if (text[i] == '"')
                    {
                        if (nextCharacterIsSeparator)
                        {
                            insideQuote = true;
                            nextCharacterIsSeparator = false;
                        }
                        else
                        {
                            throw new ArgumentException("Syntax error: Unexpected quoted string.");
                        }
                    }
                    else if (separatorString.IndexOf(text[i]) >= 0)
                    {
                        // Repeated separators are allowed. A trailing separator is also accepted
                        // and adds no item.
                        nextCharacterIsSeparator = true;
                    }
                    else
                    {
                        throw new ArgumentException("Syntax error: Unrecognized separator character.");
                    }
                }
            }

            // Text that ends while still inside a quote raises no error here. The unfinished item
            // is then silently left out.
            return result.ToArray();
        }

        /// <summary>
        /// Replaces text found by regular expression with a new string.
        /// </summary>
        /// <param name="content">The string to search for a match.</param>
        /// <param name="regularExpression">The regular expression pattern to match.</param>
        /// <param name="newText">The replacement string.</param>
        /// <returns>Input string with the first occurrence of the matching pattern replace by the new text.</returns>
        public static string ReplacePattern(string content, string regularExpression, string newText)
        {
            if (null == content)
            {
                throw new ArgumentNullException("content");
            }

            if (null == regularExpression)
            {
                throw new ArgumentNullException("regularExpression");
            }

            if (null == newText)
            {
                throw new ArgumentNullException("newText");
            }

            // IgnorePatternWhitespace makes the engine ignore unescaped spaces and treat '#' as
            // the start of a comment. Callers must escape a literal space or '#'.
            Regex pattern = new Regex(
                regularExpression,
                RegexOptions.Multiline |
                RegexOptions.IgnorePatternWhitespace |
                RegexOptions.IgnoreCase);
            Match m = pattern.Match(content);
            if (m.Groups[0].Success)
            {
                // Only the first match is found, but string.Replace then replaces every literal
                // occurrence of the matched text in content.
                content = content.Replace(m.Groups[0].Value, newText);
            }

            // return the string
            return content;
        }

        /// <summary>
        /// Returns the first value found when searching for a pattern.
        /// </summary>
        /// <param name="content">The string to search for a pattern inside.</param>
        /// <param name="regularExpression">The pattern to match when searching for the value.</param>
        /// <returns>The first validate value found by searching for the pattern.</returns>
        public static string FindPattern(string content, string regularExpression)
        {
            if (null == content)
            {
                throw new ArgumentNullException("content");
            }

            if (null == regularExpression)
            {
                throw new ArgumentNullException("regularExpression");
            }

            string result = string.Empty;

            Regex pattern = new Regex(
                regularExpression,
                RegexOptions.Multiline |
                RegexOptions.IgnorePatternWhitespace |
                RegexOptions.IgnoreCase);
            Match m = pattern.Match(content);
            // When there is no match, the result stays an empty string rather than null.
            if (m.Groups[0].Success)
            {
                result = m.Groups[0].Value;
            }

            return result;
        }

        /// <summary>
        /// Ensure that string starts with an uppercase character.
        /// </summary>
        /// <param name="name">original name</param>
        /// <returns>name with first character capitalized</returns>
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
            else
            {
                // Only the first character is uppercased, using invariant casing. An empty string
                // is returned unchanged.
                return $"{Char.ToUpperInvariant(name[0])}{name.Substring(1)}";
            }
        }
    }
}
