/*
 * Reads build-environment settings from HKEY_LOCAL_MACHINE. The root key is SOFTWARE\Build
 * Environment. Option values live under a subkey whose relative path is itself stored in the root
 * key's OptionSubkeyPath value, so reading an option first reads that string and then reopens the
 * root. Missing keys or values fall back to an empty string or 0. Every call opens and disposes
 * its keys afresh, with nothing cached.
 */
using System;
using Microsoft.Win32;



namespace ZennoVex.Utility
{
	public static class RegistryInfo
	{
		public static string CompanyName
		{
			get
			{
				var companyName = string.Empty;
				using (var subKey = Registry.LocalMachine.OpenSubKey (@"SOFTWARE\Build Environment"))
				{
					if (subKey != null)
						companyName = (string) subKey.GetValue ("CompanyName", string.Empty);
				}
				return companyName;
			}
		}

		public static string ProcessorArchitecture
		{
			get
			{
				var processorArchitecture = string.Empty;

				// Reads the Identifier string of the first processor entry.
				using (var subKey = Registry.LocalMachine.OpenSubKey (@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
				{
					if (subKey != null)
						processorArchitecture = (string) subKey.GetValue ("Identifier");
				}

				return processorArchitecture;
			}
		}

		public static bool Is64BitWindows
		{
			// True when the identifier contains "64"; an identifier such as "x86 Family 6" gives
			// false.
			get { return ProcessorArchitecture.Contains ("64"); }
		}

		public static bool IsOptionEnabled (string option)
		{
			// A missing key or value reads as 0, so an unset option counts as disabled.
			return GetIntegerValue (option) != 0;
		}

		private static RegistryKey OpenRootRegistryKey ()
		{
			return Registry.LocalMachine.OpenSubKey (@"SOFTWARE\Build Environment");
		}

		internal static string GetStringValue (string name)
		{
			string value = string.Empty;;
			using (RegistryKey subKey = OpenRootRegistryKey ())
			{
				if (subKey != null)
					value = (string) subKey.GetValue (name, string.Empty);
			}
			return value;
		}

		private static RegistryKey OpenOptionRegistryKey ()
		{
			RegistryKey subKey = null;
			// This opens the root key once here, inside GetStringValue, and again below.
			string optionSubkeyPath = GetStringValue ("OptionSubkeyPath");
			using (RegistryKey rootKey = OpenRootRegistryKey ())
			{
				if (rootKey != null)
					subKey = rootKey.OpenSubKey (optionSubkeyPath);
			}
			// The caller owns the returned key and must dispose it; both callers do so with using
			// blocks.
			return subKey;
		}

		internal static string GetOptionStringValue (string name)
		{
			string value = string.Empty;
			using (RegistryKey subKey = OpenOptionRegistryKey ())
			{
				if (subKey != null)
					value = (string) subKey.GetValue (name, string.Empty);
			}
			return value;
		}

		internal static int GetIntegerValue (string option)
		{
			int value = 0;
			using (RegistryKey subKey = OpenOptionRegistryKey ())
			{
				if (subKey != null)
					value = (int) subKey.GetValue (option, 0);
			}
			return value;
		}
	}
}
