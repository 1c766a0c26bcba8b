/*
 * Generates driver help at build time from a driver design file. Execute checks the manifest and
 * the extra content files, clears the output folder, folds the Help1/Help2/Help3 switches into a
 * HelpFormats flag set, and then picks a matching importer, HTML template and help generator by
 * the ProjectType prefix. The additional content file paths go to the template, and the folder,
 * file-name, signing and format values go to the generator. Once help is generated,
 * ValidateHelpContent can check that the Help3 topic pages parse as XML, and its result becomes
 * the task's result.
 */
namespace ZennoVex.Nimbus.Build.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using EvneVex.Utility;
    using Microsoft.Build.Framework;
    using ZennoVex.Nimbus.Help;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Nimbus.IviNet;
    using ZennoVex.Nimbus.Serialization;

    /// <summary>
    /// An MSBuild task whose properties come from the build; those marked Required must be supplied
    /// by the caller.
    /// </summary>
    public class GenerateDriverHelp : NimbusBuildTask
    {
        [Required]
        public bool Help1 { get; set; }

        [Required]
        public bool Help2 { get; set; }

        [Required]
        public bool Help3 { get; set; }

        [Required]
        public bool ValidateContent { get; set; }

        [Required]
        public string NimbusDesignFilePath { get; set; }

        [Required]
        public string ManifestFilePath { get; set; }

        [Required]
        public ITaskItem[] ContentFiles { get; set; }

        /// <summary>
        /// Optional; quotes are trimmed and the value is passed to the generator as the compiled
        /// Help3 file name.
        /// </summary>
        public string Help3ContentFileBaseName { get; set; }

        [Required]
        public string OutputFolderPath { get; set; }

        [Required]
        public string ProjectType { get; set; }

        public bool Help3ContentWillBeSigned { get; set; }

        /// <summary>
        /// Optional; after trimming it is used both as the generator's Help3 folder and, during
        /// validation, as a folder under OutputFolderPath.
        /// </summary>
        public string Help3ContentPath { get; set; }

        public override bool Execute()
        {
            this.ValidateLicense();

            var projectFilePath = FileUtil.TrimQuotes(this.NimbusDesignFilePath);
            // Only a trailing DirectorySeparatorChar is removed, so "C:\out\" becomes "C:\out"
            // before it is logged and used.
            var projectOutputFolderPath = FileUtil.TrimQuotes(this.OutputFolderPath).TrimEnd(Path.DirectorySeparatorChar);

            var manifestFilePath = FileUtil.TrimQuotes(this.ManifestFilePath);
            var manifestFolder = Path.GetDirectoryName(manifestFilePath);
            // The project folder is the parent of the manifest's folder: a manifest at
            // C:\proj\Help\m.xml gives C:\proj\Help, then C:\proj.
            var projectFolder = Path.GetDirectoryName(manifestFolder);

            var help3OutputFolder = FileUtil.TrimQuotes(this.Help3ContentPath).TrimEnd(Path.DirectorySeparatorChar);
            var help3CompiledHelpFileName = FileUtil.TrimQuotes(this.Help3ContentFileBaseName);

            if (!File.Exists(manifestFilePath))
            {
                this.Log.LogError(string.Format(Resources.Message_Manifest_File_not_found_0, manifestFilePath));
                return false;
            }

            // Item specs resolve against the project folder; a rooted item spec is kept as it is
            // by Path.Combine.
            List<string> additionalContentFilePaths = this.ContentFiles.Select(i => Path.Combine(projectFolder, i.ItemSpec)).ToList();

            List<string> additionalContentFileNames = additionalContentFilePaths.Select(Path.GetFileName).ToList();

            bool errorsExist = false;
            // Collisions are judged on file name alone with ordinal, case-sensitive equality, so
            // a\intro.htm and b\intro.htm count twice; Distinct reports each clashing name once.
            foreach (var contentFileName in additionalContentFileNames.Distinct())
            {
                var duplicateContentFile = contentFileName;
                if (additionalContentFileNames.Count(i => i == duplicateContentFile) > 1)
                {
                    this.Log.LogError(string.Format(Resources.Message_Name_collision_Files_included_in_this_project_cannot_have_the_same_name_as_a_help_topic_0, duplicateContentFile));
                    errorsExist = true;
                }
            }

            // Errors are gathered rather than returned at once, so a single build reports every
            // name clash and every missing file together.
            foreach (var contentFilePath in additionalContentFilePaths)
            {
                if (!File.Exists(contentFilePath))
                {
                    this.Log.LogError(string.Format(Resources.Message_Content_file_not_found_0, contentFilePath));
                    errorsExist = true;
                }
            }

            if (errorsExist)
            {
                return false;
            }

            if (projectOutputFolderPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                this.Log.LogError(string.Format(Resources.Message_Path_0_contains_one_or_more_invalid_characters, projectOutputFolderPath));
                return false;
            }

            this.Log.LogMessage(string.Format(Resources.Message_Generating_Help_from_source_0_to_1_using_manifest_file_2_HTML_Help_3_compiled_html_help_4, projectFilePath, projectOutputFolderPath, manifestFilePath, help3OutputFolder));

            // Every file in the output tree is then deleted recursively, so nothing from an
            // earlier run stays beside the new output; the folders themselves are kept.
            FolderUtility.EnsureExists(projectOutputFolderPath);

            var filesToClean = Directory.GetFiles(projectOutputFolderPath, "*.*", SearchOption.AllDirectories);

            foreach (var fileToClean in filesToClean)
            {
                File.Delete(fileToClean);
            }

            HelpFormats helpFormats = HelpFormats.None;

            if (this.Help1)
            {
                helpFormats |= HelpFormats.Help1;
            }

            if (this.Help2)
            {
                helpFormats |= HelpFormats.Help2;
            }

            if (this.Help3)
            {
                helpFormats |= HelpFormats.Help3;
            }

            // If no format switch is set, every format is generated instead of none.
            if (helpFormats == HelpFormats.None)
            {
                helpFormats = HelpFormats.All;
            }

            // The IviCom test must come before IviC, because "IviCom..." also starts with "IviC";
            // in the other order IVI-COM projects would reach the IviC branch.
            if (this.ProjectType.StartsWith("IviCom"))
            {
                var driver = XmlImporter.Import<IviComDriver>(File.ReadAllText(projectFilePath));

                var htmlTemplate = new IviComDriverHtmlTemplate(additionalContentFilePaths);

                IviComDriverHelpGenerator.GenerateHelp(driver, htmlTemplate, projectOutputFolderPath, help3OutputFolder, help3CompiledHelpFileName, this.Help3ContentWillBeSigned, helpFormats);
            }
            else if (this.ProjectType.StartsWith("IviNet"))
            {
                var driver = XmlImporter.Import<IviNetDriver>(File.ReadAllText(projectFilePath));

                var htmlTemplate = new IviNetDriverHtmlTemplate(additionalContentFilePaths);

                IviNetDriverHelpGenerator.GenerateHelp(driver, htmlTemplate, projectOutputFolderPath, help3OutputFolder, help3CompiledHelpFileName, this.Help3ContentWillBeSigned, helpFormats);
            }
            else if (this.ProjectType.StartsWith("IviC"))
            {
                var projectFileContents = File.ReadAllText(projectFilePath);

                DriverBase driver;
                var xDocument = XDocument.Load(new StringReader(projectFileContents));
                var topLevelElement = xDocument.Elements().First();
                // An IviC project's design file may hold either an IVI-C design (the
                // IviCDriverProject root element that IviCDriverXmlExporter writes) or an IVI.NET
                // design. The root's local name picks the type to import, and both types feed the
                // same IviC help generator.
                if (topLevelElement.Name.LocalName == XmlElements.IviCDriverProject)
                {
                    driver = XmlImporter.Import<IviCDriver>(projectFileContents);
                }
                else
                {
                    driver = XmlImporter.Import<IviNetDriver>(projectFileContents);
                }

                var htmlTemplate = new IviCDriverHtmlTemplate(additionalContentFilePaths);

                IviCDriverHelpGenerator.GenerateHelp(driver, htmlTemplate, projectOutputFolderPath, help3OutputFolder, help3CompiledHelpFileName, this.Help3ContentWillBeSigned, helpFormats);
            }
            else
            {
                // Any other ProjectType fails the task after the output folder has already been
                // cleared.
                this.Log.LogError(string.Format(Resources.Message_Unknown_driver_definition_file_format_0, Path.GetExtension(projectFilePath)));
                return false;
            }

            // Generation leaves the verdict to validation, which returns true when validation is
            // off.
            return this.ValidateHelpContent(projectOutputFolderPath, help3OutputFolder);
        }

        /// <summary>
        /// Validation runs only when both the Help3 and ValidateContent properties are true. It
        /// reads the Help3 property, not the computed flags, so when no switch is set and All
        /// formats are built, no check runs.
        /// </summary>
        private bool ValidateHelpContent(string outputFolder, string help3OutputFolder)
        {
            if (this.Help3 && this.ValidateContent)
            {
                var overallIsValid = true;
                // The pages are searched in outputFolder\help3OutputFolder\Help; if
                // help3OutputFolder is rooted, Path.Combine drops outputFolder.
                var pathToHelpContentFiles = Path.Combine(outputFolder, help3OutputFolder, "Help");

                // The topics are the .htm pages; binaries copied beside them, such as styles.css, are no XML.
                var files = Directory.GetFiles(pathToHelpContentFiles, "*.htm");

                this.Log.LogMessage("Validating {0} Compiled Help files in {1}", files.Length, pathToHelpContentFiles);

                foreach (var file in files)
                {
                    try
                    {
                        // Parsing is used only as a well-formedness check; a failure marks the
                        // result invalid but the loop goes on, so all bad pages get reported.
                        XDocument.Load(file);
                    }
                    catch (XmlException ex)
                    {
                        overallIsValid = false;
                        // The error points at the file, line and column from the exception; the
                        // end position repeats the start, so the build log shows a single
                        // location.
                        this.Log.LogError(string.Empty, string.Empty, string.Empty, file, ex.LineNumber, ex.LinePosition, ex.LineNumber, ex.LinePosition, ex.Message);
                    }
                }

                return overallIsValid;
            }

            return true;
        }
    }
}
