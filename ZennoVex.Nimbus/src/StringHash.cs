namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Provides a 32-bit FNV-1a hash over UTF-16 code units. It is not a cryptographic hash.
    /// </summary>
    internal sealed class StringHash
    {
        internal static uint ComputeFnv1a(string text)
        {
            // A null string hashes to 0, while an empty string yields the FNV offset basis.
            uint hash = 0;
            if (text != null)
            {
                hash = 2166136261u;
                for (int index = 0; index < text.Length; index++)
                {
                    // The XOR comes before the multiply, which is what makes this FNV-1a rather
                    // than FNV-1. Overflow wraps, as in an unchecked context.
                    hash = (text[index] ^ hash) * 16777619u;
                }
            }
            return hash;
        }
    }
}
