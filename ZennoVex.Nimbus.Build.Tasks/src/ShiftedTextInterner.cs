using System.Runtime.CompilerServices;

internal static class ShiftedTextInterner {
  /// <summary>
  /// Shifts every character of a string down by a fixed offset and interns the result.
  /// </summary>
  /// <param name="s">The string to be shifted.</param>
  /// <returns>The shifted, interned string.</returns>
  internal static string ShiftCharsAndIntern(string s) {
    var sa = s.ToCharArray();
    // Subtraction wraps within 16 bits, so characters below the offset become high code units
    // instead of failing; an empty string yields an empty interned string.
    for (var ii = sa.Length; ii > 0;) sa[--ii] -= (char)5225;
    // Interning makes equal decoded strings share one instance.
    return string.Intern(new string(sa));
  }
}
