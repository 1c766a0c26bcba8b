/*
 * Builds XML from the config store contract of the assembly at InputAssemblyPath and writes it to
 * ConfigStoreFilePath, replacing any existing file.
 */
using System.IO;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.Build.Tasks
{
	public sealed class GenerateConfigStoreFile : NimbusBuildTask
	{
		[Required]
		public string InputAssemblyPath { get; set; }

		[Required]
		public string ConfigStoreFilePath { get; set; }

		public override bool Execute ()
		{
			Log.LogMessage ("Generating config store file ...");

			// Process the assembly and create the ConfigStore file
			//
			var generator = new ConfigStoreGenerator (new AssemblyInput (InputAssemblyPath));
			var text = generator.GenerateXmlFromConfigStoreContract ();

			File.WriteAllText (ConfigStoreFilePath, text);
			
			// Returns true whenever generation and writing finish; exceptions from either step are
			// not caught here.
			return true;
		}
	}
}
