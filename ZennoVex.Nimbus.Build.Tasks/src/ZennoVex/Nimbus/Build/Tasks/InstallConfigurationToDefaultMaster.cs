using System;
using System.IO;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks {
	/// <summary>
	/// Installs the Nimbus runtime configuration store to the default master.
	/// </summary>
	public sealed class InstallConfigurationToDefaultMaster : NimbusBuildTask {
		#region Properties

		/// <summary>
		/// Required. The file path of the configuration store to import.
		/// </summary>
		[Required]
		public string ConfigStoreFilePath {
			get;
			set;
		}

		#endregion

		#region Task Members

		/// <summary>
		/// Runs the task.
		/// </summary>
		/// <returns>True if the task runs successfully, false otherwise.</returns>
		public override bool Execute() {
			// Any exception from the install is logged as a build error and turned into a false
			// result, so the build fails without the exception escaping to MSBuild.
			try {
				Log.LogMessage(MessageImportance.High,
					ShiftedTextInterner.ShiftCharsAndIntern("ᒻᓎᓐᓒᓜᓝᓎᓛᓒᓗᓐᒉᓍᓛᓒᓟᓎᓛᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒉᓒᓗᒉᒲᒿᒲᒉᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᒼᓝᓘᓛᓎᒗ"));

				// If the input file doesn't exist, log an error and exit.
				if(!File.Exists(ConfigStoreFilePath)) {
					Log.LogError(ShiftedTextInterner.ShiftCharsAndIntern("ᒬᓘᓞᓕᓍᒉᓗᓘᓝᒉᓏᓒᓗᓍᒉᓌᓘᓗᓏᓒᓐᒉᓜᓝᓘᓛᓎᒉᓁᒶᒵᒉᓏᓒᓕᓎᒉᒐᓤᒙᓦᒐᒗ"),
						ConfigStoreFilePath);
					return false;
				}

                // Reached only when the file exists at the moment of the check.
                ConfigStoreUtility.ConfigStoreUtility.InstallConfigurationToDefaultMaster(ConfigStoreFilePath);
				return true;
			}
			catch(Exception e) {
				Log.LogErrorFromException(e);
				return false;
			}
		}

		#endregion
	}
}
