#region Using Directives

using System;
using System.IO;
using System.Text;

using EvneVex.Utility;

#endregion

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    ///   Generates the "root" ToC (.hhc) file content.
    /// </summary>
    /// <remarks>
    ///   This class generates the root ToC for acquiring the content an IVI-Net
    ///   driver help file (.hhc).
    /// </remarks>
    public class IviNetDriverTocRootGenerator : IviNetDriverHtmlFileGenerator
    {
        /// <summary>
        ///   Instantiate a file generator using the specified template.
        /// </summary>
        /// <param name="template">
        ///   The template to use when generating file content.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///   The <paramref name="template" /> argument is <see langword="null" />.
        /// </exception>
        public IviNetDriverTocRootGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {
            // Generated once per instance in "N" form (32 hex digits, no hyphens). Every page
            // built by this generator shares it.
            this.TocRootNodeId = Guid.NewGuid().ToString("N");
        }

        public string GetTocRootFileContent(string name, DriverBase driver)
        {
            // An empty name is rejected the same way as null.
            if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (driver == null) throw new ArgumentNullException("driver");
            StringBuilder sb = new StringBuilder(Template.GetHtmlFileContent(name));
            // Runs before the header and footer are inserted, so a node-id placeholder brought in
            // by them is left unreplaced. The driver tags below run afterwards and do reach header
            // and footer text.
            sb.Replace("??c11f9a49-f1c1-4ace-8d5d-75ffb88941ff??", this.TocRootNodeId);
            ReplaceHeader(driver, sb);
            ReplaceFooter(driver, sb);
            ReplaceTagsInTocRoot(driver, sb);
            return sb.ToString();
        }

        public string TocRootNodeId
        {
            get;
            private set;
        }

        /// <summary>
        /// StringBuilder.Replace treats a null value as empty, so a missing driver field removes
        /// its placeholder.
        /// </summary>
        private void ReplaceTagsInTocRoot(DriverBase driver, StringBuilder sb)
        {
            // Driver software copyright
            //
            sb.Replace("??nimbus:copyright/??", driver.Copyright);

            // Driver software name
            //
            sb.Replace("??nimbus:driver-name/??", driver.Name);

            // IVI class compliance
            //
            sb.Replace("??nimbus:ivi-class-name/??", string.Empty);

            // Driver assembly file name
            //
            sb.Replace("??nimbus:file-specification/??", Path.GetFileNameWithoutExtension(driver.IviNet.Assembly.FileName));

            // Driver software namespace.
            //
            sb.Replace("??nimbus:driver-namespace/??", driver.IviNet.Assembly.DefaultNamespace);

            // Driver software vendor
            //
            sb.Replace("??nimbus:driver-vendor/??", driver.Vendor);

            // Driver software description
            //
            sb.Replace("??nimbus:driver-description/??", driver.IviNet.Description);

            // Driver software prefix
            //
            sb.Replace("??nimbus:driver-prefix/??", driver.Name);

            // Driver software default instrument model name
            //
            sb.Replace("??nimbus:driver-instrument-model/??", driver.DefaultInstrumentModel);

            // Driver software version (major.minor)
            //
            sb.Replace("??nimbus:driver-2-part-version/??", String.Format("{0}.{1}", driver.IviNet.Version.Major, driver.IviNet.Version.Minor));

            // Driver software version (major.minor.build)
            //
            sb.Replace("??nimbus:driver-3-part-version/??", String.Format("{0}.{1}.{2}", driver.IviNet.Version.Major, driver.IviNet.Version.Minor, driver.IviNet.Version.Build));

            // Driver software version (major.minor.build.revision)
            //
            sb.Replace("??nimbus:driver-4-part-version/??", String.Format("{0}.{1}.{2}.{3}", driver.IviNet.Version.Major, driver.IviNet.Version.Minor, driver.IviNet.Version.Build, driver.IviNet.Version.Revision));

            // Driver software version (major)
            //
            sb.Replace("??nimbus:driver-version-major/??", driver.IviNet.Version.Major.ToString());

            // Driver software version (minor)
            //
            sb.Replace("??nimbus:driver-version-minor/??", driver.IviNet.Version.Minor.ToString());

            // Supported instrument models
            //
            sb.Replace("??nimbus:supported-instrument-models/??", driver.SupportedModels.Replace("\x0a", "\x0a<br>"));
        }
    }
}
