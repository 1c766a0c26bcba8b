using System;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Argument checks of the type utilities.
    /// </summary>
    internal static class ValidationHelper
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> naming <paramref name="name"/> when
        /// <paramref name="value"/> is null.
        /// </summary>
        internal static void ValidateNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
