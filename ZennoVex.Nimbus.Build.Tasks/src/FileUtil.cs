/*
 * Small file helpers: one deletes a file while swallowing every error, and the other strips the
 * first and last character from a string that starts and ends with the same interned marker.
 */
using System;
using System.IO;
using System.Security;

[SecuritySafeCritical]
internal static class FileUtil {
  internal static void DeleteFile(string path) {
    try {
      if (File.Exists(path)) {
        File.Delete(path);
      }
    } catch {
    }
  }

  internal static string TrimQuotes(string value) {
    if (value.StartsWith(ShiftedTextInterner.ShiftCharsAndIntern("ᒋ"), StringComparison.Ordinal) && value.EndsWith(ShiftedTextInterner.ShiftCharsAndIntern("ᒋ"), StringComparison.Ordinal)) {
      value = value.Substring(1, value.Length - 2);
    }
    return value;
  }
}
