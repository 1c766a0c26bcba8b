/*
 * Builds the HTML help page that lists a C library's errors and warnings by filling placeholders
 * in the template's page text. GetFileContent validates its inputs and lets the base class fill
 * the header and footer. It then substitutes the prefix variants and finally expands the error and
 * warning lists. Each entry is rendered from its own template fragment, entries are sorted by
 * code, and excluded entries are dropped.
 */
using System;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help
{
	public class IviCErrorsWarningsHtmlFileGenerator: IviCDriverHtmlFileGenerator
	{
		public IviCErrorsWarningsHtmlFileGenerator(IviCDriverHtmlTemplate template): base(template)
		{
		}

		/// <summary>
		/// Same as the three-argument overload with design set to false; design is passed only to
		/// ReplaceHeader.
		/// </summary>
		public string GetFileContent(IviCLibrary library, DriverBase driver)
		{
			return this.GetFileContent(library, driver, false);
		}

		public string GetFileContent(IviCLibrary library, DriverBase driver, bool design)
		{
			#region Validate arguments

			if (null == library)
			{
				throw new ArgumentNullException("library");
			}

			if (null == driver)
			{
				throw new ArgumentNullException("driver");
			}

			#endregion

			var content = new StringBuilder(this.Template.IviCErrorsWarningsFileContent);

			this.ReplaceHeader(driver, content, design);
			this.ReplaceFooter(driver, content);

			// The entities render as literal angle brackets in the page, so prefix "ab" shows as
			// ab_<functionname>.
			content.Replace("%%PrefixApiFunctionUniformFormat%%", library.Prefix + @"_&lt;functionname&gt;");
			content.Replace("%%PrefixApiFunctionSpecificFormat%%", library.Prefix + @"_&lt;Function Name&gt;");

			content.Replace("%%Prefix%%", library.Prefix);
			content.Replace("%%UPREFIX%%", library.Prefix.ToUpper());
			content.Replace("%%lprefix%%", library.Prefix.ToLower());

			// The lists go in last, so any placeholder-like text inside names or messages is not
			// rewritten by the prefix replacements above.
			content.Replace(@"%%ERRORS%%", this.GetErrors(library));
			content.Replace(@"%%WARNINGS%%", this.GetWarnings(library));

			return content.ToString();
		}

		private string GetErrors(IviCLibrary library)
		{
			var result = new StringBuilder();

			// Sorting happens before filtering, and an empty or fully excluded list yields an
			// empty string in place of the placeholder.
			foreach (var error in library.Errors.OrderBy(e => e.ErrorCode).ToArray().Where(e => !e.Excluded))
			{
				result.AppendLine(this.GetError(error));
			}

			return result.ToString();
		}

		private string GetError(IviCError error)
		{
			var result = new StringBuilder(this.Template.IviCErrorsWarningsError);

			result.Replace("%%PrefixedErrorName%%", error.PrefixedName);
			// Casting to int makes a negative code print as eight hex digits of its two's
			// complement: -1 gives 0xFFFFFFFF while the decimal value below stays -1.
			result.Replace("%%ErrorHexValue%%", string.Format("0x{0}", ((int) error.ErrorCode).ToString("X")));
			result.Replace("%%ErrorValue%%", string.Format("{0}", ((int) error.ErrorCode).ToString()));
			result.Replace("%%ErrorDescription%%", StringUtility.TextToHtmlAttribute(error.ErrorMessage));

			return result.ToString();
		}

		private string GetWarnings(IviCLibrary library)
		{
			var result = new StringBuilder();

			foreach (var warning in library.Warnings.OrderBy(e => e.WarningCode).ToArray().Where(e => !e.Excluded))
			{
				result.AppendLine(this.GetWarning(warning));
			}

			return result.ToString();
		}

		private string GetWarning(IviCWarning warning)
		{
			var result = new StringBuilder(this.Template.IviCErrorsWarningsWarning);

			result.Replace("%%PrefixedWarningName%%", warning.PrefixedName);
			result.Replace("%%WarningHexValue%%", string.Format("0x{0}", ((int) warning.WarningCode).ToString("X")));
			result.Replace("%%WarningValue%%", string.Format("{0}", ((int) warning.WarningCode).ToString()));
			result.Replace("%%WarningDescription%%", StringUtility.TextToHtmlAttribute(warning.Message));

			return result.ToString();
		}
	}
}
