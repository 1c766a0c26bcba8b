namespace ZennoVex.Nimbus.VisaNet {
	using System.Text;
	using System.Text.RegularExpressions;

	#pragma warning disable 1591

	/// <summary>
	/// Something that looks like '%hby' in the format string.
	/// </summary>
	/// <remarks>
	/// Supported only for backward compatibility. Use large blocks in standard format instead.
	/// </remarks>
	public class ScanfRawBinaryToken : ScanfBinaryToken {
		public ScanfRawBinaryToken(Match match) : base(ScanfTokenType.RawBinary, match) {
		}

		public override string ToSpecifier() {
			StringBuilder builder = new StringBuilder();
			builder.Append('%');
			if (this.SuppressAssignment) { builder.Append('*'); }
			// A variable length is written as '#'; a fixed length that is not negative is written
			// as digits, and otherwise nothing is written.
			if (this.LengthIsVariable) {
				builder.Append('#');
			} else if (this.Length >= 0) {
				builder.Append(this.Length);
			}

			// Only little-endian is written, so big-endian and the default both round-trip as no
			// byte order text.
			if (this.ByteOrder == VisaNet.ByteOrder.LittleEndian) { builder.Append("#bLE"); }

			if (!this.SizeModifierIsUnspecified) {
				builder.Append(this.SizeModifier);
			}
			builder.Append('y');
			return builder.ToString();
		}
	}

	#pragma warning restore 1591
}
