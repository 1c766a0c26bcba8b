using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using System.Globalization;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Base class for templates that parse templates from an XML resource
    /// file (.resx) and provide string and binary resources to the derived
    /// classes.
    /// </summary>
    /// <remarks>
    /// This class supports only text resources and binary resources. The
    /// binary resources are stored in an internal dictionary, while the text
    /// resources are supplied via the
    /// <see cref="GetTextResource(System.String)"/> method.
    /// </remarks>
    public abstract class ResXTemplate
    {
        #region regular expression used to replace tags in text resources

        /// <summary>
        /// Regular expression used to replace tags in text resources by the
        /// raw text of other text resource.
        /// </summary>
        private static Regex tagReplaceRegEx = new Regex(
            @"


     # (1) match any character preceeded by two spaces (end of the
     # line) or beginning of text, repeated zero or more times and
     # not followed by more than 80 other chars (short line).

     (^|(  )) .{0,80} (?# m1)



     # LINE FOLDING
     #
     # (2a) or (2b) match either a normal inline closing parenthesis
     # or match an end of the line (with possible trailing spaces)
     # followed an indent followed by a closing parenthesis at the
     # beginning of the next line.

     ((?#-g2)
        (?# 2a)   \)
        |
        (?# 2b)   \s*\r?\n[ ]*[\)]
      )


     # (3) a named subgroup of the match is the concatenation of
     # everything matched so far.

     (?<tag>(?# g3) m1 g2)


    


     # 
     # TAG SPACING AFTER PARENTHESIS OR BEFORE PARENTHESIS
     #
     #
     
     # (4) optionally match a single CRLF following a parenthesis.
     # the folding rules will guarantee that we got the end, no need to
     # indent any more on this line.

     (?# g4 (?# 4a) (?#4b)



     # (5) match a resource name preceeded by only spaces or a previous
     # match reference

     (?#5) [ \t]* (match-reference-three|;|&|=|:|(\[\s*)) .

}",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        #endregion

        #region constructor

        /// <summary>
        /// Constructor for child classes.
        /// </summary>
        /// <param name="resXFilePath">Path to the .resx file that contains
        /// the HTML page template.</param>
        /// <exception cref="ArgumentNullException">resXFilePath is
        /// null.</exception>
        /// <exception cref="FileNotFoundException">The file resXFilePath is
        /// not found.</exception>
        protected ResXTemplate(string resXFilePath)
        {
            // initialize state
            textResourceRedundancyCheck = new Dictionary<string, string>();

            // validate and  store path
            if (resXFilePath == null) throw new ArgumentNullException(@"resXFilePath");

            // convert to absolute path (required for Path.GetDirectoryName later)
            if (!Path.IsPathRooted(resXFilePath))
            {
                resXFilePath = Path.GetFullPath(resXFilePath);
            }
            this.resXFilePath = resXFilePath;

            // read in text and binary resources
            this.textResources = new Dictionary<string, string>();
            this.binaryResources = new Dictionary<string, byte[]>();
            // The existence check comes after the path is made absolute, so the exception names
            // the full path rather than the relative one given.
            if (!File.Exists(resXFilePath)) throw new FileNotFoundException(null, resXFilePath);

            ResXResourceReader resourceReader;
            
            resourceReader = new ResXResourceReader(resXFilePath);
            // Relative file references inside the .resx resolve against the folder of the .resx
            // file, not the process working directory; this is why the path was made absolute
            // first.
            resourceReader.BasePath = Path.GetDirectoryName(resXFilePath);
            foreach (DictionaryEntry dictionaryEntry in resourceReader)
            {
                // Only strings and byte arrays are kept; any other resource type aborts
                // construction, so a template with an image or other typed resource fails here
                // rather than at lookup time.
                if (dictionaryEntry.Value is string)
                {
                    string name = (string)dictionaryEntry.Key;
                    string text = (string)dictionaryEntry.Value;
                    // Add throws on a duplicate name, so each name may appear at most once among
                    // the text resources and once among the binary ones.
                    this.textResources.Add(name, text);
                }
                else if (dictionaryEntry.Value is byte[])
                {
                    string name = (string)dictionaryEntry.Key;
                    byte[] text = (byte[])dictionaryEntry.Value;
                    this.binaryResources.Add(name, text);
                }
                else
                {
                    throw new NotSupportedException(
                        string.Format(
                        @"Template does not support resource '{0}' in file '{1}' "
                        + @"of type {2}. Supported types are String and Byte[].",
                        dictionaryEntry.Key,
                        resXFilePath,
                        dictionaryEntry.Value.GetType().Name
                        )
                        );
                }
            }
        }

        #endregion

        #region public interface

        /// <summary>
        /// Provides access to the text resources stored in the template.
        /// </summary>
        /// <param name="resourceName">Key of the resource to look up.</param>
        /// <returns>The text of the resource.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="resourceName"/> is null.</exception>
        /// <exception cref="InvalidOperationException">Resource with name resourceName not
        /// found in resource file.</exception>
        protected string GetTextResource(string resourceName) {
            if (resourceName == null) throw new ArgumentNullException("resourceName");

            string res;
            if (this.textResources.TryGetValue(resourceName, out res))
            {
                // Tags are replaced on every call, so a returned text is the expanded text, not
                // the raw resource; results of nested lookups are cached in
                // textResourceRedundancyCheck.
                return ReplaceTags(res);
            } else {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.CurrentCulture,
                    "Resource file {0} does not contain a resource named {1}.",
                    this.resXFilePath, resourceName));
            }
        }

        /// <summary>
        /// Provides access to the binary resources stored in the template.
        /// </summary>
        /// <param name="resourceName">Key of the resource to look up.</param>
        /// <returns>The binary content of the resource.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="resourceName"/> is null.</exception>
        /// <exception cref="InvalidOperationException">Resource with name resourceName not
        /// found in resource file.</exception>
        protected byte[] GetBinaryResource(string resourceName)
        {
            if (resourceName == null) throw new ArgumentNullException("resourceName");

            byte[] res;
            if (binaryResources.TryGetValue(resourceName, out res))
            {
                // The returned array is the stored instance, so a caller that writes into it
                // changes what later callers receive.
                return res;
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.CurrentCulture,
                    "Resource file {0} does not contain a resource named {1}.",
                    this.resXFilePath, resourceName));
            }
        }

        /// <summary>
        /// Names come from the raw text resources, in dictionary order, and a fresh array is
        /// returned on each call.
        /// </summary>
        protected string[] GetTextResourceNames() {
            List<string> resultList = new List<string>();
            resultList.AddRange(this.textResources.Keys);
            return resultList.ToArray();
        }

        #endregion

        #region replacement of tags in resources by contents of their resources

        /// <summary>
        /// This method processes the <paramref name="text"/> and replaces
        /// all contained tags by the raw text of another resource.
        /// </summary>
        private string ReplaceTags(string text) {
            // Each match is handed to ReplaceTag, which may call GetTextResource and so re-enter
            // ReplaceTags for the nested resource.
            return tagReplaceRegEx.Replace(text, ReplaceTag);
        }

        /// <summary>
        /// Evaluator function that replaces one tag in a supplied resource by
        /// lookup up the resource specified in the tag.
        /// </summary>
        private string ReplaceTag(Match match) {
            Group group = match.Groups["tag"];
            // A match without a usable tag group is removed from the text instead of being kept.
            if (!match.Success || group == null || string.IsNullOrEmpty(group.Value)) {
                return string.Empty;
            }

            string str;
            // A tag already resolved returns the cached text, so each name is looked up at most
            // once per template instance.
            if (textResourceRedundancyCheck.TryGetValue(group.Value, out str)) {
                return str;
            }

            // An empty placeholder is stored before expanding, so a tag that refers back to a
            // resource still being expanded resolves to an empty string.
            textResourceRedundancyCheck[group.Value] = string.Empty;
            try
            {
                str = GetTextResource(group.Value);
                if (str == null) { str = string.Empty; }
            }
            catch
            {
                // Any failure, including an unknown resource name, turns the tag into an empty
                // string instead of propagating.
                str = string.Empty;
            }
            // The placeholder is replaced by the expanded text once the lookup completes.
            textResourceRedundancyCheck[group.Value] = str;
            return str;
        }

        #endregion

        #region local cache of text resources to avoid looking things up more than
        /// <summary>
        /// To avoid redundant lookups, we cache all the resources once
        /// computed. The text only contains replaceable tags after the tags
        /// have been replaced (by this mechanism), we can avoid redundant
        /// computation by simply caching the results.
        /// </summary>
        private Dictionary<string, string> textResourceRedundancyCheck;

        #endregion

        #region private state

        /// <summary>
        /// The name/path of the .resx file that is read.
        /// </summary>
        private string resXFilePath;

        /// <summary>
        /// All the text resources in the .resx file being read.
        /// </summary>
        private Dictionary<string, string> textResources;

        /// <summary>
        /// All the binary resources in the .resx file being read.
        /// </summary>
        private Dictionary<string, byte[]> binaryResources;

        #endregion
    }
}
