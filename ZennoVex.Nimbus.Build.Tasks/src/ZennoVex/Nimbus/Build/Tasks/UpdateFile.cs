/*
 * Rewrites each listed file in place, replacing regular expression matches with ReplacementText
 * and using the chosen encoding for both reading and writing. The boolean flags map onto
 * RegexOptions. The first failure while reading or writing is logged and ends the run with false.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks {
  public sealed class UpdateFile : NimbusBuildTask {
    /// <summary>
    /// -1 means no limit; Execute also maps 0 to -1, so both settings replace every match.
    /// </summary>
    private int _replacementCount = -1;
    private System.Text.Encoding _encoding = System.Text.Encoding.UTF8;

    public ITaskItem[] Files { get; set; }

    public string Regex { get; set; }

    public bool IgnoreCase { get; set; }

    public bool Multiline { get; set; }

    public bool Singleline { get; set; }

    public int ReplacementCount {
      get { return _replacementCount; }
      set { _replacementCount = value; }
    }

    public string ReplacementText { get; set; }

    public string Encoding {
      get { return _encoding.WebName; }
      // An unknown encoding name makes GetEncoding throw when the property is set, before Execute
      // runs.
      set { _encoding = System.Text.Encoding.GetEncoding(value); }
    }

    public override bool Execute() {
      RegexOptions options = RegexOptions.None;
      if (IgnoreCase) {
        options |= RegexOptions.IgnoreCase;
      }
      if (Multiline) {
        options |= RegexOptions.Multiline;
      }
      if (Singleline) {
        options |= RegexOptions.Singleline;
      }
      if (ReplacementCount == 0) {
        ReplacementCount = -1;
      }

      // Built outside the try block, so an invalid pattern throws out of Execute instead of being
      // logged.
      var regex = new System.Text.RegularExpressions.Regex(Regex, options);
      // Files are handled one at a time. After a failure, files already rewritten keep their
      // changes and the later files are left untouched.
      try {
        foreach (ITaskItem file in Files) {
          string path = file.ItemSpec;
          Log.LogMessage(ShiftedTextInterner.ShiftCharsAndIntern("ᒾᓙᓍᓊᓝᓒᓗᓐᒉᒯᓒᓕᓎᒉᒋᓤᒙᓦᒋᒗ"), path);
          string content = File.ReadAllText(path, _encoding);
          // ReplacementText may use substitutions such as $1. A negative count replaces all
          // matches, while a count of 2 replaces only the first two matches from the start.
          content = regex.Replace(content, ReplacementText, ReplacementCount);
          File.WriteAllText(path, content, _encoding);
          Log.LogMessage(ShiftedTextInterner.ShiftCharsAndIntern("ᒉᒉᒻᓎᓙᓕᓊᓌᓎᓍᒉᓖᓊᓝᓌᓑᓎᓜᒉᓠᓒᓝᓑᒉᒋᓤᒙᓦᒋᒗ"), ReplacementText);
        }
      } catch (Exception ex) {
        Log.LogErrorFromException(ex);
        return false;
      }
      return true;
    }
  }
}
