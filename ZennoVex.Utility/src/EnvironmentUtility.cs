namespace ZennoVex.Utility
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Text.RegularExpressions;

    using Microsoft.Win32;

    /// <summary>
    /// Class EnvironmentUtility expands environment variables and registry variables.
    /// Environment variables are expressed as %VAR_NAME%.
    /// Registry variables are expressed as {32:KeyName\Path}:ValueName. The 32/64 selectors are optional. '32' is default and '64' is for 64 bit registry keys.
    /// Binary registry values are not supported.
    /// </summary>
    public static class EnvironmentUtility
    {
        // It would be nice to support expansion of arbitrary registry values, but this
        //  is complicated due to needing to deal with corner cases involving things that are
        //  registry paths but that users might not intend as such (for example,
        //  "Hello World: {32:HKLM:DummyKeyThatShouldNotExist}"
        //  should not be assumed to be a registry path since the format would massively
        //  increase the likelyhood for this sort of error).

        // Determine expression matches
        //  Name: Environment Variable
        //  Format: %Variable Name%
        //  Example: %WINDIR%
        //  Regex: %([^|<>=]+)%
        private static Regex environment = new Regex(@"\%(?<VARIABLE>[^\%\|\<\>\=]+)\%");

        // Determine which expression matches
        //  Name: Registry Value
        //  Format:  {32:KeyName\Path}:ValueName
        //  Example: {32:SOFTWARE\MyCompany\MyAssembly}:Version
        //  Example: {64:SOFTWARE\MyCompany\MyAssembly}:Version
        //  Regex: \{(32|64)?:(?<REGKEYPATH>[^\}:]+)\}:(?<REGKEYNAME>[^\}:]+)
        //  Breakdown: \{(32|64)?:  -- Check for { followed by a 32, 64 or followed by :  (resulting group 1 is the match, if any)
        //             (?<REGKEYPATH>[^\}:]*) -- Next, store everything that isn't } or : in group REGKEYPATH
        //             \}:(?<REGKEYNAME>[^\}:]+)   -- Next, walk past the } and then everything that isn't } or : in group REGKEYNAME
        private static Regex registryValue = new Regex(@"\{(RealRegistryView|32|64)?:(?<REGKEYPATH>[^\}:]*)\}:(?<REGKEYNAME>[^\}:]+)");

        /// <summary>
        /// Expands environment and registry variables in a string.
        /// Binary registry values are not supported.
        /// Any unknown variables are not replaced and are left in the resulting string.
        /// This function never throws.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>Expanded text.</returns>
        public static string ExpandEnvironmentAndRegistryVariables(string text)
        {
            // Expand environment first since the Registry Regex would mangle some of the path information
            string environmentExpansion = ExpandEnvironmentVariables(text);

            // Then, expand the registry variables, which might have uncovered further environment variables in
            //  the environment expansion (such as in a Program Files registry value)
            // Registry values are expanded after environment variables, so a %VAR% inside a
            // registry value is returned literally and not expanded again.
            return ExpandRegistryVariables(environmentExpansion);
        }

        /// <summary>
        /// Expands the registry variables.
        /// Binary registry values are not supported.
        /// Any unknown variables are not replaced and are left in the resulting string.
        /// This function never throws.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>Expanded text.</returns>
        public static string ExpandRegistryVariables(string text)
        {
            // Replace runs the matcher once per match, left to right; text between matches is
            // copied unchanged.
            return registryValue.Replace(text, RegValueMatcher);
        }

        /// <summary>
        /// Expands the environment variables.
        /// Any unknown variables are not replaced and are left in the resulting string.
        /// This function never throws.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>Expanded text.</returns>
        public static string ExpandEnvironmentVariables(string text)
        {
            // The pattern excludes %, |, <, > and = from names, so "%A%B%" matches "%A%" first and
            // leaves "B%" as it stands.
            return environment.Replace(text, EnvVarMatcher);
        }

        /// <summary>
        /// Every lookup failure returns the original placeholder text, so the method never throws
        /// to its caller.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string RegValueMatcher(Match expressionMatch)
        {
            // If no match or the described group doesn't exist, just return the whole text being looked for matches in
            if (!expressionMatch.Success || expressionMatch.Groups["REGKEYPATH"] == null)
            {
                return expressionMatch.Value;
            }

            Group matchGroup = expressionMatch.Groups["REGKEYPATH"];
            string regLocator = matchGroup.Value;

            // If the value is empty, just return the whole text being looked for matches in
            if (string.IsNullOrEmpty(regLocator))
            {
                return expressionMatch.Value;
            }

            // Get hive and path
            int regPathIndex = regLocator.IndexOf('\\');
            if (regPathIndex < 0)
            {
                return expressionMatch.Value;
            }

            string regRoot = regLocator.Substring(0, regPathIndex);
            regLocator = regLocator.Substring(regPathIndex + 1);

            // Pick the registry view from the optional selector; '32' is the default
            string viewSelector = expressionMatch.Groups[1].Value;
            RegistryView regView = viewSelector == "64" ? RegistryView.Registry64 : (viewSelector == "RealRegistryView" ? RegistryView.Default : RegistryView.Registry32);

            // Parse registry root value into a key
            RegistryKey regRootKey = null;
            // Only full hive names match, case-sensitively; short forms such as "HKLM" leave
            // regRootKey null and the placeholder unchanged.
            switch (regRoot)
            {
                case "HKEY_LOCAL_MACHINE":
                    regRootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView);
                    break;

                case "HKEY_CURRENT_USER":
                    regRootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, regView);
                    break;

                case "HKEY_USERS":
                    regRootKey = RegistryKey.OpenBaseKey(RegistryHive.Users, regView);
                    break;

                case "HKEY_CLASSES_ROOT":
                    regRootKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, regView);
                    break;

                case "HKEY_CURRENT_CONFIG":
                    regRootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, regView);
                    break;
            }

            // The root key was opened in the registry view selected by the optional 32/64 selector.
            if (regRootKey != null)
            {
                try
                {
                    // The key is opened read-only; the using block releases the handle on every
                    // path, including the early return.
                    using (RegistryKey regKey = regRootKey.OpenSubKey(regLocator, false))
                    {
                        if (regKey != null)
                        {
                            Group regKeyNameGroup = expressionMatch.Groups["REGKEYNAME"];
                            string regKeyName = regKeyNameGroup == null ? string.Empty : regKeyNameGroup.Value;

                            // A missing value name yields an empty string, not the placeholder;
                            // ToString turns numbers and string arrays into their default text.
                            return regKey.GetValue(regKeyName, string.Empty).ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    // Catch and normalize all exceptions since this is supposed to be non-exception-throwing
                }
            }

            // Reached when the hive is unknown, the subkey is missing, or opening or reading it
            // threw.
            return expressionMatch.Value;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string EnvVarMatcher(Match expressionMatch)
        {
            // If no match or no group for match, just return the whole text being looked for matches in
            if (!expressionMatch.Success || expressionMatch.Groups["VARIABLE"] == null)
            {
                return expressionMatch.Value;
            }

            Group matchGroup = expressionMatch.Groups["VARIABLE"];
            string variableName = matchGroup.Value;

            // If the value is empty, just return the whole text being looked for matches in
            if (string.IsNullOrEmpty(variableName))
            {
                return expressionMatch.Value;
            }

            // Get the value, or indicate it as not found
            string variableValue = Environment.GetEnvironmentVariable(variableName);

            // If we have a value, return it, else just return the entire match as it should be
            return variableValue ?? expressionMatch.Value;
        }
    }
}
