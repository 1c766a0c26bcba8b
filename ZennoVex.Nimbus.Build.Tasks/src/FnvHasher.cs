/*
 * Hashes a string with 32-bit FNV-1a over its UTF-16 characters; a null string hashes to 0.
 */
using Microsoft.Cci;

internal sealed class FnvHasher {
  internal static uint ComputeHash(string name) {
    if (name == null) return 0;
    var result = 0x811C9DC5;
    for (var ii = 0; ii < name.Length; ++ii)
      result = (name[ii] ^ result) * 0x01000193;
    return result;
  }
}
