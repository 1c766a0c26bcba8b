namespace EvneVex.Utility
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Utilities for working with Microsoft Help Viewer 1.x and Microsoft Help Viewer 2.0.
    /// </summary>
    public static class HelpViewerUtility
    {
        /// <summary>
        /// Gets a value indicating whether Microsoft Help Viewer 1.x is installed.
        /// </summary>
        public static bool IsHelpViewer1xInstalled
        {
            get
            {
                var registryKeyPath = @"SOFTWARE\Microsoft\Help\v1\Servicing";
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKeyPath))
                {
                    if (key != null)
                    {
                        var subKeyNames = key.GetSubKeyNames();
                        foreach (var subKeyName in subKeyNames)
                        {
                            // Any Wave subkey counts, so this is also true when only a later
                            // viewer is registered.
                            if (subKeyName.StartsWith("Wave"))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether Microsoft Help Viewer 2.0 is installed.
        /// </summary>
        public static bool IsHelpViewer20Installed
        {
            get
            {
                var registryKeyPath = @"SOFTWARE\Microsoft\Help\v1\Servicing";
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKeyPath))
                {
                    // Exact name match only; a missing servicing key yields false rather than an
                    // exception.
                    return key != null && key.GetSubKeyNames().Contains("Wave11");
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether Microsoft Help Viewer 2.1 is installed.
        /// </summary>
        public static bool IsHelpViewer21Installed
        {
            get
            {
                var registryKeyPath = @"SOFTWARE\Microsoft\Help\v1\Servicing";
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKeyPath))
                {
                    return key != null && key.GetSubKeyNames().Contains("Wave12");
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether Microsoft Help Viewer 2.2 is installed.
        /// </summary>
        public static bool IsHelpViewer22Installed
        {
            get
            {
                var registryKeyPath = @"SOFTWARE\Microsoft\Help\v1\Servicing";
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKeyPath))
                {
                    return key != null && key.GetSubKeyNames().Contains("Wave13");
                }
            }
        }
        
        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 1.x library manager.
        /// </summary>
        public static string Help1xLibManagerPath
        {
            // An empty folder path leaves just the file name, which resolves against the current
            // directory.
            get { return Path.Combine(HelpViewer1xInstallationFolderPath, "HelpLibManager.exe"); }
        }
        
        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 2.0 library manager.
        /// </summary>
        public static string Help20LibManagerPath 
        { 
            get { return Path.Combine(HelpViewer20InstallationFolderPath, "HlpLbMgr.exe"); }
        }

        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 2.1 library manager.
        /// </summary>
        public static string Help21LibManagerPath
        {
            get { return Path.Combine(HelpViewer21InstallationFolderPath, "HlpLbMgr.exe"); }
        }
        
        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 2.2 library manager.
        /// </summary>
        public static string Help22LibManagerPath
        {
            get { return Path.Combine(HelpViewer22InstallationFolderPath, "HlpLbMgr.exe"); }
        }

        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 1.x installation folder.
        /// </summary>
        /// <remarks>Uses registry to determine the installation folder.</remarks>
        public static string HelpViewer1xInstallationFolderPath
        {
            get
            {
                // The bare "Wave" prefix matches every Wave subkey, so the highest-sorting one is
                // used.
                return GetHelpViewerInstallationFolderPath("InstallDir", "Wave");
            }
        }
        
        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 2.0 installation folder.
        /// </summary>
        /// <remarks>Uses registry to determine the installation folder.</remarks>
        public static string HelpViewer20InstallationFolderPath
        {
            get { return GetHelpViewerInstallationFolderPath("InstallDir", "Wave11"); }    
        }

        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 2.1 installation folder.
        /// </summary>
        /// <remarks>Uses registry to determine the installation folder.</remarks>
        public static string HelpViewer21InstallationFolderPath
        {
            get { return GetHelpViewerInstallationFolderPath("InstallDir", "Wave12"); }    
        }
        
        /// <summary>
        /// Gets the path to the Microsoft Help Viewer 2.2 installation folder.
        /// </summary>
        /// <remarks>Uses registry to determine the installation folder.</remarks>
        public static string HelpViewer22InstallationFolderPath
        {
            get { return GetHelpViewerInstallationFolderPath("InstallDir", "Wave13"); }    
        }

        /// <summary>
        /// Returns the value named by key from the highest-sorting servicing subkey that starts
        /// with keyPrefix, or an empty string when no such subkey or value exists.
        /// </summary>
        private static string GetHelpViewerInstallationFolderPath(string key, string keyPrefix)
        {
            var keyPath = string.Empty;

            var registryKeyPath = @"SOFTWARE\Microsoft\Help\v1\Servicing";
            using (var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryKeyPath))
            {
                // If the servicing key is absent, OpenSubKey returns null and this call throws.
                var subKeyNames = registryKey.GetSubKeyNames();
                if (subKeyNames.Length > 0)
                {
                    // An ordinal-style string sort, reversed, puts the latest name first, so the
                    // first prefix match wins. With prefix "Wave" this can pick Wave13 over Wave1x
                    // names.
                    Array.Sort(subKeyNames);
                    Array.Reverse(subKeyNames);

                    var latestKeyName = string.Empty;
                    foreach (var subKeyName in subKeyNames)
                    {
                        if (subKeyName.StartsWith(keyPrefix))
                        {
                            latestKeyName = subKeyName;
                            break;
                        }
                    }

                    if (!string.IsNullOrEmpty(latestKeyName))
                    {
                        using (var installedVersionsKey = registryKey.OpenSubKey(latestKeyName))
                        {
                            if (installedVersionsKey != null)
                            {
                                // The default of an empty string keeps a missing value from
                                // yielding null here.
                                keyPath = installedVersionsKey.GetValue(key, string.Empty).ToString();
                            }
                        }
                    }
                }
            }

            return keyPath;
        }

        /// <summary>
        /// Parses Help.3 source files used by Microsoft Help Viewer 2.0.
        /// </summary>
        /// <param name="helpSourceMediaPath">The source file path.</param>
        /// <param name="vendorName">Parsed vendor name.</param>
        /// <param name="bookListName">Parsed content source name.</param>
        /// <param name="productName">Parsed product name.</param>
        /// <param name="contentFileName">Parsed content file name.</param>
        /// <param name="error">Error parsing surce file.</param>
        /// <returns>True if the source is able to be parsed.</returns>
        public static bool ParseHelp3MediaSource(string helpSourceMediaPath, out string vendorName, out string bookListName, out string productName, out string contentFileName, out string error)
        {
            var succeeded = false;
            // Every out value starts empty so callers get empty strings, not nulls, on any failure
            // path.
            vendorName = bookListName = productName = contentFileName = error = string.Empty;

            try
            {
                var document = new XmlDocument();
                // A null resolver stops the load from fetching external DTDs or entities.
                document.XmlResolver = null;
                document.Load(helpSourceMediaPath);
                var xmlNamespaceManager = new XmlNamespaceManager(document.NameTable);
                // All XPath queries below use the "ns" prefix, so elements outside this namespace
                // are not found.
                xmlNamespaceManager.AddNamespace("ns", "http://schemas.microsoft.com/VisualStudio/2008/DocumentLibrarySchema");

                // Only the package marked main='True' is read; the attribute comparison is
                // case-sensitive.
                var mediaElement = document.SelectSingleNode("//ns:MSHelpMedia/ns:MSHelpMediaContent/ns:package[@main='True']", xmlNamespaceManager);
                if (mediaElement != null)
                {
                    var contentToInclude = mediaElement.SelectSingleNode("ns:contentToInclude", xmlNamespaceManager);
                    var baseContentDirectory = mediaElement.SelectSingleNode("ns:contentToInclude/ns:baseContentDirectory", xmlNamespaceManager);
                    
                    // Make sure we at least found the base content directory
                    if (contentToInclude != null && baseContentDirectory != null)
                    {
                        vendorName = GetElementValue(contentToInclude, "Vendor", xmlNamespaceManager);
                        bookListName = GetElementValue(contentToInclude, "BookList", xmlNamespaceManager);
                        productName = GetElementValue(contentToInclude, "Moniker", xmlNamespaceManager);
                        contentFileName = GetNodeAttributeValue(baseContentDirectory, "location", xmlNamespaceManager);

                        // Success needs all four values non-empty; a document that parses but
                        // lacks any of them returns false with no error text.
                        succeeded = !string.IsNullOrEmpty(vendorName) &&
                                    !string.IsNullOrEmpty(bookListName) &&
                                    !string.IsNullOrEmpty(productName) &&
                                    !string.IsNullOrEmpty(contentFileName);
                    }
                }
            }
            catch (Exception e)
            {
                // Load and XPath failures are reported through error instead of being thrown.
                error = e.Message;
            }

            return succeeded;
        }
        
        private static string GetElementValue(XmlNode parentNode, string elementName, XmlNamespaceManager xmlNamespaceManager)
        {
            var element = parentNode.SelectSingleNode(string.Format("ns:{0}", elementName), xmlNamespaceManager);
            if (element == null)
            {
                return string.Empty;
            }

            return element.InnerText;
        }

        /// <summary>
        /// Despite the nodeName argument, the value is always read from the "path" attribute of
        /// that child element.
        /// </summary>
        private static string GetNodeAttributeValue(XmlNode parentNode, string nodeName, XmlNamespaceManager xmlNamespaceManager)
        {
            var node = parentNode.SelectSingleNode(string.Format("ns:{0}", nodeName), xmlNamespaceManager);

            if (node != null)
            {
                var attribute = node.Attributes["path"];
                
                if (attribute == null)
                {
                    return string.Empty;
                }
                
                return attribute.Value;
            }

            return string.Empty;
        }
    }
}
