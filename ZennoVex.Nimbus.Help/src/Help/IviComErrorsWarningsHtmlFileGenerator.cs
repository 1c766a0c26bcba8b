/*
 * Renders a driver's errors and warnings page from the members of each type library's
 * error-and-warning codes enum. Errors and warnings are gathered by two parallel method sets that
 * differ only in which member flag is tested and which template fragment is used. For each list,
 * referenced libraries accepted by IviComTypeLibrary.IsIviDriverTypeLib come first, then the other
 * referenced libraries, and the driver's own type library comes last.
 */
using System;
using System.Linq;
using System.Text;

using EvneVex.Utility;

using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Help
{
	public class IviComErrorsWarningsHtmlFileGenerator : IviComDriverHtmlFileGenerator
	{
		public IviComErrorsWarningsHtmlFileGenerator(IviComDriverHtmlTemplate template) : base(template)
		{
		}

		public string GetFileContent(DriverBase driver)
		{
			return (GetFileContent(driver, false));
		}

		public string GetFileContent(DriverBase driver, bool design)
		{
			if (driver == null) { throw new ArgumentNullException("driver"); }

			StringBuilder text = new StringBuilder(this.Template.IviComErrorsWarningsFileContent);

			ReplaceHeader(driver, text, design);
			ReplaceFooter(driver, text);
			text.Replace(@"@@DRIVER_NAME@@", driver.Name);
			text.Replace(@"@@ERRORS_LIST@@", GetErrors(driver));
			text.Replace(@"@@WARNINGS_LIST@@", GetWarnings(driver));

			return (text.ToString());
		}

		private string GetErrors(DriverBase driver)
		{
			StringBuilder buffer = new StringBuilder();

			// The referenced libraries are enumerated twice, once per filter, so the IVI driver
			// libraries come before the rest whatever order GetAllReferencedTypeLibraries returns
			// them in.
			foreach (var item in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
			{
				if (IviComTypeLibrary.IsIviDriverTypeLib(item))
				{
					buffer.Append(GetErrors(item));
				}
			}

			foreach (var item in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
			{
				if (!IviComTypeLibrary.IsIviDriverTypeLib(item))
				{
					buffer.Append(GetErrors(item));
				}
			}

			buffer.Append(GetErrors(driver.IviCom.TypeLib));

			return (buffer.ToString());
		}

		private string GetErrors(IviComTypeLibrary typeLib)
		{
			StringBuilder buffer = new StringBuilder();

			// A library without a codes enum adds nothing. Within one library, members are listed
			// in ascending Value order rather than declaration order.
			if (typeLib.ErrorAndWarningCodesEnum != null)
			{
				foreach (var item in typeLib.ErrorAndWarningCodesEnum.Members.ToArray().OrderBy(m => m.Value))
				{
					if (item.IsError)
					{
						buffer.AppendLine(GetError(item));
					}
				}
			}

			return (buffer.ToString());
		}

		private string GetError(IviComEnumMember member)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComErrorsWarningsError);

			buffer.Replace(@"@@ERROR_NAME@@", member.Name);
			// Value is turned into a hex string first, and a string ignores the X format, so the
			// result is "0x" followed by those digits, e.g. 255 gives "0xFF".
			buffer.Replace(@"@@ERROR_VALUE_HEX@@", string.Format(@"0x{0:X}", member.Value.ToString("X")));
			buffer.Replace(@"@@ERROR_VALUE@@", string.Format(@"{0}", member.Value.ToString()));
			buffer.Replace(@"@@ERROR_DESCRIPTION@@", member.ErrorMessage.TextToHtmlAttribute());

			return (buffer.ToString());
		}

		private string GetWarnings(DriverBase driver)
		{
			StringBuilder buffer = new StringBuilder();

			foreach (var item in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
			{
				if (IviComTypeLibrary.IsIviDriverTypeLib(item))
				{
					buffer.Append(GetWarnings(item));
				}
			}

			foreach (var item in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
			{
				if (!IviComTypeLibrary.IsIviDriverTypeLib(item))
				{
					buffer.Append(GetWarnings(item));
				}
			}

			buffer.Append(GetWarnings(driver.IviCom.TypeLib));

			return (buffer.ToString());
		}

		private string GetWarnings(IviComTypeLibrary typeLib)
		{
			StringBuilder buffer = new StringBuilder();

			if (typeLib.ErrorAndWarningCodesEnum != null)
			{
				foreach (var item in typeLib.ErrorAndWarningCodesEnum.Members.ToArray().OrderBy(m => m.Value))
				{
					// A member appears here only when IsWarning is set; the error list tests
					// IsError over the same members instead.
					if (item.IsWarning)
					{
						buffer.AppendLine(GetWarning(item));
					}
				}
			}

			return (buffer.ToString());
		}

		private string GetWarning(IviComEnumMember member)
		{
			StringBuilder buffer = new StringBuilder(this.Template.IviComErrorsWarningsWarning);

			buffer.Replace(@"@@WARNING_NAME@@", member.Name);
			// Values are formatted the same way as error values, so 255 gives "0xFF" and "255".
			buffer.Replace(@"@@WARNING_VALUE_HEX@@", string.Format(@"0x{0:X}", member.Value.ToString("X")));
			buffer.Replace(@"@@WARNING_VALUE@@", string.Format(@"{0}", member.Value.ToString()));
			buffer.Replace(@"@@WARNING_DESCRIPTION@@", member.ErrorMessage.TextToHtmlAttribute());

			return (buffer.ToString());
		}
	}
}
