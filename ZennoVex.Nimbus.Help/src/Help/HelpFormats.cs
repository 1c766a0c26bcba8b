/*
 * Combinable bit flags for help formats, where All sets Help1, Help2 and Help3.
 */
namespace ZennoVex.Nimbus.Help {
	
	using System;

	[Flags]
	public enum HelpFormats {
		None =	0,
		Help1 =	1 << 0,
		Help2 =	1 << 1,
		Help3 =	1 << 2,
		All =		Help1 | Help2 | Help3
	}
}
