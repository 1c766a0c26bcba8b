namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Restores strings that are stored in shifted form by subtracting a fixed offset from each
    /// character.
    /// </summary>
    internal static class StringDecoder
    {
        internal static string Decode(string encoded)
        {
            char[] chars = encoded.ToCharArray();
            for (int index = chars.Length - 1; index >= 0; index--)
            {
                // Each character moves down by the same constant. Characters below the offset
                // would wrap, so encoded input must stay above it.
                chars[index] = (char)(chars[index] - 5225);
            }
            // Interning makes repeated decodes of the same text share a single string instance.
            return string.Intern(new string(chars));
        }
    }
}
