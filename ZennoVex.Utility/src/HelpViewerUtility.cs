using System;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
namespace ZennoVex.Utility
{
    /// <summary>
    /// Provides helper functions to detect and interop with Help Viewer on Windows Vista and above.
    /// </summary>
    public static class HelpViewerUtility
    {
        /// <summary>
        /// Indicates whether Help Viewer 1.x is installed on the system.
        /// </summary>
        /// <value><c>true</c> if Help Viewer 1.x is installed on the system; otherwise, <c>false</c>.</value>
        public static bool IsHelpViewer1xInstalled
        {
            // The key is opened read-only and closed by the using block; a missing key means no
            // Visual Studio registration, so the property reports false rather than throwing.
            get
            {
                using (var vsInstalledRootKey = OpenVisualStudioRootKey())
                {
                    if (vsInstalledRootKey == null)
                    {
                        return false;
                    }
                    
                    foreach (string version in vsInstalledRootKey.GetSubKeyNames())
                    {
                        // Any subkey whose name begins with "9." counts, so "9.0" and any other
                        // 9.x entry both qualify; the first match ends the scan.
                        if (version.StartsWith("9."))
                        {
                            return true;
                        }
                    }
                }
                
                return false;
            }
        }
        
        /// <summary>
        /// Indicates whether Help Viewer 2.0 is installed on the system.
        /// </summary>
        /// <value><c>true</c> if Help Viewer 2.0 is installed on the system; otherwise, <c>false</c>.</value>
        public static bool IsHelpViewer20Installed
        {
            get
            {
                using (var vsInstalledRootKey = OpenVisualStudioRootKey())
                {
                    // Only an exact subkey named "10.0" counts here, unlike the prefix test used
                    // for 1.x, so a key such as "10.1" is not recognised.
                    return (vsInstalledRootKey != null) && vsInstalledRootKey.GetSubKeyNames().Contains("10.0");
                }
            }
        }
        
        /// <summary>
        /// Indicates whether Help Viewer 2.1 is installed on the system.
        /// </summary>
        /// <value><c>true</c> if Help Viewer 2.1 is installed on the system; otherwise, <c>false</c>.</value>
        public static bool IsHelpViewer21Installed
        {
            get
            {
                using (var vsInstalledRootKey = OpenVisualStudioRootKey())
                {
                    // Only an exact subkey named "11.0" counts; the lookup is an ordinal,
                    // case-sensitive string comparison.
                    return (vsInstalledRootKey != null) && vsInstalledRootKey.GetSubKeyNames().Contains("11.0");
                }
            }
        }
        
        /// <summary>
        /// Gets the path to the Help library manager.
        /// </summary>
        /// <value>The path to the Help library manager.</value>
        public static string Help1xLibManagerPath
        {
            get
            {
                // When no install folder is registered the folder is an empty string, so the
                // result is just "HelpLibAgent.exe", a relative name rather than a full path.
                return Path.Combine(HelpViewer1xInstallationFolderPath, "HelpLibAgent.exe");
            }
        }

        /// <summary>
        /// Gets the path to the Help command line publisher.
        /// </summary>
        /// <value>The path to the Help command line publisher in <c>MSHelpPublishTool</c> application.</value>
        public static string Help20LibManagerPath
        {
            get
            {
                // With no registered folder this yields the bare file name, so callers should
                // check the install flag before starting the tool.
                return Path.Combine(HelpViewer20InstallationFolderPath, "mshelpcmd.exe");
            }
        }

        /// <summary>
        /// Gets the path to the Help command line publisher.
        /// </summary>
        /// <value>The path to the Help command line publisher in <c>MSHelpPublishTool</c> application.</value>
        public static string Help21LibManagerPath
        {
            get
            {
                return Path.Combine(HelpViewer21InstallationFolderPath, "mshelpcmd.exe");
            }
        }

        /// <summary>
        /// Gets the Help Viewer 1.x installation path.
        /// </summary>
        /// <value>The Help Viewer 1.x installation path.</value>
        public static string HelpViewer1xInstallationFolderPath
        {
            get
            {
                // The "9." prefix picks the newest 9.x Visual Studio key and reads its InstallDir
                // value.
                return GetHelpViewerInstallationPath("InstallDir", "9.");
            }
        }

        /// <summary>
        /// Gets the Help Viewer 2.0 installation path.
        /// </summary>
        /// <value>The Help Viewer 2.0 installation path.</value>
        public static string HelpViewer20InstallationFolderPath
        {
            get
            {
                // The "10." prefix also matches keys such as "10.1", whereas
                // IsHelpViewer20Installed accepts only "10.0".
                return GetHelpViewerInstallationPath("InstallDir", "10.");
            }
        }

