/*
 * Builds the HTML for a table-of-contents root page from a named template. It stamps in a node ID
 * that stays fixed for the life of the generator, then fills in driver-specific tokens.
 * GetTocRootFileContent substitutes the header and footer before calling ReplaceInstallationFiles,
 * so driver tokens inside any text those steps inserted are filled as well.
 */
using System;
using System.IO;
using System.Text;

using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
{
	public class IviComDriverTocRootGenerator : IviComDriverHtmlFileGenerator
	{
		private string tocRootNodeId;
		
		/// <summary>
		/// Each instance makes a fresh GUID in "D" form (32 hex digits grouped 8-4-4-4-12 with
		/// hyphens), so every page from this generator shares one ID and a second generator gets a
		/// different one.
		/// </summary>
		public IviComDriverTocRootGenerator(IviComDriverHtmlTemplate template) : base(template)
		{
			TocRootNodeId = Guid.NewGuid().ToString("D");
		}

		public string GetTocRootFileContent(string name, DriverBase driver)
		{
			// An empty name is rejected with ArgumentNullException, the same as a null one.
			if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
			if (driver == null) { throw new ArgumentNullException("driver"); }

			StringBuilder text = new StringBuilder(Template.GetHtmlFileContent(name));
			text.Replace(@"@@TOC_ROOT_NODE_ID@@", TocRootNodeId);
			ReplaceHeader(driver, text);
			ReplaceFooter(driver, text);
			ReplaceInstallationFiles(driver, text);

			return text.ToString();
		}

		public string TocRootNodeId
		{
			get
			{
				return (tocRootNodeId);
			}

			private set
			{
				tocRootNodeId = value;
			}
		}

		private void ReplaceInstallationFiles(DriverBase driver, StringBuilder text)
		{
			if (driver.IviC != null)
			{
				// The installation-files fragment goes in before the prefix tokens are replaced,
				// so any prefix tokens it carries also receive the library prefix. Without an IviC
				// part the fragment is empty and prefix tokens are left untouched.
				text.Replace("@@INSTALL_IVIC_HEADER2@@", "Revision Information");
				text.Replace("@@INSTALL_IVIC_FILES@@", Template.InstallationIviCFiles);
				text.Replace("@@IVIC_PREFIX@@", driver.IviC.Library.Prefix);
				text.Replace("@@IVIC_PREFIX_UPPER@@", driver.IviC.Library.Prefix.ToUpper());
				text.Replace("@@IVIC_PREFIX_LOWER@@", driver.IviC.Library.Prefix.ToLower());
			}
			else
			{
				text.Replace("@@INSTALL_IVIC_HEADER2@@", "Revision Information");
				text.Replace("@@INSTALL_IVIC_FILES@@", string.Empty);
			}

			text.Replace(@"@@COPYRIGHT@@", driver.Copyright);
			text.Replace(@"@@DRIVER_NAME@@", driver.Name);
			text.Replace(@"@@IVI_COM_ASM_NAME_NO_EXT@@", Path.GetFileNameWithoutExtension(driver.IviCom.TypeLib.AssemblyFileName));
			text.Replace(@"@@IVI_COM_TYPE_LIB_NAME_NO_EXT@@", Path.GetFileNameWithoutExtension(driver.IviCom.TypeLib.FileName));
			text.Replace(@"@@IVI_COM_NAMESPACE@@", driver.IviCom.TypeLib.Namespace);
			text.Replace(@"@@VENDOR@@", driver.Vendor);
			text.Replace(@"@@DESCRIPTION@@", driver.IviCom.Description);
			text.Replace(@"@@DRIVER_NAME_HTML@@", driver.Name);
			text.Replace(@"@@DEFAULT_INSTRUMENT_MODEL@@", driver.DefaultInstrumentModel);
			text.Replace(@"@@VERSION_MAJOR_MINOR@@", string.Format("{0}.{1}", driver.IviCom.Version.Major, driver.IviCom.Version.Minor));
			text.Replace(@"@@VERSION_MAJOR_MINOR_BUILD@@", string.Format("{0}.{1}.{2}", driver.IviCom.Version.Major, driver.IviCom.Version.Minor, driver.IviCom.Version.Build));
			text.Replace(@"@@VERSION_MAJOR_MINOR_BUILD_REVISION@@", string.Format("{0}.{1}.{2}.{3}", driver.IviCom.Version.Major, driver.IviCom.Version.Minor, driver.IviCom.Version.Build, driver.IviCom.Version.Revision));
			text.Replace(@"@@VERSION_MAJOR@@", driver.IviCom.Version.Major.ToString());
			text.Replace(@"@@VERSION_MINOR@@", driver.IviCom.Version.Minor.ToString());
			// Each newline gains a following HTML break, e.g. "A\nB" becomes "A\n<br />B".
			text.Replace(@"@@SUPPORTED_MODELS@@", driver.SupportedModels.Replace("\n", "\n<br />"));
		}
	}
}
