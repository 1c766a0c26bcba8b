using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
	/// <summary>
	/// Represents the instrument command information for an enum member.
	/// </summary>
	[DebuggerDisplay(@"\{Name = {Name}, Command = {Command}, AdditionalResponseList = {AdditionalResponseList}, IgnoreCase = {IgnoreCase}}")]
	public class EnumMemberInstrumentCommandInfo : ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the EnumMemberInstrumentCommandInfo class.
		/// </summary>
		public EnumMemberInstrumentCommandInfo()
		{
			// All three strings start empty and their setters reject null, so readers never need a
			// null check.
			m_name = String.Empty;
			m_command = String.Empty;
			m_additionalResponseList = String.Empty;
		}

		/// <summary>
		/// Gets the name of the enum member.  This is the value shown in the &lt;Name&gt;
		/// element.  This name must be unique for a given enum plugin (it does not have
		/// to be unique across the entire system).
		/// </summary>
		public string Name
		{
			get { return m_name; }
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				m_name = value;
			}
		}
		private string m_name;

		/// <summary>
		/// Gets the beginning of the command that causes this enum value to be selected.
		///
		/// <para>Whatever string is shown in the &lt;InstrumentCommand&gt;
		/// element is used as the beginning of the command that the instrument class uses
		/// to control the instrument.  For example, in SCPI an enum in the VERTical group 
		/// that chooses DC or AC coupling might have an &lt;InstrumentCommand&gt; value like
		/// ":chan&lt;Channel Number&gt;:couple".  Then,
		/// setting the enum to AC or DC would cause an instrument command like
		/// ":chan1:couple dc" to be sent to the instrument.</para>
		///
		/// <para>This string may not be null.</para>
		/// </summary>
		public string Command
		{
			get { return m_command; }
			set
			{
				// An empty command is accepted. Only null is rejected.
				if (value == null) throw new ArgumentNullException("value");
				m_command = value;
			}
		}
		private string m_command;

		/// <summary>
		/// Gets a string containing a semicolon-separated list of the additional responses
		/// needed from the instrument to support this enum value.  This is shown in the 
		/// &lt;AdditionalResponseList&gt; element.
		///
		/// <para>For example, suppose the @ syntax is used as shorthand for
		/// ReadSuccess or WriteSuccess.  Then a Read enum with three values "1", "2", and "3"
		/// might have &lt;AdditionalResponseList&gt; values of "1@1", "2@2;3@3", and empty,
		/// respectively.  This means that the first value requires a response to be read
		/// whenever this value is written to the instrument (like "1@1"), the second
		/// value requires a response to be read after writes (like "2@2"; the DefaultIsQuery
		/// syntax is used in the Remote Interface Specification).
		/// The third one requires
		/// that no responses be consumed after a write (like "3" with no "@"), and the 
		/// fourth value requires that no response be consumed after a query (like "4@"
		/// with an empty piece, which can be written more briefly as just "4").</para>
		///
		/// <para>The order of the responses is significant.  You must expect to read the
		/// responses in the order given.  There's no way to indicate that the response order
		/// doesn't matter (but there's no reason why someone wouldn't want to).</para>
		/// </summary>
		public string AdditionalResponseList
		{
			get { return m_additionalResponseList; }
			set
			{
				// Empty is a valid value meaning no additional responses. The string is stored as
				// given, without splitting or trimming, so its order is whatever the caller wrote.
				if (value == null) throw new ArgumentNullException("value");
				m_additionalResponseList = value;
			}
		}
		private string m_additionalResponseList;

		/// <summary>
		/// Clones this object.
		/// </summary>
		/// <returns>the clone</returns>
		public object Clone()
		{
			// Shallow copy. The fields are only immutable strings, so the clone can be edited
			// independently.
			return this.MemberwiseClone();
		}
	}
}