        /// <summary>
        /// Gets the Help Viewer 2.1 installation path.
        /// </summary>
        /// <value>The Help Viewer 2.1 installation path.</value>
        public static string HelpViewer21InstallationFolderPath
        {
            get
            {
                return GetHelpViewerInstallationPath("InstallDir", "11.");
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when the root key, a matching version key or the
        /// value is missing.
        /// </summary>
        private static string GetHelpViewerInstallationPath(string registryValueToRetrieve, string version)
        {
            string installPath = string.Empty;
            
            using (RegistryKey vsInstalledRootKey = OpenVisualStudioRootKey())
            {
                if (vsInstalledRootKey == null)
                {
                    return installPath;
                }

                string[] vsVersions = vsInstalledRootKey.GetSubKeyNames();
                
                if (vsVersions.Length > 0)
                {
                    // Sorting is ordinal over strings, so "9.0" sorts after "10.0"; this only
                    // ranks entries that share the requested prefix, and the reversed order puts
                    // the highest string of that group first.
                    Array.Sort(vsVersions);
                    Array.Reverse(vsVersions);
            
                    string defaultVsVersion = string.Empty;
                    foreach (string vsVersion in vsVersions)
                    {
                        // Find the most recent version matching the requested version prefix
                        if (vsVersion.StartsWith(version))
                        {
                            defaultVsVersion = vsVersion;
                            break;
                        }
                    }
        
                    if (!string.IsNullOrEmpty(defaultVsVersion))
                    {
                        using (RegistryKey helpViewer = vsInstalledRootKey.OpenSubKey(defaultVsVersion))
                        {
                            if (helpViewer != null)
                            {
                                // A missing value gives the supplied empty-string default, so
                                // ToString cannot receive null here.
                                installPath = helpViewer.GetValue(registryValueToRetrieve, string.Empty).ToString();
                            }
                        }
                    }
                }
            }
            
            return installPath;
        }
        
        private static RegistryKey OpenVisualStudioRootKey()
        {
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                return baseKey.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio");
            }
        }

        /// <summary>
        /// Attempts to parse the help source media file and retrieve all the relevant information.
        /// </summary>
        public static bool ParseHelp3MediaSource(string helpSourceMediaPath, out string vendorName, out string bookListName, out string productName, out string contentFileName, out string error)
        {
            // All out parameters start as empty strings, so callers see empty rather than null
            // values on every failure path.
            bool ret = false;
            vendorName = bookListName = productName = contentFileName = error = string.Empty;
            
            try
            {
                var docCtrlDocument = new XmlDocument();
                docCtrlDocument.Load(helpSourceMediaPath);
                
                var nsmgr = new XmlNamespaceManager(docCtrlDocument.NameTable);
                // Every XPath below uses the hms prefix, so this namespace must be registered
                // before any query is run.
                nsmgr.AddNamespace("hms", "http://schemas.microsoft.com/help/2010/markup");
                
                var docDisplayCollectionNode = docCtrlDocument.SelectSingleNode("/hms:document/hms:documentDisplayCollection/hms:documentDisplay/hms:content", nsmgr);
                if (docDisplayCollectionNode != null)
                {
                    var vendorNameNode = docDisplayCollectionNode.SelectSingleNode("hms:vendorName", nsmgr);
                    // Only the packageID entry whose root attribute equals 'LiveID' is used; other
                    // package IDs are ignored.
                    var packageIdNode = docDisplayCollectionNode.SelectSingleNode("hms:packageIDList/hms:packageID[@root='LiveID']", nsmgr);
                    
                    if (vendorNameNode != null && packageIdNode != null)
                    {
                        // The vendor name
                        vendorName = ParseXmlNodeText(vendorNameNode, "hms:name", nsmgr);
                        
                        // The book list name
                        bookListName = ParseXmlNodeText(vendorNameNode, "hms:identifier", nsmgr);
                        
                        // The product name
                        productName = ParseXmlNodeText(vendorNameNode, "hms:productName", nsmgr);
                        
                        // The content file name
                        contentFileName = ParseXmlNodeAttribute(packageIdNode, "href", nsmgr);
                        
                        // Success requires all four values to be non-empty; a partly filled
                        // manifest still returns false, but the values that were found remain in
                        // the out parameters.
                        ret = !string.IsNullOrEmpty(vendorName) && !string.IsNullOrEmpty(bookListName) && !string.IsNullOrEmpty(productName) && !string.IsNullOrEmpty(contentFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any load or XPath failure is reported through error and the method returns false
                // instead of throwing.
                error = ex.Message;
            }
            
            return ret;
        }
        
        private static string ParseXmlNodeText(XmlNode vendorNameNode, string xPath, XmlNamespaceManager nsmgr)
        {
            var vendorDisplayNode = vendorNameNode.SelectSingleNode(string.Format("{0}[@version='4.0.0.0']/hms:localizedTable/hms:localizedStringGroup", xPath), nsmgr);
            
            if (vendorDisplayNode == null)
            {
                return string.Empty;
            }
            
            // InnerText joins the text of every descendant, so several localized strings in the
            // group come back as one string.
            return vendorDisplayNode.InnerText;
        }
        
        private static string ParseXmlNodeAttribute(XmlNode packageIdNode, string xPath, XmlNamespaceManager nsmgr)
        {
            // For example, xPath "href" becomes "hms:href[@version='1.0']"; the file name is then
            // taken from that element's url attribute, not from an href attribute.
            var packageNode = packageIdNode.SelectSingleNode(string.Format("hms:{0}[@version='1.0']", xPath), nsmgr);

            if (packageNode != null)
            {
                var fileNameAttribute = packageNode.Attributes["url"];
                if (fileNameAttribute == null)
                {
                    return string.Empty;
                }
                return fileNameAttribute.Value;
            }
            
            return string.Empty;
        }
    }
}
