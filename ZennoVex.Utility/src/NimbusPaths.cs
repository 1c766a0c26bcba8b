namespace ZennoVex.Utility
{
    using System;
    using System.Globalization;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Utility methods for obtaining and verifying locations of Nimbus resources.
    /// </summary>
    public static class NimbusPaths
    {
        /// <summary>
        /// Gets the folder path of the application data folder common to all users on the computer.
        /// </summary>
        /// <value>The common application data folder path.</value>
        public static string PacificZennoVexCommonApplicationData
        {
            get
            {
                // All shared data folders hang below this per-machine folder, e.g.
                // C:\ProgramData\Pacific ZennoVex on current Windows.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Pacific ZennoVex");
            }
        }

        /// <summary>
        /// Gets the path to Nimbus's application data folder common to all users.
        /// </summary>
        public static string NimbusCommonApplicationData
        {
            get
            {
                return Path.Combine(PacificZennoVexCommonApplicationData, @"Nimbus");
            }
        }

        /// <summary>
        /// Gets the Nimbus current version common application data.
        /// </summary>
        /// <value>The Nimbus current version common application data.</value>
        public static string NimbusCurrentVersionCommonApplicationData
        {
            get
            {
                Version version = NimbusVersions.Current;

                string versionedPath = version.Major.ToString(CultureInfo.InvariantCulture)
                    + "."
                    + version.Minor.ToString(CultureInfo.InvariantCulture);

                return Path.Combine(NimbusCommonApplicationData, versionedPath);
            }
        }

        /// <summary>
        /// Private Nimbus temporary Pub/Priv key file path.
        /// </summary>
        public static string PubPrivNimbusTempKeyFilePath
        {
            get
            {
                string tempFilePath = Path.Combine(DevToolsDir, @"Pub_PrivNimbusTempKey.pfx");
                // The Dev\Tools copy takes precedence; when it is absent the InstallDir path is
                // returned whether or not that file exists, so callers must still check existence.
                if (!File.Exists(tempFilePath))
                {
                    tempFilePath = Path.Combine(InstallDir, @"Pub_PrivNimbusTempKey.pfx");
                }

                return tempFilePath;
            }
        }

        /// <summary>
        /// Public Nimbus temporary key file path.
        /// </summary>
        public static string PublicNimbusTempKeyFilePath
        {
            get
            {
                string tempFilePath = Path.Combine(DevToolsDir, @"PublicNimbusTempKey.pfx");
                // Same lookup order as the Pub/Priv key: Dev\Tools first, then InstallDir, with no
                // existence check on the fallback.
                if (!File.Exists(tempFilePath))
                {
                    tempFilePath = Path.Combine(InstallDir, @"PublicNimbusTempKey.pfx");
                }

                return tempFilePath;
            }
        }

        /// <summary>
        /// Gets the Nimbus install directory from the registry.
        /// </summary>
        public static string InstallDir
        {
            get
            {
                // Every InstallDir-based path below depends on this registry value being present.
                return NimbusRegistryInfo.GetValue("InstallPath");
            }
        }

        /// <summary>
        /// Gets the Nimbus "Dev" root directory by examining the parent of the install directory.
        /// </summary>
        public static string DevRootDir
        {
            get
            {
                // TrimEnd strips a trailing separator first; otherwise GetDirectoryName of
                // "C:\Dev\Nimbus\" would return "C:\Dev\Nimbus" itself rather than its parent
                // "C:\Dev". A null InstallDir throws here.
                return Path.GetDirectoryName(InstallDir.TrimEnd('/', '\\'));
            }
        }

        /// <summary>
        /// Gets the Nimbus "Dev\Tools" directory.
        /// </summary>
        public static string DevToolsDir
        {
            get
            {
                // Tools and Test are siblings of the install folder, both under DevRootDir.
                return Path.Combine(DevRootDir, "Tools");
            }
        }

        /// <summary>
        /// Gets the Nimbus "Dev\Test" directory.
        /// </summary>
        public static string DevTestDir
        {
            get
            {
                return Path.Combine(DevRootDir, "Test");
            }
        }

        /// <summary>
        /// Gets the path of 1.X revision of the help compiler.
        /// </summary>
        public static string Help1XCompilerPath
        {
            get
            {
                // Fixed location under Program Files; nothing here checks that the file exists.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Nimbus 3.0\Help\Tools\3.05.01.02\hxcomp.exe");
            }
        }

        /// <summary>
        /// Gets the path of the 2.0 revision of the help compiler.
        /// </summary>
        public static string Help20CompilerPath
        {
            get
            {
                string dir = Help20CompilerDir;
                // Callers rely on an empty string meaning "not found"; combining would otherwise
                // turn it into just "hxcomp.exe".
                if (dir.Length > 0)
                {
                    dir = Path.Combine(dir, "hxcomp.exe");
                }

                return dir;
            }
        }

        /// <summary>
        /// Gets the path to the 2.0 registration tool (hxreg.exe)
        /// </summary>
        public static string Help20RegistrationPath
        {
            get
            {
                string dir = Help20CompilerDir;
                // Kept empty for the same reason, so an unregistered tool never yields a bare
                // "hxreg.exe".
                if (dir.Length > 0)
                {
                    dir = Path.Combine(dir, "hxreg.exe");
                }

                return dir;
            }
        }

        /// <summary>
        /// Gets the folder path to the 2.0 help compiler.
        /// </summary>
        public static string Help20CompilerDir
        {
            get
            {
                // An empty result means the installer command is not registered; it is passed
                // through unchanged so callers can test Length instead of handling null.
                string dir = InstallCodeFromMsi;
                if (dir.Length > 0)
                {
                    dir = Path.GetDirectoryName(dir);
                }

                return dir;
            }
        }

        /// <summary>
        /// Gets the path to the Document Explorer.
        /// </summary>
        public static string DocumentExplorerPath
        {
            get
            {
                string value = string.Empty;

                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"TypeLib\{DA4E01B3-AA68-4F4E-BDDA-81F675F9EE68}\1.0\0\win32"))
                {
                    if (key != null)
                    {
                        // The default (unnamed) value holds the registered type library file path;
                        // if the key exists without that value the cast gives null and Length
                        // throws.
                        string path = (string)key.GetValue(string.Empty);
                        // An empty registered path skips the lookup chain and the result stays
                        // string.Empty.
                        if (path.Length > 0)
                        {
                            value = InstallPathFromHelpCompilerPath(path);
                        }
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the path to the Nimbus instrument classes.
        /// </summary>
        public static string InstrumentClassesDir
        {
            get
            {
                return Path.Combine(InstallDir, "InstrumentClasses");
            }
        }

        /// <summary>
        /// Gets the path to the Nimbus help templates.
        /// </summary>
        public static string HelpTemplatesDir
        {
            get
            {
                // Read from the registry on every access, so the three help folder methods always
                // reflect the current setting.
                return NimbusRegistryInfo.GetValue("HelpTemplatesDir");
            }
        }

        /// <summary>
        /// Gets the path to the .NET Nimbus class library.
        /// </summary>
        public static string NimbusClassLibraryDir
        {
            get
            {
                return Path.Combine(InstallDir, "NCL");
            }
        }

        /// <summary>
        /// Gets the directory containing Nimbus Test Library (NTL).
        /// </summary>
        public static string NtlDir
        {
            get
            {
                return Path.Combine(InstallDir, "NTL");
            }
        }

        /// <summary>
        /// Gets the full path to Document Explorer's installation program.
        /// </summary>
        private static string InstallCodeFromMsi
        {
            get
            {
                string value = string.Empty;

                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"hxsfile\Shell\InstallDocExplorer\command"))
                {
                    if (key != null)
                    {
                        // The registered command is stored with surrounding quotes; trimming them
                        // leaves a bare executable path suitable for GetDirectoryName. A missing
                        // default value makes the cast yield null and Trim throw.
                        value = ((string)key.GetValue(string.Empty)).Trim('"');
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Determines the folder path to the product installation directory if a help compiler path was provided.
        /// </summary>
        /// <param name="path">A path to the help compiler or a helper program.</param>
        /// <returns>The product installation directory if the Help Compiler was passed, <c>string.Empty</c> otherwise.</returns>
        private static string InstallPathFromHelpCompilerPath(string path)
        {
            string value = string.Empty;

            // The key name is built by appending the full path after "command.", so it only
            // matches when the registry entry was written with exactly the same path text.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(string.Format(CultureInfo.InvariantCulture, @"hxsfile\Shell\CheckUninstallActiveX\command.{0}", path)))
            {
                if (key != null)
                {
                    string uninstallExePath = (string)key.GetValue(string.Empty);
                    if (uninstallExePath.Length > 0)
                    {
                        value = InstallPathFromUninstallExePath(uninstallExePath);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Determines the folder path to the product installation directory given the path to the help compiler's uninstaller.
        /// </summary>
        /// <param name="path">A path to the uninstaller for the help compiler.</param>
        /// <returns>The product installation directory.</returns>
        private static string InstallPathFromUninstallExePath(string path)
        {
            string value = string.Empty;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(string.Format(CultureInfo.InvariantCulture, @"hxsfile\Shell\UninstallActiveX\command.{0}", path)))
            {
                if (key != null)
                {
                    value = (string)key.GetValue(string.Empty);
                }
            }

            // Returns the empty string when the key is absent; a key without a default value
            // leaves value null and Trim throws.
            return value.Trim('"');
        }

        /// <summary>
        /// Gets the help snippet path of a <paramref name="templateName" /> for an IVI-C driver
        /// </summary>
        /// <param name="templateName">The help template name of the instrument.</param>
        /// <returns>A string containing the help snippet directory path.</returns>
        public static string GetIviCDriverHelpFolderPath(string templateName)
        {
            // Layout is HelpTemplatesDir\templateName\IviC; Path.Combine throws on a null
            // templateName, and an absolute templateName replaces the template root.
            return Path.Combine(HelpTemplatesDir, templateName, "IviC");
        }

        /// <summary>
        /// Gets the help snippet path of a <paramref name="templateName" /> for an IVI-COM driver
        /// </summary>
        /// <param name="templateName">The help template name of the instrument.</param>
        /// <returns>A string containing the help snippet directory path.</returns>
        public static string GetIviComDriverHelpFolderPath(string templateName)
        {
            // Same layout as the IVI-C folder, ending in IviCom.
            return Path.Combine(HelpTemplatesDir, templateName, "IviCom");
        }

        /// <summary>
        /// Gets the help snippet path of a <paramref name="templateName" /> for an IVI.NET driver.
        /// </summary>
        /// <param name="templateName">The help template name of the instrument.</param>
        /// <returns>A string containing the help snippet directory path.</returns>
        public static string GetIviNetDriverHelpFolderPath(string templateName)
        {
            // Same layout as the IVI-C folder, ending in IviNet.
            return Path.Combine(HelpTemplatesDir, templateName, "IviNet");
        }
    }
}
