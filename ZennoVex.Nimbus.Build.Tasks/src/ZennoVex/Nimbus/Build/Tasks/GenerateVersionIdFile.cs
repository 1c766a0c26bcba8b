using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Microsoft.Build.Framework;
using Microsoft.Cci;
using Microsoft.Cci.PeReader;
using ZennoVex.Nimbus.Build.Tasks.Properties;
using ZennoVex.Utility;
// ReSharper disable AssignNullToNotNullAttribute
// ReSharper disable PossibleNullReferenceException

namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// Builds a resource-only native DLL whose version resource mirrors the version and descriptive
    /// attributes of a managed assembly, using the resource compiler and linker.
    /// </summary>
    public sealed class GenerateVersionIdFile : NimbusBuildTask
    {
        #region MSBuild Task Parameters

        [Required]
        public string InputAssemblyPath { get; set; }

        [Required]
        public string OutputFilePath { get; set; }

        [Required]
        public string ResourceCompilerPath { get; set; }

        [Required]
        public string ResourceCompilerIncludePath { get; set; }

        [Required]
        public string LinkerPath { get; set; }

        [Required]
        public string WorkingDirectory { get; set; }

        #endregion

        /// <exception cref="FileNotFoundException">
        /// Thrown if the <see cref="ResourceCompilerPath"/> or the <see cref="LinkerPath"/> do not exist.
        /// </exception>
        public override bool Execute()
        {
            // Validate the paths to the Visual C++ tools
            if (!File.Exists(ResourceCompilerPath))
                throw new FileNotFoundException(string.Format(Resources.Error_VcToolNotFound, ResourceCompilerPath));

            // Missing tools throw instead of logging, so the failure appears as an exception in
            // the build, not as a logged error.
            if (!File.Exists(LinkerPath))
                throw new FileNotFoundException(string.Format(Resources.Error_VcToolNotFound, LinkerPath));

            // Trim directory separators from end of paths
            var inputAssemblyPath = InputAssemblyPath.TrimEnd(Path.DirectorySeparatorChar);
            // A trailing separator is trimmed so that quoting a path as "dir\" cannot make the
            // closing quote read as escaped on the tool command lines.
            var resourceCompilerPath = ResourceCompilerPath.TrimEnd(Path.DirectorySeparatorChar);
            var linkerPath = LinkerPath.TrimEnd(Path.DirectorySeparatorChar);
            var outputFilePath = OutputFilePath.TrimEnd(Path.DirectorySeparatorChar);
            var workingDirectory = WorkingDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var includePath = ResourceCompilerIncludePath.TrimEnd(Path.DirectorySeparatorChar);

            // Make a list of temp files so we can delete them later
            var tempFiles = new List<string>();

            // Every temp file is added to tempFiles before the step that may create it, so the
            // finally block cleans up even when a tool fails midway.
            try
            {
                #region Build file content for resource text file
                var sb = new StringBuilder(IviVersionIdFileTemplate.FileText);

                string rcFilePath;
                string resFilePath;
                string output;

                // The host is disposed once all attribute values are read; nothing after this
                // block touches the loaded assembly.
                using (var host = new DefaultHost())
                {
                    var inputAssembly = host.LoadUnitFrom(inputAssemblyPath) as IAssembly;
                    Debug.Assert(inputAssembly != null);

                    // ReSharper disable once PossibleNullReferenceException
                    var fileVersion = GetFileVersion(inputAssembly);

                    /* do replacements in an arbitrary order; it does not matter since none of the template variables overlap */
                    sb.Replace(@"@FILEMAJORVERSION@", fileVersion.Major.ToString());
                    sb.Replace(@"@FILEMINORVERSION@", fileVersion.Minor.ToString());
                    sb.Replace(@"@FILEBUILDVERSION@", fileVersion.Build.ToString());
                    // The revision part of the version fills the @VERSIONCODE@ slot.
                    sb.Replace(@"@VERSIONCODE@", fileVersion.Revision.ToString());
                    sb.Replace(@"@COMPANYNAME@", GetCompany(inputAssembly));
                    sb.Replace(@"@PRODUCTNAME@", GetProduct(inputAssembly));
                    sb.Replace(@"@COMMENTS@", GetCopyright(inputAssembly));
                    sb.Replace(@"@LEGALTRADEMARKS@", GetTrademark(inputAssembly));

                    var fileName = Path.GetFileName(inputAssemblyPath);
                    sb.Replace(@"@ORIGINALFILENAME@", fileName);
                    // Original and internal names both come from the input file name, for example
                    // "Driver.dll".
                    sb.Replace(@"@INTERNALNAME@", fileName);
                    sb.Replace(@"@FILEDESCRIPTION@", GetDescription(inputAssembly));
                }
                #endregion

                #region Save the resource text to file
                // GetTempFileName creates the file itself, so it exists before the write and must
                // always be deleted.
                rcFilePath = Path.GetTempFileName();
                tempFiles.Add(rcFilePath);
                File.WriteAllText(rcFilePath, sb.ToString());
                #endregion

                #region Compile the VC .res file
                // The .res path sits next to the temp .rc file with only the extension changed;
                // the compiler writes it there through /fo.
                resFilePath = Path.ChangeExtension(rcFilePath, @"res");
                tempFiles.Add(resFilePath);

                var processRetCode = RunProgram(resourceCompilerPath,
                        GetResourceCompilerCommandLine(rcFilePath, resFilePath, includePath), out output);
                #endregion

                #region Link the resource file into a dll "container"
                // The linker runs only if the resource compiler returned zero; otherwise output
                // still holds the compiler's text for the error below.
                if (processRetCode == 0)
                {
                    processRetCode = RunProgram(linkerPath, GetLinkerCommandLine(resFilePath, outputFilePath),
                            workingDirectory, out output);
                }

                // One check covers both tools: processRetCode holds the compiler code if it
                // failed, or else the linker code.
                if (processRetCode != 0)
                {
                    throw new InvalidOperationException(string.Format(Resources.Error_VcToolFailure,
                            Environment.NewLine, output));
                }
                #endregion
            }
            finally
            {
                // Runs on success and on failure; a file that cannot be deleted is skipped so
                // cleanup never hides the original exception.
                foreach (var tempFile in tempFiles)
                {
                    try
                    {
                        // Have to make sure this doesn't throw or else the try/catch/finally block
                        // below will have to be more complicated, having a nested try/finally
                        if (File.Exists(tempFile))
                            File.Delete(tempFile);
                    }
                    // ReSharper disable once EmptyGeneralCatchClause
                    catch {}
                }
            }

            return true;
        }

        #region Private Helpers
        /// <summary>
        /// The version comes from AssemblyVersionAttribute when present, otherwise from the
        /// assembly identity version; both have four parts, for example 1.2.3.4.
        /// </summary>
        private static Version GetFileVersion(IAssembly asm)
        {
            #region Check for AssemblyVersionAttribute
            // See if we have an AssemblyVersionAttribute to look at
            var fileVersionAttribute = asm.AssemblyAttributes
                .FirstOrDefault(attr => TypeDefinitionHelpers.MatchesSystemType(attr.Type.ResolvedType, typeof(AssemblyVersionAttribute)));

            // The attribute argument is a string, so a value that Version cannot parse throws
            // here.
            if (fileVersionAttribute != null)
            {
                // Return the version specified
                return new Version(MetadataAttributeExtensions.GetPositionalArgument<string>(fileVersionAttribute, 0));
            }
            #endregion

            /* this image does not have a version attribute, so just use its assembly version */
            return asm.Version;
        }

        /// <summary>
        /// This and the getters below return an empty string when the attribute is absent, so the
        /// template placeholder is replaced with nothing rather than left in the file.
        /// </summary>
        private static string GetDescription(IAssembly asm)
        {
            #region Check for AssemblyDescriptionAttribute
            // See if we have an AssemblyDescriptionAttribute to look at
            var descriptionAttribute = asm.AssemblyAttributes
                .FirstOrDefault(attr => TypeDefinitionHelpers.MatchesSystemType(attr.Type.ResolvedType, typeof(AssemblyDescriptionAttribute)));

            if (descriptionAttribute != null)
            {
                // Return the description specified
                return MetadataAttributeExtensions.GetPositionalArgument<string>(descriptionAttribute, 0);
            }
            #endregion

            /* this image does not have a description, so just return an empty string */
            return string.Empty;
        }

        private static string GetCompany(IAssembly asm)
        {
            #region Check for AssemblyCompanyAttribute
            // See if we have an AssemblyCompanyAttribute to look at
            var companyAttribute = asm.AssemblyAttributes
                .FirstOrDefault(attr => TypeDefinitionHelpers.MatchesSystemType(attr.Type.ResolvedType, typeof(AssemblyCompanyAttribute)));

            if (companyAttribute != null)
            {
                // Return the company name specified
                return MetadataAttributeExtensions.GetPositionalArgument<string>(companyAttribute, 0);
            }
            #endregion

            /* this image does not have a company attribute, so just return an empty string */
            return string.Empty;
        }

        private static string GetProduct(IAssembly asm)
        {
            #region Check for AssemblyProductAttribute
            // See if we have an AssemblyProductAttribute to look at
            var productAttribute = asm.AssemblyAttributes
                .FirstOrDefault(attr => TypeDefinitionHelpers.MatchesSystemType(attr.Type.ResolvedType, typeof(AssemblyProductAttribute)));

            if (productAttribute != null)
            {
                // Return the product name specified
                return MetadataAttributeExtensions.GetPositionalArgument<string>(productAttribute, 0);
            }
            #endregion

            /* this image does not have a product name attribute, so just return an empty string */
            return string.Empty;
        }

        private static string GetCopyright(IAssembly asm)
        {
            #region Check for AssemblyCopyrightAttribute
            // See if we have an AssemblyCopyrightAttribute to look at
            var copyrightAttribute = asm.AssemblyAttributes
                .FirstOrDefault(attr => TypeDefinitionHelpers.MatchesSystemType(attr.Type.ResolvedType, typeof(AssemblyCopyrightAttribute)));

            if (copyrightAttribute != null)
            {
                // Return the copyright specified
                return MetadataAttributeExtensions.GetPositionalArgument<string>(copyrightAttribute, 0);
            }
            #endregion

            /* this image does not have a copyright attribute, so just return an empty string */
            return string.Empty;
        }

        private static string GetTrademark(IAssembly asm)
        {
            #region Check for AssemblyTrademarkAttribute
            // See if we have an AssemblyTrademarkAttribute to look at
            var trademarkAttribute = asm.AssemblyAttributes
                .FirstOrDefault(attr => TypeDefinitionHelpers.MatchesSystemType(attr.Type.ResolvedType, typeof(AssemblyTrademarkAttribute)));

            if (trademarkAttribute != null)
            {
                // Return the trademark specified
                return MetadataAttributeExtensions.GetPositionalArgument<string>(trademarkAttribute, 0);
            }
            #endregion

            /* this image does not have a trademark attribute, so just return an empty string */
            return string.Empty;
        }

        private static string GetResourceCompilerCommandLine(string rcFilePath, string resFilePath,
                string includePath)
        {
            // Include path, output .res path and input .rc file are each quoted so paths
            // containing spaces survive.
            return string.Format(@"/i""{0}"" /fo""{1}"" ""{2}""", includePath, resFilePath, rcFilePath);
        }

        private static string GetLinkerCommandLine(string resFilePath, string dllFilePath)
        {
            // /noentry with /dll produces a DLL with no code entry point; it only carries the
            // linked resources.
            return string.Format(@"/nologo /dll /noentry /OUT:""{0}"" ""{1}""", dllFilePath, resFilePath);
        }

        /// <summary>
        /// With no working directory given, the tool runs from its own folder.
        /// </summary>
        private static int RunProgram(string exePath, string commandLine, out string message)
        {
            return RunProgram(exePath, commandLine, Path.GetDirectoryName(exePath), out message);
        }

        private static int RunProgram(string exePath, string commandLine, string workingDir, out string message)
        {
            message = string.Empty;

            var startInfo = new ProcessStartInfo();
            startInfo.FileName = exePath;
            startInfo.Arguments = commandLine;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = workingDir;

            // int.MinValue is only a starting value; it is always overwritten by the real exit
            // code after the process exits.
            var exitCode = int.MinValue;
            using (var process = Process.Start(startInfo))
            {
                // ReSharper disable once PossibleNullReferenceException
                // ReSharper disable once AssignNullToNotNullAttribute
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                // Output is kept only on failure, so a successful run leaves message empty.
                if (exitCode != 0)
                    message = output;
            }

            return exitCode;
        }
        #endregion
    }
}
