namespace ZennoVex.Utility
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    /// <summary>
    /// Provides utility functions that work with enumerations.
    /// </summary>
    public static class EnumUtility
    {
        /// <summary>
        /// Gets the display name of an enumeration value.
        /// </summary>
        /// <param name="value">
        /// The enumeration value.
        /// </param>
        /// <returns>
        /// The display name of the value. If the value has a <see cref="DescriptionAttribute"/>
        /// that is not null or empty, then the value of the <c>DescriptionAttribute</c> is
        /// returned. Otherwise, the <see cref="Enum.ToString()"/> value of the value is returned.
        /// If the value is <see langword="null"/> or is not a single named field of its
        /// enumeration, an empty string is returned.
        /// </returns>
        public static string ToDisplayName(Enum value)
        {
            if (value != null)
            {
                // Combined flag values and undefined numbers give a ToString result that names no
                // single field, so GetField returns null and the empty string is returned.
                var field = value.GetType().GetField(value.ToString());
                if (field != null)
                {
                    // Only attributes with a non-empty description count, so an empty description
                    // falls back to the field name.
                    var attribute = field.GetCustomAttributes(typeof(DescriptionAttribute), false)
                        .OfType<DescriptionAttribute>()
                        .FirstOrDefault(a => !string.IsNullOrEmpty(a.Description));

                    if (attribute == null)
                        return value.ToString();

                    return attribute.Description;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Constructs an enumerable collection that returns the display names of all the values
        /// of an enumeration type.
        /// </summary>
        /// <param name="type">
        /// The enumeration type.
        /// </param>
        /// <returns>
        /// An <see cref="IEnumerable{T}">IEnumerable</see> collection that returns, for each
        /// public static field of the type, the value of its <see cref="DescriptionAttribute"/>,
        /// or the field name if it has none.
        /// </returns>
        public static IEnumerable<string> GetDisplayNames(Type type)
        {
            // Public static fields of an enum type are exactly its named values, in declaration
            // order.
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                // Unlike ToDisplayName, an empty description is returned as it stands, not
                // replaced by the field name.
                var attribute = field.GetCustomAttributes(typeof(DescriptionAttribute), false)
                    .OfType<DescriptionAttribute>()
                    .FirstOrDefault();

                yield return attribute != null ? attribute.Description : field.Name;
            }
        }

        /// <summary>
        /// Converts a display name to the corresponding enumeration value.
        /// </summary>
        /// <typeparam name="TEnum">
        /// The enumeration type.
        /// </typeparam>
        /// <param name="displayName">
        /// The display name to convert.
        /// </param>
        /// <param name="value">
        /// When this method returns, contains the enumeration value whose
        /// <see cref="DescriptionAttribute"/> or name matches <paramref name="displayName"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the conversion succeeded; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool FromDisplayName<TEnum>(string displayName, out TEnum value) where TEnum : struct
        {
            // A null name skips the description search and goes straight to TryParse, which
            // returns false for null.
            if (displayName != null)
            {
                value = default(TEnum);

                // Descriptions are compared case-sensitively and the first matching field wins, so
                // duplicate descriptions resolve to the earlier field.
                var field = typeof(TEnum).GetFields().FirstOrDefault(f =>
                    f.GetCustomAttributes(typeof(DescriptionAttribute), false)
                        .OfType<DescriptionAttribute>()
                        .Any(a => a.Description == displayName));

                if (field != null)
                {
                    // GetRawConstantValue returns the underlying integral value boxed, which
                    // unboxes to TEnum only when TEnum is that enum type.
                    value = (TEnum)field.GetRawConstantValue();
                    return true;
                }
            }

            // Reached when no description matched; the name or a numeric string is then parsed, so
            // "3" can succeed even without a named field.
            return Enum.TryParse(displayName, out value);
        }
    }
}
