using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using ZennoVex.Nimbus.Help.ObjectModel;
using ZennoVex.Utility;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Help
{
    ///<summary>
    /// Provides the ability to build driver help files.
    ///</summary>
    public class IviComDriverHelpBuilder
    {
        #region constants

        /// <summary>
        /// Must match the target namespace of the embedded schema. Every XPath query below resolves
        /// the "hlp" prefix to this URI, so a template in any other namespace matches no nodes.
        /// </summary>
        public const string HelpDefinitionNamespace = @"http://www.drivertools.example/NimbusDriverStudio/IviComDriverHelpTemplate/2008/1";
        /// <summary>
        /// Prefix used only inside this class's XPath expressions. The template document may use
        /// any prefix it likes, since the namespace manager maps this prefix to the URI.
        /// </summary>
        public const string HelpDefinitionNamespacePrefix = "hlp";

        #endregion

        #region private instance variables

        private HelpProject _helpProject;
        private HelpFormats _helpFormats;

        #endregion

        #region private properties

        private HelpProject Project
        {
            get { return _helpProject; }
            set { _helpProject = value; }
        }

        private HelpFormats Formats
        {
            get { return _helpFormats; }
            set { _helpFormats = value; }
        }

        #endregion

        #region public constructors

        ///<summary>
        /// Initializes a new instance of the <see cref="IviComDriverHelpBuilder"/> class with a list
        /// of help formats that the instance will build.
        ///</summary>
        ///<param name="formats">The desired help formats.</param>
        public IviComDriverHelpBuilder(HelpFormats formats)
        {
            _helpFormats = formats;
        }

        ///<summary>
        /// Initializes a new instance of the <see cref="IviComDriverHelpBuilder"/> class that
        /// builds all help formats.
        ///</summary>
        public IviComDriverHelpBuilder()
            : this(HelpFormats.All)
        {
        }

        #endregion

        #region public static properties

        ///<summary>
        /// Gets an <see cref="XmlSchema"/> object that represents the IVI-COM driver help definition schema.
        ///</summary>
        public static XmlSchema DefinitionSchema
        {
            get
            {
                XmlSchema result = null;

                // The schema is re-read from the embedded resource on every access, so each caller
                // gets its own XmlSchema instance.
                Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The resource name is the default namespace plus the folder path of the .xsd in
                // the project. Moving or renaming the file changes the name, and the stream then
                // comes back null.
                using (Stream schemaStream = assembly.GetManifestResourceStream("ZennoVex.Nimbus.Help.Resources.IviComDriverHelpTemplate.xsd"))
                {
                    result = XmlSchema.Read(schemaStream, null);
                }

                return result;
            }
        }

        #endregion

        #region public static methods

        ///<summary>
        /// Gets the folder names of all known help templates relative to NimbusPaths.IviDriverHelpTemplatesDir.
        ///</summary>
        ///<returns>Relative folder names of all known help templates.</returns>
        public static string[] GetHelpTemplates()
        {
            List<string> list = new List<string>();
            foreach (string dir in Directory.GetDirectories(NimbusPaths.IviDriverHelpTemplatesDir))
            {
                list.Add(Path.GetFileName(dir));
            }
            return list.ToArray();
        }

        #endregion

        #region public methods

        ///<summary>
        /// Builds the help for the specified driver.
        ///</summary>
        ///<param name="driver">The driver metadata object.</param>
        ///<param name="template">The help template to use.</param>
        ///<param name="outputFolderPath">Path where the help is to be generated.</param>
        ///<param name="help3ContentFileBaseName">Base filename for the Help 3.0 content file.</param>
        public void BuildHelp(DriverBase driver, IviComDriverHtmlTemplate template, string outputFolderPath, string help3ContentFileBaseName)
        {
            // An empty help3OutputFolder is passed on to the Help 3.0 generator unchanged.
            BuildHelp(driver, template, outputFolderPath, string.Empty, help3ContentFileBaseName);
        }

        /// <summary>
        /// Builds the help for the specified driver.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="template">The Html help template.</param>
        /// <param name="outputFolderPath">Path where the help is to be generated.</param>
        /// <param name="help3OutputFolder">Folder where the Help 3.0 output is to be generated. Allows later build 
        /// steps to sign the file(s) within this folder and move the files to a remote location before packaging
        /// the files.</param>
        /// <param name="help3ContentFileBaseName">Base filename for the Help 3.0 content file.</param>
        public void BuildHelp(DriverBase driver, IviComDriverHtmlTemplate template, string outputFolderPath,
                                string help3OutputFolder, string help3ContentFileBaseName)
        {
            // Defaults to content that will not be signed afterwards.
            BuildHelp(driver, template, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, false);
        }

        /// <summary>
        /// Builds the help for the specified driver.
        /// </summary>
        /// <param name="driver">The driver.</param>
        /// <param name="template">The Html help template.</param>
        /// <param name="outputFolderPath">Path where the help is to be generated.</param>
        /// <param name="help3OutputFolder">Folder where the Help 3.0 output is to be generated. Allows later build 
        /// steps to sign the file(s) within this folder and move the files to a remote location before packaging
        /// the files.</param>
        /// <param name="help3ContentFileBaseName">Base filename for the Help 3.0 content file.</param>
        /// <param name="help3ContentWillBeSigned">True if the Help 3.0 content will be later signed with
        /// CodeSign.exe</param>
        public void BuildHelp(DriverBase driver, IviComDriverHtmlTemplate template, string outputFolderPath,
                                string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            // An empty path is rejected along with null, because every output file is combined
            // onto this folder.
            if (string.IsNullOrEmpty(outputFolderPath))
            {
                throw new ArgumentNullException("outputFolderPath");
            }

            // Created before anything is written; topic, asset and format output all go beneath
            // this folder.
            FolderUtility.EnsureExists(outputFolderPath);

            // The whole project, including every topic file, is written before any format
            // generator runs. The generators therefore work from a complete topic, index and
            // table-of-contents model.
            HelpProject project = BuildHelpProject(driver, template, outputFolderPath);

            // The format checks are independent, so any combination of formats is built from the
            // same project.
            if (HasHelpFormat(HelpFormats.Help1))
            {
                Help1xGenerator.WriteAllFiles(project, outputFolderPath);
            }

            if (HasHelpFormat(HelpFormats.Help2))
            {
                // The Help 2.0 base name is the driver name plus a fixed suffix. For example,
                // driver "Foo" gives "FooHTMLHelp20".
                Help20Generator.WriteAllFiles(project, driver.Name + "HTMLHelp20", outputFolderPath);
            }

            if (HasHelpFormat(HelpFormats.Help3))
            {
                Help30Generator.WriteAllFiles(project, outputFolderPath, help3OutputFolder, help3ContentFileBaseName,
                    help3ContentWillBeSigned);
            }
        }

        private bool HasHelpFormat(HelpFormats format)
        {
            // True only when every bit of the given format is set. With Formats = Help1 | Help3,
            // the check for Help2 is false and the check for Help3 is true.
            return (_helpFormats & format) == format;
        }

        ///<summary>
        /// Writes the binary help files defined by the help template for the specified driver to the given
        /// output folder.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="template">The help template to use.</param>
        ///<param name="outputFolderPath">Path where the binary files will be written.</param>
        public void WriteBinaries(DriverBase driver, IviComDriverHtmlTemplate template, string outputFolderPath)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }
            if (string.IsNullOrEmpty(outputFolderPath))
            {
                throw new ArgumentNullException("outputFolderPath");
            }

            FolderUtility.EnsureExists(outputFolderPath);

            IviComDriverHelpTopicGenerator topicGenerator = new IviComDriverHelpTopicGenerator(template);
            HelpProject project = new HelpProject(driver.ModuleName32);
            Project = project;

            XmlDocument definition = ExtractHelpDefinition(template);

            WriteBinaryHelpTopicFiles(driver, topicGenerator, outputFolderPath, project, definition);
        }


        /// <summary>
        /// Parses the template definition with schema validation on. With no validation event
        /// handler attached, a schema error throws during Load, so every method that works on the
        /// returned document can rely on its shape.
        /// </summary>
        private XmlDocument ExtractHelpDefinition(IviComDriverHtmlTemplate template)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(DefinitionSchema);

            // The definition is held as a string on the template, not as a file.
            StringReader sr = new StringReader(template.Definition);
            using (XmlReader tr = XmlReader.Create(sr, settings))
            {
                XmlDocument xd = new XmlDocument();
                xd.Load(tr);
                return xd;
            }
        }

        ///<summary>
        /// Returns the base help project for a driver. This is the project object to which section topics are added
        /// as needed.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="template">The html help template.</param>
        ///<param name="outputFolderPath">Path where help is to be generated.</param>
        ///<returns>The object model of a help project.</returns>
        private HelpProject BuildHelpProject(DriverBase driver, IviComDriverHtmlTemplate template, string outputFolderPath)
        {
            IviComDriverHelpTopicGenerator topicGenerator = new IviComDriverHelpTopicGenerator(template);

            // HelpContent and table-of-contents topic files go into this subfolder and are
            // registered under "Assets\<name>". Generated reference topics are written to the root
            // output folder with no prefix.
            string assetsDir = Path.Combine(outputFolderPath, "Assets");
            FolderUtility.EnsureExists(assetsDir);

            // The type is IVI-C whenever the driver carries IVI-C metadata; otherwise it is
            // IVI-COM.
            string instrumentDriverType = driver.IviC == null ? "IVI-COM" : "IVI-C";

            HelpProject project = new HelpProject(driver.ModuleName32);
            project.Copyright = driver.Copyright;
            project.Description = driver.IviCom.Description;
            project.Title = string.Format("'{0}' {1} Driver", driver.Vendor, driver.Name, instrumentDriverType);
            project.Vendor = driver.Vendor;
            project.Product = string.Format("'{0}' {1} Driver", driver.Name, instrumentDriverType);
            // Stored before topics are generated, so the instance holds the project being built.
            Project = project;

            XmlDocument definition = ExtractHelpDefinition(template);

            WriteBinaryHelpTopicFiles(driver, topicGenerator, outputFolderPath, project, definition);
            // These topics must be registered before the table of contents is processed. A
            // table-of-contents entry whose output name matches one of them is then found by
            // FindTopic and rejected as a duplicate.
            WriteHelpTopicFiles(driver, topicGenerator, "Assets", assetsDir, project, definition);
            WriteTocTopicFiles(driver, outputFolderPath, topicGenerator, "Assets", assetsDir, project, definition);

            // Every topic gets an index entry, including reference topics added in
            // WriteTocTopicFiles. Running this loop any earlier would leave those out of the
            // index.
            foreach (HelpTopic topic in project.Topics)
            {
                project.Index.Add(topic);
            }

            // Runs last, once every table-of-contents node has been added.
            project.FinalizeTableOfContents();

            return project;
        }

        ///<summary>
        /// Writes all the binary files listed in the help definition.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="topicGenerator">The help topic generator that supplies the file content.</param>
        ///<param name="outputFolderPath">Path where help is to be generated.</param>
        ///<param name="project">The help project, to which file metadata are to be added.</param>
        ///<param name="definition">The object model of the help definition.</param>
        private void WriteBinaryHelpTopicFiles(DriverBase driver, IviComDriverHelpTopicGenerator topicGenerator, string outputFolderPath,
            HelpProject project, XmlDocument definition)
        {
            XmlNamespaceManager nsm = new XmlNamespaceManager(definition.NameTable);
            nsm.AddNamespace(HelpDefinitionNamespacePrefix, HelpDefinitionNamespace);

            // Only direct File children of BinaryContent under the root element are matched, and
            // the query is relative to the document node.
            foreach (XmlElement file in definition.SelectNodes("hlp:IviComDriverHelpTemplate/hlp:BinaryContent/hlp:File", nsm))
            {
                string name = file.GetAttribute("name");
                string condition = file.GetAttribute("condition");
                string folder = file.GetAttribute("folder");

                if (!string.IsNullOrEmpty(name) && EvaluateCondition(driver, condition))
                {
                    // An empty folder attribute leaves the file directly in the output folder. For
                    // example, folder "images" and name "logo.gif" give
                    // "<output>\images\logo.gif", registered as "images\logo.gif".
                    string folderPath = Path.Combine(outputFolderPath, folder);
                    FolderUtility.EnsureExists(folderPath);
                    File.WriteAllBytes(Path.Combine(folderPath, name), topicGenerator.Boilerplate.GetBinaryFileContent(name));
                    // Binaries are registered relative to the output root, with no "Assets"
                    // prefix.
                    project.Binaries.Add(new HelpItem(Path.Combine(folder, name)));
                }
            }
        }

        ///<summary>
        /// Writes all help topic files for the driver to the output folder.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="topicGenerator">The help topic generator to use. In addition to the driver, the
        /// specified Html template is used to build all content.</param>
        ///<param name="outputRelativePathBase">Relative path prepended to each topic name.</param>
        ///<param name="outputFolderPath">Path where help is to be generated.</param>
        ///<param name="project">The help project object model to which the metadata for each topic is added.</param>
        ///<param name="definition">Object model of the help definition.</param>
        private void WriteHelpTopicFiles(DriverBase driver, IviComDriverHelpTopicGenerator topicGenerator,
            string outputRelativePathBase, string outputFolderPath, HelpProject project, XmlDocument definition)
        {
            XmlNamespaceManager nsm = new XmlNamespaceManager(definition.NameTable);
            nsm.AddNamespace(HelpDefinitionNamespacePrefix, HelpDefinitionNamespace);

            // Files are processed in document order, and a later entry with the same name
            // overwrites the file written earlier.
            foreach (XmlElement file in definition.SelectNodes("hlp:IviComDriverHelpTemplate/hlp:HelpContent/hlp:File", nsm))
            {
                string name = file.GetAttribute("name");
                string condition = file.GetAttribute("condition");

                if (!string.IsNullOrEmpty(name) && EvaluateCondition(driver, condition))
                {
                    string content = topicGenerator.Boilerplate.GetHtmlFileContent(name, driver);
                    // The file is written under the Assets folder, while the topic is registered
                    // as "Assets\<name>". The disk path and the registered path therefore refer to
                    // the same file.
                    File.WriteAllText(Path.Combine(outputFolderPath, name), content);
                    project.Topics.Add(new HelpTopic(Path.Combine(outputRelativePathBase, name), content));
                }
            }
        }

        ///<summary>
        /// Writes the topics listed in the table of contents of the help definition, followed by the
        /// generated IVI-COM and IVI-C reference topics.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="outputRootFolderPath">Path where the reference topics are to be generated.</param>
        ///<param name="topicGenerator">The help topic generator to use.</param>
        ///<param name="outputRelativePathBase">Relative path prepended to the names of table of contents topics.</param>
        ///<param name="outputFolderPath">Path where table of contents topics are to be generated.</param>
        ///<param name="project">The help project object model to which the metadata for each topic is added.</param>
        ///<param name="definition">Object model of the help definition.</param>
        private void WriteTocTopicFiles(DriverBase driver, string outputRootFolderPath, IviComDriverHelpTopicGenerator topicGenerator,
            string outputRelativePathBase, string outputFolderPath, HelpProject project, XmlDocument definition)
        {
            XmlNamespaceManager nsm = new XmlNamespaceManager(definition.NameTable);
            nsm.AddNamespace(HelpDefinitionNamespacePrefix, HelpDefinitionNamespace);

            XmlNode node = definition.SelectSingleNode("hlp:IviComDriverHelpTemplate/hlp:ProjectFilesContent", nsm);
            // A template without ProjectFilesContent still gets all reference topics, but it gets
            // no template-driven table of contents and no root page.
            if (node != null)
            {
                AddTableOfContentsEntries(null, driver, topicGenerator, node, project.TableOfContents.ChildNodes, project,
                    outputRelativePathBase, outputFolderPath);
                WriteTocRoot(node, driver, topicGenerator, project);
            }

            // The hierarchy and summary pages go in the root output folder. Their topic names
            // carry no "Assets" prefix, which matches the URLs the table-of-contents content
            // handlers assign.
            string name = IviComDriverHelpFileNames.GetIviComHierarchyFilename();
            string content = topicGenerator.Boilerplate.GetIviComHierarchy(driver);
            File.WriteAllText(Path.Combine(outputRootFolderPath, name), content);
            project.Topics.Add(new HelpTopic(name, content));

            name = IviComDriverHelpFileNames.GetIviComSummaryFilename();
            content = topicGenerator.Boilerplate.GetIviComFlat(driver);
            File.WriteAllText(Path.Combine(outputRootFolderPath, name), content);
            project.Topics.Add(new HelpTopic(name, content));

            // The driver's own type library is documented first, then every referenced library
            // that is not imported. AddIviComTocRootNode and AddIviComTypeLibraryTocNode apply the
            // same filter, so table-of-contents URLs point only at files written here.
            project.Topics.AddRange(
                GenerateIviComTypeLibraryHelpTopicFiles(driver, topicGenerator, driver.IviCom.TypeLib, outputRootFolderPath));

            foreach (IviComTypeLibrary lib in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
            {
                if (lib.IsImported)
                {
                    continue;
                }

                project.Topics.AddRange(
                    GenerateIviComTypeLibraryHelpTopicFiles(driver, topicGenerator, lib, outputRootFolderPath));
            }

            // IVI-C reference pages are generated only when the driver has IVI-C metadata.
            if (driver.IviC != null)
            {
                project.Topics.AddRange(
                    GenerateIviCLibraryHelpTopicFiles(driver, topicGenerator, driver.IviC.Library, outputRootFolderPath));
            }
        }

        ///<summary>
        /// Builds the content of the table of contents root page.
        ///</summary>
        ///<param name="node">The table of contents node of the help definition.</param>
        ///<param name="driver">The driver.</param>
        ///<param name="topicGenerator">The help topic generator to use.</param>
        ///<param name="project">The help project that receives the root page content.</param>
        private void WriteTocRoot(XmlNode node, DriverBase driver, IviComDriverHelpTopicGenerator topicGenerator, HelpProject project)
        {
            XmlAttribute attribute = node.Attributes["name"];
            if (attribute == null)
            {
                return;
            }

            string name = attribute.Value;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            StringBuilder content = new StringBuilder(topicGenerator.TocRoot.GetTocRootFileContent(name, driver));
            StringBuilder links = new StringBuilder();
            // Only top-level entries become links; nested entries are not listed on the root page.
            foreach (HelpTableOfContentsNode tocNode in project.TableOfContents.ChildNodes)
            {
                links.Append(topicGenerator.TocRoot.GetTopicLink(tocNode.Title, tocNode.Url));
            }

            // Placeholders in the root page are replaced literally, and every occurrence is
            // replaced. A placeholder that is absent from the page is simply left alone.
            content.Replace("$$TOC_ROOT_LINKS$$", links.ToString());
            content.Replace("$$TOC_ROOT_NAMESPACE$$", string.Format("{0}", driver.IviCom.TypeLib.Namespace));

            project.TocRootContent = content.ToString();
            project.TocRootNodeId = topicGenerator.TocRoot.TocRootNodeId;
        }

        ///<summary>
        /// Adds the table of contents entries below a node of the help definition, writing the topic files
        /// they refer to.
        ///</summary>
        ///<param name="parentNode">The parent TOC node, or null for top-level entries.</param>
        ///<param name="driver">The driver.</param>
        ///<param name="topicGenerator">The help topic generator to use.</param>
        ///<param name="definitionNode">The help definition node whose children are processed.</param>
        ///<param name="nodes">The collection to which the new TOC nodes are added.</param>
        ///<param name="project">The help project object model to which the metadata for each topic is added.</param>
        ///<param name="outputRelativePathBase">Relative path prepended to each topic name.</param>
        ///<param name="outputFolderPath">Path where the topics are to be generated.</param>
        private void AddTableOfContentsEntries(HelpTableOfContentsNode parentNode, DriverBase driver,
            IviComDriverHelpTopicGenerator topicGenerator, XmlNode definitionNode, Collection<HelpTableOfContentsNode> nodes,
            HelpProject project, string outputRelativePathBase, string outputFolderPath)
        {
            // The namespace manager is rebuilt on every recursion level from the owning document's
            // name table.
            XmlNamespaceManager nsm = new XmlNamespaceManager(definitionNode.OwnerDocument.NameTable);
            nsm.AddNamespace(HelpDefinitionNamespacePrefix, HelpDefinitionNamespace);

            // The relative "hlp:TocNode" path matches only direct children, so deeper levels are
            // reached by the recursive call.
            foreach (XmlElement element in definitionNode.SelectNodes("hlp:TocNode", nsm))
            {
                string condition = element.GetAttribute("condition");
                string name = element.GetAttribute("name");
                string title = element.GetAttribute("title");
                string content = element.GetAttribute("content");
                string output = element.GetAttribute("output");

                if (!EvaluateCondition(driver, condition))
                {
                    continue;
                }

                HelpTableOfContentsNode tocNode = new HelpTableOfContentsNode(parentNode);

                // An entry must give a name (a template page), a content kind (generated reference
                // pages), or both.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(content))
                {
                    throw new InvalidOperationException(string.Format(
                        "A TOC node must specify either a name or a content attribute.", content));
                }

                // The name picks the template page, and output, if given, picks the file it is
                // written to. For example, name "intro.htm" with output "start.htm" writes
                // "Assets\start.htm" from the "intro.htm" template, and that becomes the URL.
                if (!string.IsNullOrEmpty(name))
                {
                    string outputName = name;
                    if (!string.IsNullOrEmpty(output))
                    {
                        outputName = output;
                    }

                    string topicName = Path.Combine(outputRelativePathBase, outputName);
                    // Each output file may be used only once across HelpContent topics and
                    // table-of-contents entries. A repeat throws instead of overwriting the
                    // earlier page.
                    if (project.FindTopic(topicName) == null)
                    {
                        string html = topicGenerator.Boilerplate.GetHtmlFileContent(name, driver);
                        File.WriteAllText(Path.Combine(outputFolderPath, outputName), html);
                        project.Topics.Add(new HelpTopic(topicName, html));
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(
                            "The TOC node output file '{0}' is already used by another TOC node.", outputName));
                    }

                    tocNode.Url = topicName;
                }

                // An explicit title wins. Otherwise the title comes from the topic registered at
                // the node's URL.
                if (!string.IsNullOrEmpty(title))
                {
                    tocNode.Title = title;
                }
                else
                {
                    HelpTopic topic = project.FindTopic(tocNode.Url);
                    if (topic != null)
                    {
                        tocNode.Title = topic.TocTitle;
                    }
                }

                // Placeholder substitution applies to both explicit and derived titles. The IVI-C
                // prefix is substituted only when IVI-C metadata exists, so for an IVI-COM-only
                // driver the placeholder is left as it is.
                tocNode.Title = tocNode.Title.Replace("$$DRIVER_NAME$$", driver.Name);
                if (driver.IviC != null)
                {
                    tocNode.Title = tocNode.Title.Replace("$$IVIC_PREFIX$$", driver.IviC.Library.Prefix);
                }

                // A content kind sets this node's URL to a generated reference page, replacing any
                // URL set from the name, and may add child nodes under it. Any value not listed
                // here throws.
                if (!string.IsNullOrEmpty(content))
                {
                    switch (content)
                    {
                        case "IviComFlat":
                            AddIviComTypeLibraryTocNode(driver, tocNode);
                            break;
                        case "IviComHierarchy":
                            AddIviComTocRootNode(driver, tocNode);
                            break;
                        case "IviComErrorsWarnings":
                            AddIviComErrorsWarningsTocNode(driver, tocNode);
                            break;
                        case "IviCLibrary":
                            AddIviCLibraryFunctionsAndAttributesTocNode(driver.IviC.Library, tocNode);
                            break;
                        case "IviCErrorsWarnings":
                            AddIviCErrorsWarningsTocNode(driver.IviC.Library, tocNode);
                            break;
                        case "IviCAttributes":
                            AddIviCLibraryAttributesOnlyTocNode(driver.IviC.Library, tocNode);
                            break;
                        case "IviCFunctions":
                            AddIviCLibraryFunctionsOnlyTocNode(driver.IviC.Library, tocNode);
                            break;
                        case "IviCHierarchy":
                            AddIviCTocRootNode(driver.IviC.Library, tocNode);
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Unexpected content attribute value {0}.", content));
                    }
                }

                // The node is attached before its children from the definition are added. Those
                // children follow any children the content handler has already added.
                nodes.Add(tocNode);
                AddTableOfContentsEntries(tocNode, driver, topicGenerator, element, tocNode.ChildNodes, project,
                    outputRelativePathBase, outputFolderPath);
            }
        }

        /// <summary>
        /// The condition string is evaluated against the symbols the driver defines.
        /// </summary>
        private bool EvaluateCondition(DriverBase driver, string condition)
        {
            return ExpressionEvaluator.Evaluate(condition, driver.GetDefinedSymbols());
        }

        ///<summary>
        /// Generates help topic files for a single IVI-COM type library.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="topicGenerator">The help topic generator to use. In addition to the driver, the
        /// specified Html template is used to build all content.</param>
        ///<param name="typeLib">Source Type Library object.</param>
        ///<param name="outputFolderPath">Path where help is to be generated.</param>
        ///<returns>An array of help topic metadata for the type library.</returns>
        private HelpTopic[] GenerateIviComTypeLibraryHelpTopicFiles(DriverBase driver,
            IviComDriverHelpTopicGenerator topicGenerator, IviComTypeLibrary typeLib, string outputFolderPath)
        {
            List<HelpTopic> files = new List<HelpTopic>();

            string fileName = IviComDriverHelpFileNames.GetNamespaceTopicFileName(typeLib);
            string content = topicGenerator.IviComNamespace.GetFileContent(typeLib, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            // This file name depends only on the driver, so every type library writes and
            // registers the same errors and warnings file.
            fileName = IviComDriverHelpFileNames.GetIviComErrorsWarningsFilename(driver);
            content = topicGenerator.IviComErrorsWarnings.GetFileContent(driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            fileName = IviComDriverHelpFileNames.GetClassSummaryFileName(typeLib);
            content = topicGenerator.IviComNamespace.GetClassesNodeFileContent(typeLib, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            foreach (IviComClass cls in typeLib.Classes)
            {
                fileName = IviComDriverHelpFileNames.GetClassHtmlFileFilename(cls);
                content = topicGenerator.IviComClass.GetFileContent(cls, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                // Class, interface and enum topics get an upper-cased keyword and the type's help
                // context id.
                files.Add(new HelpTopic(fileName, content, ((IviComType)cls).Name.ToUpper(), ((IviComUserDefinedType)cls).HelpContextId));
            }

            if (typeLib.Interfaces.Any())
            {
                fileName = IviComDriverHelpFileNames.GetInterfaceSummaryFileName(typeLib);
                content = topicGenerator.IviComNamespace.GetInterfacesNodeFileContent(typeLib, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                files.Add(new HelpTopic(fileName, content));

                foreach (IviComInterface intf in typeLib.Interfaces)
                {
                    fileName = IviComDriverHelpFileNames.GetInterfaceHtmlFileFilename(intf);
                    content = topicGenerator.IviComInterface.GetFileContent(intf, driver);
                    File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                    files.Add(new HelpTopic(fileName, content, ((IviComType)intf).Name.ToUpper(), ((IviComUserDefinedType)intf).HelpContextId));

                    IviComMethod[] methods = intf.GetAllMethods(false);
                    if (methods.Length > 0)
                    {
                        fileName = IviComDriverHelpFileNames.GetMethodSummaryFilename(intf);
                        content = topicGenerator.IviComInterface.GetMethodsNodeFileContent(intf, driver);
                        File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                        files.Add(new HelpTopic(fileName, content));

                        foreach (IviComMethod method in methods)
                        {
                            fileName = IviComDriverHelpFileNames.GetMethodHtmlFileFilename(method);
                            content = topicGenerator.IviComMethod.GetFileContent(method, driver);
                            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                            // Member keywords have the form "TYPE.MEMBER" in upper case. For
                            // example, method Init on IFoo gives "IFOO.INIT".
                            files.Add(new HelpTopic(fileName, content, ((IviComType)method.ParentType).Name.ToUpper() + "." +
                                                ((IviComMethodAndPropertyBase)method).Name.ToUpper(), ((IviComMethodAndPropertyBase)method).HelpContextId));
                        }
                    }

                    IviComProperty[] properties = intf.GetAllProperties(false);
                    if (properties.Length > 0)
                    {
                        fileName = IviComDriverHelpFileNames.GetPropertySummaryFilename(intf);
                        content = topicGenerator.IviComInterface.GetPropertiesNodeFileContent(intf, driver);
                        File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                        files.Add(new HelpTopic(fileName, content));

                        foreach (IviComProperty prop in properties)
                        {
                            fileName = IviComDriverHelpFileNames.GetPropertyHtmlFileFilename(prop);
                            content = topicGenerator.IviComProperty.GetFileContent(prop, driver);
                            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                            files.Add(new HelpTopic(fileName, content, ((IviComType)prop.ParentType).Name.ToUpper() + "." +
                                                ((IviComMethodAndPropertyBase)prop).Name.ToUpper(), ((IviComMethodAndPropertyBase)prop).HelpContextId));
                        }
                    }
                }
            }

            // The enum summary page is written only when the library has enums.
            IviComEnum[] enums = typeLib.GetAllEnums(true);
            if (enums.Any())
            {
                fileName = IviComDriverHelpFileNames.GetEnumsSummaryFileName(typeLib);
                content = topicGenerator.IviComNamespace.GetEnumsNodeFileContent(typeLib, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                files.Add(new HelpTopic(fileName, content));

                foreach (IviComEnum enm in enums)
                {
                    fileName = IviComDriverHelpFileNames.GetEnumHtmlFileFilename(enm);
                    content = topicGenerator.IviComEnum.GetFileContent(enm, driver);
                    File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                    files.Add(new HelpTopic(fileName, content, ((IviComType)enm).Name.ToUpper(), ((IviComUserDefinedType)enm).HelpContextId));
                }
            }

            return files.ToArray();
        }

        ///<summary>
        /// Generates help topic files for the driver's IVI-C library.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="topicGenerator">The help topic generator to use. In addition to the driver, the
        /// specified Html template is used to build all content.</param>
        ///<param name="iviCLib">Source IVI-C library object.</param>
        ///<param name="outputFolderPath">Path where help is to be generated.</param>
        ///<returns>An array of help topic metadata for the IVI-C library.</returns>
        private HelpTopic[] GenerateIviCLibraryHelpTopicFiles(DriverBase driver, IviComDriverHelpTopicGenerator topicGenerator,
            IviCLibrary iviCLib, string outputFolderPath)
        {
            List<HelpTopic> files = new List<HelpTopic>();

            // The same library is written three times with different page kinds, which gives three
            // separate pages. The table-of-contents handlers point at each of these by page kind.
            string fileName = IviComDriverHelpFileNames.GetIviCNamespaceFilename(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
            string content = topicGenerator.IviCLibrary.GetFileContent(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            fileName = IviComDriverHelpFileNames.GetIviCNamespaceFilename(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);
            content = topicGenerator.IviCLibrary.GetFileContent(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            fileName = IviComDriverHelpFileNames.GetIviCNamespaceFilename(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);
            content = topicGenerator.IviCLibrary.GetFileContent(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            fileName = IviComDriverHelpFileNames.GetIviCErrorsWarningsFilename(iviCLib);
            content = topicGenerator.IviCErrorsWarnings.GetFileContent(iviCLib, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            files.Add(new HelpTopic(fileName, content));

            foreach (IviCFunction function in iviCLib.GetAllFunctions())
            {
                // Excluded functions and attributes get no page. The table-of-contents builders
                // skip them the same way, so no entry links to a missing file.
                if (function.Excluded)
                {
                    continue;
                }
                fileName = IviComDriverHelpFileNames.GetFunctionHtmlFileFilename(function);
                content = topicGenerator.IviCFunction.GetFileContent(function, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                files.Add(new HelpTopic(fileName, content));
            }

            foreach (IviCAttribute attribute in iviCLib.GetAllAttributes())
            {
                if (attribute.Excluded)
                {
                    continue;
                }
                fileName = IviComDriverHelpFileNames.GetAttributeHtmlFileFilename(attribute);
                content = topicGenerator.IviCAttribute.GetFileContent(attribute, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                files.Add(new HelpTopic(fileName, content));
            }

            foreach (IviCBranchNode branch in iviCLib.GetAllBranches())
            {
                // A branch gets a page only if its subtree holds at least one attribute or
                // function. AddIviCLibraryTocEntries uses the same test to decide which branch
                // entries to show.
                if (!branch.SubtreeContainsAnyAttributes(true) && !branch.SubtreeContainsAnyFunctions(true))
                {
                    continue;
                }
                fileName = IviComDriverHelpFileNames.GetBranchHtmlFileFilename(branch);
                content = topicGenerator.IviCBranch.GetFileContent(branch, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                files.Add(new HelpTopic(fileName, content));
            }

            return files.ToArray();
        }

        ///<summary>
        /// Adds TOC nodes for the IVI-COM hierarchy page.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="rootNode">The root node.</param>
        private void AddIviComTocRootNode(DriverBase driver, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviComHierarchyFilename();
            AddIviComTypeLibraryTocEntries(driver, driver.IviCom.TypeLib, rootNode);
            foreach (IviComTypeLibrary lib in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
            {
                if (lib.IsImported)
                {
                    continue;
                }
                AddIviComTypeLibraryTocEntries(driver, lib, rootNode);
            }
        }

        /// <summary>
        /// This is the hierarchy form. It starts at the root interface and nests interfaces reached
        /// through properties, unlike the namespace form further down, which groups entries by
        /// kind.
        /// </summary>
        private void AddIviComTypeLibraryTocEntries(DriverBase driver, IviComTypeLibrary typeLib, HelpTableOfContentsNode root)
        {
            IviComInterface intf = typeLib.RootInterface;
            if (intf != null)
            {
                HelpTableOfContentsNode driverNode = new HelpTableOfContentsNode(String.Format("{0}", ((IviComType)intf).Name),
                    IviComDriverHelpFileNames.GetInterfaceHtmlFileFilename(intf), root);
                root.ChildNodes.Add(driverNode);
                AddInterfaceToc(driver, intf, driverNode);
            }
        }

        private void AddInterfaceToc(DriverBase driver, IviComInterface intf, HelpTableOfContentsNode intfNode)
        {
            // Methods and properties are interleaved alphabetically. Members of any other kind are
            // left out.
            foreach (IviComMethodAndPropertyBase member in intf.GetAllMembers(true).OrderBy(m => m.Name))
            {
                if (member is IviComMethod)
                {
                    AddMethodTocNode(driver, (IviComMethod)member, intfNode);
                }
                else if (member is IviComProperty)
                {
                    AddPropertyTocNode(driver, (IviComProperty)member, intfNode);
                }
            }
        }

        private void AddMethodTocNode(DriverBase driver, IviComMethod method, HelpTableOfContentsNode intfNode)
        {
            HelpTableOfContentsNode methodNode = new HelpTableOfContentsNode(String.Format("{0}", ((IviComMethodAndPropertyBase)method).Name),
                IviComDriverHelpFileNames.GetMethodHtmlFileFilename(method), intfNode);
            intfNode.ChildNodes.Add(methodNode);
        }

        private void AddPropertyTocNode(DriverBase driver, IviComProperty property, HelpTableOfContentsNode intfNode)
        {
            HelpTableOfContentsNode propertyNode = new HelpTableOfContentsNode(String.Format("{0}", ((IviComMethodAndPropertyBase)property).Name),
                IviComDriverHelpFileNames.GetPropertyHtmlFileFilename(property), intfNode);
            intfNode.ChildNodes.Add(propertyNode);
            // Properties that reference an interface or a repeated-capability item get the members
            // of that interface nested beneath them, which is how the hierarchy deepens.
            if (property.IsInterfaceReferenceProperty || property.IsRepeatedCapabilityItemProperty)
            {
                AddInterfaceToc(driver, (IviComInterface)property.Type, propertyNode);
            }
        }

        ///<summary>
        /// Adds TOC node for the type library.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="rootNode">The root node.</param>
        private void AddIviComTypeLibraryTocNode(DriverBase driver, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviComSummaryFilename();
            AddIviComTypeLibraryTocEntries(driver.IviCom.TypeLib, rootNode);
            foreach (IviComTypeLibrary lib in driver.IviCom.TypeLib.GetAllReferencedTypeLibraries())
            {
                if (lib.IsImported)
                {
                    continue;
                }
                AddIviComTypeLibraryTocEntries(lib, rootNode);
            }
        }

        ///<summary>
        /// Adds TOC nodes for the IVI-COM type library and child nodes as necessary.
        ///</summary>
        ///<param name="typeLib">The type library.</param>
        ///<param name="root">The root node.</param>
        private void AddIviComTypeLibraryTocEntries(IviComTypeLibrary typeLib, HelpTableOfContentsNode root)
        {
            HelpTableOfContentsNode tlbNode = new HelpTableOfContentsNode(typeLib.Namespace, IviComDriverHelpFileNames.GetNamespaceTopicFileName(typeLib),
                root);
            root.ChildNodes.Add(tlbNode);

            NamedItemCollection<IviComClass> classes = typeLib.Classes;
            if (classes.Any())
            {
                HelpTableOfContentsNode classesNode = new HelpTableOfContentsNode("Classes", IviComDriverHelpFileNames.GetClassSummaryFileName(typeLib),
                    tlbNode);
                tlbNode.ChildNodes.Add(classesNode);

                foreach (IviComClass cls in classes.OrderBy(c => c.Name))
                {
                    AddIviComClassTocNode(cls, classesNode);
                }
            }

            if (typeLib.Interfaces.Any())
            {
                HelpTableOfContentsNode interfacesNode = new HelpTableOfContentsNode("Interfaces", IviComDriverHelpFileNames.GetInterfaceSummaryFileName(typeLib),
                    tlbNode);
                tlbNode.ChildNodes.Add(interfacesNode);

                foreach (IviComInterface intf in typeLib.Interfaces.OrderBy(i => i.Name))
                {
                    AddIviComInterfaceTocNode(intf, interfacesNode);
                }
            }

            IviComEnum[] enums = typeLib.GetAllEnums(true);
            if (enums.Any())
            {
                HelpTableOfContentsNode enumsNode = new HelpTableOfContentsNode("Enums", IviComDriverHelpFileNames.GetEnumsSummaryFileName(typeLib),
                    tlbNode);
                tlbNode.ChildNodes.Add(enumsNode);

                foreach (IviComEnum enm in enums.OrderBy(e => e.Name))
                {
                    AddIviComEnumTocNode(enm, enumsNode);
                }
            }
        }

        ///<summary>
        /// Adds TOC node for an IVI-COM class.
        ///</summary>
        ///<param name="cls">The IVI-COM class.</param>
        ///<param name="root">The root node.</param>
        private void AddIviComClassTocNode(IviComClass cls, HelpTableOfContentsNode root)
        {
            HelpTableOfContentsNode classNode = new HelpTableOfContentsNode(String.Format("Class {0}", ((IviComType)cls).Name),
                IviComDriverHelpFileNames.GetClassHtmlFileFilename(cls), root);
            root.ChildNodes.Add(classNode);
        }

        ///<summary>
        /// Adds TOC node for an IVI-COM interface.
        ///</summary>
        ///<param name="intf">The IVI-COM interface.</param>
        ///<param name="root">The root node.</param>
        private void AddIviComInterfaceTocNode(IviComInterface intf, HelpTableOfContentsNode root)
        {
            HelpTableOfContentsNode interfaceNode = new HelpTableOfContentsNode(String.Format("Interface {0}", ((IviComType)intf).Name),
                IviComDriverHelpFileNames.GetInterfaceHtmlFileFilename(intf), root);
            root.ChildNodes.Add(interfaceNode);

            // Uses the same member selection as page generation, so every method and property
            // entry has a written page.
            IviComMethod[] methods = intf.GetAllMethods(false);
            if (methods.Length > 0)
            {
                HelpTableOfContentsNode methodsNode = new HelpTableOfContentsNode("Methods", IviComDriverHelpFileNames.GetMethodSummaryFilename(intf),
                    interfaceNode);
                interfaceNode.ChildNodes.Add(methodsNode);

                foreach (IviComMethod method in methods.OrderBy(m => m.Name))
                {
                    AddIviComMethodTocNode(method, methodsNode);
                }
            }

            IviComProperty[] properties = intf.GetAllProperties(false);
            if (properties.Length > 0)
            {
                HelpTableOfContentsNode propertiesNode = new HelpTableOfContentsNode("Properties", IviComDriverHelpFileNames.GetPropertySummaryFilename(intf),
                    interfaceNode);
                interfaceNode.ChildNodes.Add(propertiesNode);

                foreach (IviComProperty prop in properties.OrderBy(p => p.Name))
                {
                    AddIviComPropertyTocNode(prop, propertiesNode);
                }
            }
        }

        ///<summary>
        /// Adds TOC node for an IVI-COM enum.
        ///</summary>
        ///<param name="enm">The IVI-COM enum.</param>
        ///<param name="root">The root node.</param>
        private void AddIviComEnumTocNode(IviComEnum enm, HelpTableOfContentsNode root)
        {
            HelpTableOfContentsNode enumNode = new HelpTableOfContentsNode(String.Format("Enumeration {0}", ((IviComType)enm).Name),
                IviComDriverHelpFileNames.GetEnumHtmlFileFilename(enm), root);
            root.ChildNodes.Add(enumNode);
        }

        ///<summary>
        /// Adds TOC node for an IVI-COM method.
        ///</summary>
        ///<param name="method">The IVI-COM method.</param>
        ///<param name="root">The root node.</param>
        private void AddIviComMethodTocNode(IviComMethod method, HelpTableOfContentsNode root)
        {
            HelpTableOfContentsNode methodNode = new HelpTableOfContentsNode(String.Format("Method {0}", ((IviComMethodAndPropertyBase)method).Name),
                IviComDriverHelpFileNames.GetMethodHtmlFileFilename(method), root);
            root.ChildNodes.Add(methodNode);
        }

        ///<summary>
        /// Adds TOC node for an IVI-COM property.
        ///</summary>
        ///<param name="property">The IVI-COM property.</param>
        ///<param name="root">The root node.</param>
        private void AddIviComPropertyTocNode(IviComProperty property, HelpTableOfContentsNode root)
        {
            HelpTableOfContentsNode propertyNode = new HelpTableOfContentsNode(String.Format("Property {0}", ((IviComMethodAndPropertyBase)property).Name),
                IviComDriverHelpFileNames.GetPropertyHtmlFileFilename(property), root);
            root.ChildNodes.Add(propertyNode);
        }

        ///<summary>
        /// Sets the TOC node to the IVI-COM errors and warnings page.
        ///</summary>
        ///<param name="driver">The driver.</param>
        ///<param name="rootNode">The TOC node.</param>
        private void AddIviComErrorsWarningsTocNode(DriverBase driver, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviComErrorsWarningsFilename(driver);
        }

        ///<summary>
        /// Adds a TOC node for the IviC library.
        ///</summary>
        ///<param name="iviCLib">The library object.</param>
        ///<param name="rootNode">The root node.</param>
        private void AddIviCTocRootNode(IviCLibrary iviCLib, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetBranchHtmlFileFilename(iviCLib.RootNode);
            AddIviCLibraryTocEntries(iviCLib.RootNode, rootNode);
        }

        private void AddIviCLibraryTocEntries(IviCBranchNode branch, HelpTableOfContentsNode parentNode)
        {
            // Only branches, functions and attributes produce entries; children of any other kind
            // are ignored.
            foreach (IviCNode n in branch.GetImmediateChildren().OrderBy(n => n.DisplayName))
            {
                if (n is IviCBranchNode)
                {
                    IviCBranchNode b = (IviCBranchNode)n;
                    // Empty branches are skipped, and so is their recursion, so no entries appear
                    // for their descendants.
                    if (!b.SubtreeContainsAnyAttributes(true) && !b.SubtreeContainsAnyFunctions(true))
                    {
                        continue;
                    }
                    HelpTableOfContentsNode branchNode = new HelpTableOfContentsNode(String.Format("{0}", n.DisplayName),
                        IviComDriverHelpFileNames.GetBranchHtmlFileFilename((IviCBranchNode)n), parentNode);
                    parentNode.ChildNodes.Add(branchNode);
                    AddIviCLibraryTocEntries(b, branchNode);
                }
                else if (n is IviCFunction)
                {
                    IviCFunction f = (IviCFunction)n;
                    if (f.Excluded)
                    {
                        continue;
                    }
                    HelpTableOfContentsNode functionNode = new HelpTableOfContentsNode(String.Format("{0}", n.DisplayName),
                        IviComDriverHelpFileNames.GetFunctionHtmlFileFilename((IviCFunction)n), parentNode);
                    parentNode.ChildNodes.Add(functionNode);
                }
                else if (n is IviCAttribute)
                {
                    IviCAttribute a = (IviCAttribute)n;
                    if (a.Excluded)
                    {
                        continue;
                    }
                    HelpTableOfContentsNode attributeNode = new HelpTableOfContentsNode(String.Format("{0}", n.DisplayName),
                        IviComDriverHelpFileNames.GetAttributeHtmlFileFilename((IviCAttribute)n), parentNode);
                    parentNode.ChildNodes.Add(attributeNode);
                }
            }
        }

        ///<summary>
        /// Adds TOC nodes for the IviC (Functions and Attributes) page.
        ///</summary>
        ///<param name="iviCLib">The library object.</param>
        ///<param name="rootNode">The parent TOC node.</param>
        private void AddIviCLibraryFunctionsAndAttributesTocNode(IviCLibrary iviCLib, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviCNamespaceFilename(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
        }

        ///<summary>
        /// Sets the TOC node to the IviC errors and warnings page.
        ///</summary>
        ///<param name="iviCLib">The library object.</param>
        ///<param name="rootNode">The TOC node.</param>
        private void AddIviCErrorsWarningsTocNode(IviCLibrary iviCLib, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviCErrorsWarningsFilename(iviCLib);
        }

        ///<summary>
        /// Adds a TOC node for the IviC Functions-only page.
        ///</summary>
        ///<param name="iviCLib">The library object.</param>
        ///<param name="rootNode">The parent TOC node.</param>
        private void AddIviCLibraryFunctionsOnlyTocNode(IviCLibrary iviCLib, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviCNamespaceFilename(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);
            // Entries are sorted by Name but titled with PrefixedName.
            foreach (IviCFunction function in iviCLib.GetAllFunctions().OrderBy(t => t.Name))
            {
                if (function.Excluded)
                {
                    continue;
                }
                HelpTableOfContentsNode functionNode = new HelpTableOfContentsNode(String.Format("{0}", function.PrefixedName),
                    IviComDriverHelpFileNames.GetFunctionHtmlFileFilename(function), rootNode);
                rootNode.ChildNodes.Add(functionNode);
            }
        }

        ///<summary>
        /// Adds a TOC node for the IviC Attributes-only page.
        ///</summary>
        ///<param name="iviCLib">The library object.</param>
        ///<param name="rootNode">The parent TOC node.</param>
        private void AddIviCLibraryAttributesOnlyTocNode(IviCLibrary iviCLib, HelpTableOfContentsNode rootNode)
        {
            rootNode.Url = IviComDriverHelpFileNames.GetIviCNamespaceFilename(iviCLib,
                IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);
            // Entries are sorted by Name but titled with PrefixedName, just as for functions.
            foreach (IviCAttribute attribute in iviCLib.GetAllAttributes().OrderBy(a => a.Name))
            {
                if (attribute.Excluded)
                {
                    continue;
                }
                HelpTableOfContentsNode attribNode = new HelpTableOfContentsNode(String.Format("{0}", attribute.PrefixedName),
                    IviComDriverHelpFileNames.GetAttributeHtmlFileFilename(attribute), rootNode);
                rootNode.ChildNodes.Add(attribNode);
            }
        }

        #endregion
    }
}
