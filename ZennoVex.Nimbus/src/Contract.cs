namespace ZennoVex.Nimbus
{
    using System;

    /// <summary>
    /// Argument checks.
    /// </summary>
    internal static class Contract
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when <paramref name="value"/> is null.
        /// </summary>
        internal static void RequireNonNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentException"/> when <paramref name="condition"/> holds.
        /// </summary>
        internal static void Prohibit(bool condition, string name)
        {
            if (condition)
            {
                throw new ArgumentException(name, name);
            }
        }
    }
}
