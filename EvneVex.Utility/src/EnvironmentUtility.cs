using System.Text.RegularExpressions;

namespace EvneVex.Utility
{
    using System;

    /// <summary>
    /// Utilities for environment variables and registry values in text.
    /// </summary>
    public static class EnvironmentUtility
    {
        private static Regex ExpandRegistryVariablesRegex { get; set; }
        private static Regex ExpandEnvironmentVariablesRegex { get; set; }

        static EnvironmentUtility()
        {
            // This matches tokens of the form [Registry...:HIVE\key\name]. Inside the name, "]]"
            // stands for a literal "]", and the closing "]" must not be part of an escaped pair.
            ExpandRegistryVariablesRegex = new Regex(@"\[(?<registry>Registry)(?<view>Bit16|Bit32|Bit64)?((:(?<hive>HKCU|HKCU32|HKCU64|HKLM|HKLM32|HKLM64|HKCR|HKCR32|HKCR64|HKU|HKU32|HKU64|HKPD|HKCC|HKDD))?\\(?<key>.*?))?(\\(?<name>((?<quote>(?<innerquote>[^\]]|\]\])*)(?=(?<!((?<!\]\])\]))\]$))|([^\]]|\]\])*)))(?<!\]\])\]");
            // This matches only [%NAME%] where NAME is made of ASCII letters, digits and
            // underscores. A bare %NAME% is left untouched.
            ExpandEnvironmentVariablesRegex = new Regex(@"\[(?<variableprefix>\%)(?<variablename>[a-zA-Z0-9_]+)(\%)\]");
        }

        /// <summary>
        /// Replace any environment variables and registry keys in text.
        /// </summary>
        /// <param name="text">Text with environment variables and registry values.</param>
        /// <returns>The new string with the variables replaced.</returns>
        public static string ExpandEnvironmentAndRegistryVariables(string text)
        {
            // Environment variables are expanded first, so a [%VAR%] inside a registry token is
            // replaced before that token is resolved.
            return EnvironmentUtility.ExpandRegistryVariables(EnvironmentUtility.ExpandEnvironmentVariables(text));
        }

        /// <summary>
        /// Replace any registry values in text.
        /// </summary>
        /// <param name="text">Text with registry values.</param>
        /// <returns>The new string with the variables replaced.</returns>
        public static string ExpandRegistryVariables(string text)
        {
            return ExpandRegistryVariablesRegex.Replace(text, ExpandRegistryVariablesRegexMatchEvaluator);
        }

        /// <summary>
        /// Replace any environment variables names in text.
        /// </summary>
        /// <param name="text">Text with environment variables.</param>
        /// <returns>The new string with the variables replaced.</returns>
        public static string ExpandEnvironmentVariables(string text)
        {
            return ExpandEnvironmentVariablesRegex.Replace(text, ExpandEnvironmentVariablesRegexMatchEvaluator);
        }

        /// <summary>
        /// Handle matches for expanding registry variables.
        /// </summary>
        /// <param name="match">Regex match of a registry variable name.</param>
        /// <returns>New match evaluation containing the value of a variable.</returns>
        private static string ExpandRegistryVariablesRegexMatchEvaluator(Match match)
        {
            if (match.Success && null != match.Groups["name"])
            {
                // The captured name holds the value name; the hive abbreviation and the subkey
                // path have their own groups.
                var value = match.Groups["name"].Value;

                if (!String.IsNullOrEmpty(value))
                {
                    String abbreviatedRoot = match.Groups["hive"].Value;
                    value = match.Groups["key"].Value;

                    // Hives not listed below, and the 32- and 64-bit forms, leave root null, so
                    // the token is returned unchanged.
                    Microsoft.Win32.RegistryKey root = null;

                    if ("HKLM" == abbreviatedRoot)
                    {
                        root = Microsoft.Win32.Registry.LocalMachine;
                    }
                    else if ("HKCU" == abbreviatedRoot)
                    {
                        root = Microsoft.Win32.Registry.CurrentUser;
                    }
                    else if ("HKU" == abbreviatedRoot)
                    {
                        root = Microsoft.Win32.Registry.Users;
                    }
                    else if ("HKCR" == abbreviatedRoot)
                    {
                        root = Microsoft.Win32.Registry.ClassesRoot;
                    }
                    else if ("HKCC" == abbreviatedRoot)
                    {
                        root = Microsoft.Win32.Registry.CurrentConfig;
                    }

                    if (null != root)
                    {
                        try
                        {
                            // The key is opened read-only. A missing key gives null, and the token
                            // is then returned unchanged.
                            using (Microsoft.Win32.RegistryKey key = root.OpenSubKey(value, false))
                            {
                                if (null != key)
                                {
                                    System.Text.RegularExpressions.Group nameGroup = match.Groups["name"];
                                    String name = (null == nameGroup) ? String.Empty : nameGroup.Value;
                                    // The "name" group is read here as the value name. A missing
                                    // value gives an empty string, so the token is replaced with
                                    // nothing.
                                    return key.GetValue(name, String.Empty).ToString();
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // Ignore any errors for now and let things "pass through" allowing the compiler
                            // to try and resolve them later. It's also possible someone has access to the
                            // registry which shouldn't be exposed to the general public.
                        }
                    }
                }
            }

            // Any token that could not be resolved is returned as it was, so it stays in the text.
            return match.Value;
        }

        /// <summary>
        /// Handle matches for expanding environment variable names.
        /// </summary>
        /// <param name="match">Regex match of a environment variable name.</param>
        /// <returns>New match evaluation containing the value of a variable.</returns>
        private static string ExpandEnvironmentVariablesRegexMatchEvaluator(Match match)
        {
            if (match.Success && null != match.Groups["variablename"])
            {
                var value = match.Groups["variablename"].Value;

                if (!String.IsNullOrEmpty(value))
                {
                    // An undefined variable leaves the original [%NAME%] token in place rather
                    // than an empty string.
                    return Environment.GetEnvironmentVariable(value) ?? match.Value;
                }
            }

            return match.Value;
        }
    }
}
