using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Build.Framework;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace ZennoVex.Nimbus.Build.Tasks
{
	public class CompileHelp2x : NimbusBuildTask
	{
		private int WarningsLogged { get; set; }
		private int ErrorsLogged { get; set; }

		[Required]
		public string HelpCollectionDefinitionPath { get; set; }

		public string IgnoreErrors { get; set; }
		private string[] ErrorsToIgnore { get; set; }

		public string IgnoreWarnings { get; set; }
		private string[] WarningsToIgnore { get; set; }

		public override bool Execute()
		{
			// reset counters
			//
			WarningsLogged = 0;
			ErrorsLogged = 0;

			// guarantee referential transparency by storing the current directory
			//
			var currentDirectory = Environment.CurrentDirectory;
			
			try
			{
				// detect any license problems
				//
				ValidateLicense ();

				// Get the name of the HelpContentSetFile.  We can just strip the .HxC extension off
				// the to get the name of the help content set file.
				//
				var helpContentSetFilePath = Path.GetFileNameWithoutExtension (HelpCollectionDefinitionPath) + ".HxC";

				// ... need to set the CWD to guarantee that potentially referenced files by charset and path are in check ...
				//
				Environment.CurrentDirectory = Path.GetDirectoryName (HelpCollectionDefinitionPath);

				// setup the parameters for the compilation ...
				//
				var startInfo = new ProcessStartInfo
				{
					FileName = HelpCompilerPath,
					Arguments = string.Format ("/s \"{0}\" /mc \"{1}\"", Path.GetFileName (HelpCollectionDefinitionPath), helpContentSetFilePath),
					CreateNoWindow = true,
					RedirectStandardOutput = false,
					UseShellExecute = false,
				};

				// log warnings and errors to be ignored
				//
				if (!string.IsNullOrEmpty (IgnoreWarnings))
				{
					Log.LogMessage ("Warnings to ignore: {0}", IgnoreWarnings);
					// Empty entries such as those from "a,,b" or a trailing comma are removed.
					WarningsToIgnore = IgnoreWarnings.Split (new[] {','}, StringSplitOptions.RemoveEmptyEntries);
				}
				else
				{
					WarningsToIgnore = new string[0];
				}

				if (!string.IsNullOrEmpty (IgnoreErrors))
				{
					Log.LogMessage ("Errors to ignore: {0}", IgnoreErrors);
					ErrorsToIgnore = IgnoreErrors.Split (new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				}
				else
				{
					ErrorsToIgnore = new string[0];
				}
				
				// log the compiled file
				//
				Log.LogMessage ("{0} {1}", startInfo.FileName, startInfo.Arguments);

				using (StartStopwatch ())
				{
					// run the compiler
					//
					using (var compilerProcess = Process.Start (startInfo))
					{
						compilerProcess.WaitForExit ();
						// The compiler's console output is not redirected; its log is read from
						// the file named by the /mc argument, resolved against the changed working
						// directory.
						LogCompilerOutput (File.ReadAllText (helpContentSetFilePath));
					}
				}

				// evaluate result
				//
				return ErrorsLogged == 0;
			}
			catch (Exception ex)
			{
				// Any failure, including a missing log file, becomes a single build error and a
				// false result.
				Log.LogErrorFromException (ex, true, true, "NIMBUS WRAPPER");
				return false;
			}
			finally
			{
				// restore environment
				//
				Environment.CurrentDirectory = currentDirectory;
			}
		}

		private void LogCompilerOutput (string compilerOutput)
		{
			// Groups are looked up by name below; this pattern defines no "file" group, so the
			// lookup yields an unsuccessful group and the path stays empty unless the pattern
			// gains one.
			var find_summary = new Regex (@"COMPILATION ABORTED^[0-9]+ Warning\(s\), ^[0-9]+ Error\(s\), ^Content file size: ([0-9]+) bytes", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			// The pattern expects lines such as "HXC1234 : warning text file.htm (12, 5)"; code
			// and text are taken greedily, so file is only the last space-free token before the
			// parenthesis.
			var find_warnings = new Regex (@"(?<code>.*)\s:\swarning\s(?<text>.*)\s(?<file>.*)\s\((?<line>[0-9]+),\s(?<column>[0-9]+)\)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			var find_errors = new Regex (@"(?<code>.*)\s:\serror\s(?<text>.*)\s(?<file>.*)\s\((?<line>[0-9]+),\s(?<column>[0-9]+)\)", RegexOptions.IgnoreCase | RegexOptions.Multiline);

			var summaryMatch = find_summary.Match (compilerOutput);
			var helpContentSetFilePath = string.Empty;
			if ((summaryMatch != null) && (summaryMatch.Success) && (summaryMatch.Groups ["file"] != null))
			{
				helpContentSetFilePath = summaryMatch.Groups ["file"].Value;
			}

			foreach (Match match in find_warnings.Matches (compilerOutput))
			{
				LogWarningOrError (false, match);
			}

			foreach (Match match in find_errors.Matches (compilerOutput))
			{
				LogWarningOrError (true, match);
			}

			if ((!string.IsNullOrEmpty (helpContentSetFilePath)) && (File.Exists (helpContentSetFilePath)))
			{
				Log.LogMessage ("Output Help 2 content set file: {0}", helpContentSetFilePath);		
			}
		}

		private void LogWarningOrError (bool isError, Match match)
		{
			// A failed "code" or "text" group means the output no longer fits the pattern, so the
			// entry is dropped rather than logged with empty fields.
			if ((!match.Success)
				|| (match.Groups ["code"] == null) || (!match.Groups ["code"].Success)
				|| (match.Groups ["text"] == null) || (!match.Groups ["text"].Success))
			{
				// safety guard against expression & compiler contract changes
				//
				return;
			}

			// return warning or error details ...
			//
			var code = match.Groups ["code"].Value;
			var text = match.Groups ["text"].Value;

			if (isError)
			{
				// Codes are compared whole and ignoring case, so the ignore list needs exact codes
				// with no spaces after the commas.
				if (ErrorsToIgnore.Any (item => string.Equals (item, code, StringComparison.OrdinalIgnoreCase)))
				{
					// ignore this error code
					//
					return;
				}
			}
			else
			{
				if (WarningsToIgnore.Any (item => string.Equals (item, code, StringComparison.OrdinalIgnoreCase)))
				{
					// ignore this warning code
					//
					return;
				}
			}

			if (match.Groups ["file"].Success && match.Groups ["line"].Success && match.Groups ["column"].Success)
			{
				// handle case when sufficent information is given to generate an exact source line location indicator ...
				//
				var file = match.Groups ["file"].Value;
				var lines = match.Groups ["line"].Value;
				var columns = match.Groups ["column"].Value;
				if (!string.IsNullOrEmpty (code) && !string.IsNullOrEmpty (file) && !string.IsNullOrEmpty (lines) && !string.IsNullOrEmpty (columns))
				{
					try
					{
						// An overflowing or non-numeric line or column throws here and falls
						// through to the location-less message below.
						var line = int.Parse (lines);
						var column = int.Parse (columns);

						if (isError)
						{
							Log.LogError (string.Empty, code, string.Empty, file.Replace ('/', '\\'), line, column, line, column, text);
							// Only errors that reach the log are counted, so ignored error codes
							// cannot fail the build.
							++ErrorsLogged;
						}
						else
						{
							Log.LogWarning (string.Empty, code, string.Empty, file.Replace ('/', '\\'), line, column, line, column, text);
							++WarningsLogged;
						}
						return;
					}
					catch
					{
						// fall back on the untagged error message
						//
					}
				}
			}

			// handle default case when just the type and text of error/warning was returned ...
			//
			if (isError)
			{
				Log.LogError ("Help 2.0 Compiler (ERR {0}): {1}", code, text);
				++ErrorsLogged;
			}
			else
			{
				Log.LogWarning ("Help 2.0 Compiler (WRN {0}): {1}", code, text);
				++WarningsLogged;
			}
		}
		private string HelpCompilerPath
		{
			get
			{
				var rc = Help20CompilerDir;
				// An empty path means the compiler was not found; it passes through unchanged and
				// the process start then fails into the catch below.
				if (rc.Length > 0)
				{
					rc = Path.Combine (rc, "hxcomp.exe");
				}
				return rc;
			}
		}

		public static string Help20CompilerDir
		{
			get
			{
				var rc = Help20CompilerServicesPath;
				if (rc.Length > 0)
				{
					rc = Path.GetDirectoryName (rc);
				}
				return rc;
			}
		}

		private static string Help20CompilerServicesPath
		{
			get
			{
				var rc = string.Empty;
				// The 32-bit registry view is read regardless of the build process's bitness.
				using (var classesRootKey = RegistryKey.OpenBaseKey (RegistryHive.ClassesRoot, RegistryView.Registry32))
				{
					using (var key = classesRootKey.OpenSubKey (@"CLSID\{1EDAA7C2-09BC-11D3-9E56-00A0C9B4D11D}\LocalServer32"))
					{
						if (key != null)
						{
							// The registered server path may be quoted; quotes are trimmed before
							// its directory is taken.
							rc = FileUtil.TrimQuotes ((string)key.GetValue (string.Empty));
						}					
					}
				}

				return rc;
			}
		}
	
	}
}
