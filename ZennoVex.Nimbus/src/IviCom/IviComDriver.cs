using System;
using System.Collections.Generic;
using System.Globalization;
using ZennoVex.Nimbus.Serialization;

namespace ZennoVex.Nimbus.IviCom {
	/// <summary>
	/// Represents an instrument driver.
	/// </summary>
	public sealed class IviComDriver : DriverBase {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="IviComDriver"/> class.
		/// </summary>
		public IviComDriver()
			: base() {
		}

		/// <summary>
		/// Gets the name of the project kind.
		/// </summary>
		/// <returns>
		/// Returns the name of the project kind.
		/// </returns>
		public override string ProjectKind {
			get { return "IviComDriver"; }
		}

		/// <summary>
		/// Loads the driver based on XML.
		/// </summary>
		/// <param name="xml">
		/// The xml.
		/// </param>
		public override DriverBase LoadFromXml(string xml) {
			IviComDriverXmlImporter importer = new IviComDriverXmlImporter();
			return importer.Import(xml);
		}

		/// <summary>
		/// Saves the driver to xml.
		/// </summary>
		/// <returns>
		/// Returns a string containing xml.
		/// </returns>
		public override string SaveToXml() {

			IviComDriverXmlExporter exporter = new IviComDriverXmlExporter();
			return exporter.Export(this);
		}

		/// <summary>
		/// Gets the software module name.
		/// </summary>
		/// <returns>
		/// Returns the software module name.
		/// </returns>
		/// <remarks>
		/// If the driver does not have an IVI-C model, the driver name is returned.
		/// </remarks>
		public override String SoftwareModuleName {
			get {
				// With no IVI-C model there is no library prefix to use, so the driver name is
				// used as the module name.
				if (this.IviC == null) {
					/* If no iviC, use Name. */
					return Name;
				}
				return this.IviC.Library.Prefix;
			}
		}

		/// <summary>
		/// Adds the standard errors to an enumeration of errors and updates the IviC settings.
		/// </summary>
		/// <param name="driver">
		/// The driver object.
		/// </param>
		/// <param name="errorEnum">
		/// The enumeration updated with correct values.
		/// </param>
		/// <param name="namePrefixUpper">
		/// Prefix for error names i.e. MYDRVR.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// <para>
		/// <paramref name="driver"/> is a null reference.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// <paramref name="errorEnum"/> is a null reference.
		/// </para>
		/// <para>
		/// -or-
		/// </para>
		/// <para>
		/// <paramref name="namePrefixUpper"/> is a null reference.
		/// </para>
		/// </exception>
		public static void AddStandardErrors(DriverBase driver, IviComEnum errorEnum, String namePrefixUpper) {

			if (driver == null) {
				throw new ArgumentNullException("driver");
			}

			if (errorEnum == null) {
				throw new ArgumentNullException("errorEnum");
			}

			if (namePrefixUpper == null) {
				throw new ArgumentNullException("namePrefixUpper");
			}

			// These members are collected separately so that only the three added here, not errors
			// already in the enum, get IVI-C twins below.
			List<IviComEnumMember> addedErrors = new List<IviComEnumMember>();

			IviComEnumMember errorMember;

			errorMember = new IviComEnumMember();
			// The upper-case prefix is put into each name format, so the names depend on the
			// caller's prefix; the members are added without checking for existing ones, so a
			// second call adds duplicates.
			errorMember.Name = String.Format(CultureInfo.InvariantCulture, Resources.StandardError1NameFormat, namePrefixUpper);
			errorMember.ErrorMessage = Resources.StandardError1Message;
			errorMember.HelpSummary = Resources.StandardError1HelpSummary;
			errorMember.ParentEnum = errorEnum;
			// All three use the same base code and the consecutive offsets 532, 533 and 534; the
			// IVI-C offset is later read back from this Value, so the two must convert back and
			// forth consistently.
			errorMember.Value = IviComEnumMember.ErrorCodeFromErrorCodeOffset(IviComTypeLibrary.SpecificDriverErrorCodeBase, 532);
			errorEnum.Members.Add(errorMember);
			addedErrors.Add(errorMember);

			errorMember = new IviComEnumMember();
			errorMember.Name = String.Format(CultureInfo.InvariantCulture, Resources.StandardError2NameFormat, namePrefixUpper);
			errorMember.ErrorMessage = Resources.StandardError2Message;
			errorMember.HelpSummary = Resources.StandardError2HelpSummary;
			errorMember.ParentEnum = errorEnum;
			errorMember.Value = IviComEnumMember.ErrorCodeFromErrorCodeOffset(IviComTypeLibrary.SpecificDriverErrorCodeBase, 533);
			errorEnum.Members.Add(errorMember);
			addedErrors.Add(errorMember);

			errorMember = new IviComEnumMember();
			errorMember.Name = String.Format(CultureInfo.InvariantCulture, Resources.StandardError3NameFormat, namePrefixUpper);
			errorMember.ErrorMessage = Resources.StandardError3Message;
			errorMember.HelpSummary = Resources.StandardError3HelpSummary;
			errorMember.ParentEnum = errorEnum;
			errorMember.Value = IviComEnumMember.ErrorCodeFromErrorCodeOffset(IviComTypeLibrary.SpecificDriverErrorCodeBase, 534);
			errorEnum.Members.Add(errorMember);
			addedErrors.Add(errorMember);

			/* ===== Update IVI-C ===== */
			if (driver.IviC != null) {
	
				/* Driver has an IVI-C model. Keep the IviC library errors in sync with the IviCom errors. */
				foreach (IviComEnumMember addedError in addedErrors) {
					// Each COM member and its IVI-C error point at each other, which lets later
					// edits to one be carried over to the other.
					addedError.IviCError = new ZennoVex.Nimbus.IviC.IviCError();
					addedError.IviCError.ParentLibrary = driver.IviC.Library;
					// The name is built from the COM member, so Name and Value have to be set
					// before this loop runs.
					addedError.IviCError.Name = ZennoVex.Nimbus.IviC.IviCError.GetSynchronizedName(addedError);
					// The offset is recovered from the full code rather than copied from the
					// literal, so the IVI-C side always matches whatever Value holds.
					addedError.IviCError.ErrorCodeOffset = IviComEnumMember.ErrorCodeOffsetFromErrorCode(addedError.Value);
					addedError.IviCError.ErrorMessage = addedError.ErrorMessage;
					addedError.IviCError.HelpSummary = addedError.HelpSummary;
					addedError.IviCError.IviComEnumMember = addedError;
					// If the driver has no IVI-C model this loop is skipped and the members keep a
					// null IviCError.
					driver.IviC.Library.Errors.Add(addedError.IviCError);
				}
			}
		}
	}
}
