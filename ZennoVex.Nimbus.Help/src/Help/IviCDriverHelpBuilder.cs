/*
 * Generates driver help from an HTML help template whose XML definition is checked against an
 * embedded schema. The definition lists binary files, boilerplate HTML topics and a tree of
 * table-of-contents entries, each of which can be turned off by a condition evaluated against the
 * driver's defined symbols. BuildHelp runs the steps in order: binaries, then boilerplate topics,
 * then the table of contents and the generated library, function, attribute and branch pages, then
 * the index. The HelpProject built by these steps is then handed to each help-format generator
 * that the Formats flags select.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using ZennoVex.Nimbus.Help.ObjectModel;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Builds the help for one driver and template. The only state kept between calls is the
    /// Formats flags given at construction.
    /// </summary>
    public class IviCDriverHelpBuilder
    {
        /// <summary>
        /// XML namespace of the help definition. Every XPath query below maps the "hlp" prefix to
        /// it, so definition elements must use this namespace or the queries find nothing.
        /// </summary>
        public const string HelpDefinitionNamespace = "http://www.pacificzennovex.com/NimbusDriverStudio/IviCDriverHelpTemplate/2008/1";
        public const string HelpDefinitionNamespacePrefix = "hlp";

        /// <summary>
        /// Builds every format in HelpFormats.All.
        /// </summary>
        public IviCDriverHelpBuilder()
            : this(HelpFormats.All)
        {
        }

        /// <summary>
        /// Formats is a flags value and is tested bit by bit in includeFormat.
        /// </summary>
        public IviCDriverHelpBuilder(HelpFormats formats)
        {
            Formats = formats;
        }

        /// <summary>
        /// Reads the schema again from the assembly's embedded resource on each access, so every
        /// caller gets a new XmlSchema object.
        /// </summary>
        public static XmlSchema DefinitionSchema
        {
            get
            {
                XmlSchema schema = null;
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (Stream schemaStream = assembly.GetManifestResourceStream("ZennoVex.Nimbus.Help.IviC.IviCDriverHelpTemplate_1_0.xsd"))
                {
                    schema = XmlSchema.Read(schemaStream, null);
                }
                return schema;
            }
        }

        /// <summary>
        /// Lists the subfolders of the help templates directory and returns only their last path
        /// segment. For example, a folder "...\Templates\Default" yields "Default".
        /// </summary>
        public static string[] GetHelpTemplates()
        {
            return Directory.GetDirectories(NimbusPaths.IviDriverHelpTemplatesDir).Select(GetFileName).ToArray();
        }

        /// <summary>
        /// Same as the fuller overload with no Help 3 output folder (an empty string) and unsigned
        /// Help 3 content.
        /// </summary>
        public void BuildHelp(DriverBase driver, IviCDriverHtmlTemplate template, string outputFolderPath, string help3ContentFileBaseName)
        {
            this.BuildHelp(driver, template, outputFolderPath, string.Empty, help3ContentFileBaseName);
        }

        /// <summary>
        /// Same as the full overload with help3ContentWillBeSigned set to false.
        /// </summary>
        public void BuildHelp(DriverBase driver, IviCDriverHtmlTemplate template, string outputFolderPath, string help3OutputFolder, string help3ContentFileBaseName)
        {
            this.BuildHelp(driver, template, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, false);
        }

        /// <summary>
        /// Validates the arguments, writes every topic and file into outputFolderPath and then runs
        /// each selected format generator on the finished project. Every generator reads the same
        /// HelpProject, so the topics, index and table of contents must be complete before any of
        /// them runs.
        /// </summary>
        public void BuildHelp(DriverBase driver, IviCDriverHtmlTemplate template, string outputFolderPath, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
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
            // Creates the output folder before anything is written into it, because the topic
            // writers call File.Write* directly.
            FolderUtility.EnsureExists(outputFolderPath);
            HelpProject project = this.WriteHelpTopics(driver, template, outputFolderPath);
            if (this.includeFormat(HelpFormats.Help1))
            {
                Help1xGenerator.WriteAllFiles(project, outputFolderPath);
            }
            if (this.includeFormat(HelpFormats.Help2))
            {
                // The Help 2 collection name is the driver name plus "Help", e.g. "MyDriverHelp"
                // for a driver named "MyDriver".
                Help20Generator.WriteAllFiles(project, driver.Name + "Help", outputFolderPath);
            }
            if (this.includeFormat(HelpFormats.Help3))
            {
                Help30Generator.WriteAllFiles(project, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
            }
        }

        /// <summary>
        /// True only when every bit of f is set in Formats. For example, with Formats = Help1 |
        /// Help3, asking for Help2 returns false.
        /// </summary>
        private bool includeFormat(HelpFormats f)
        {
            return (this.Formats & f) == f;
        }

        /// <summary>
        /// Writes only the binary files that the template's table of contents lists. The project
        /// built here gets only the library prefix, and no topics, index or help formats are
        /// produced.
        /// </summary>
        public void WriteBinaries(DriverBase driver, IviCDriverHtmlTemplate template, string outputFolderPath)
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
            IviCDriverHelpTopicGenerator generator = new IviCDriverHelpTopicGenerator(template);
            HelpProject project = new HelpProject(driver.IviC.Library.Prefix);
            this.Project = project;
            XmlDocument definition = this.ParseDefinition(template);
            this.WriteBinaries(driver, generator, outputFolderPath, project, definition);
        }

        /// <summary>
        /// Loads the template's definition text with schema validation turned on. No validation
        /// handler is set, so a definition that breaks the schema throws an
        /// XmlSchemaValidationException and no document is returned.
        /// </summary>
        private XmlDocument ParseDefinition(IviCDriverHtmlTemplate template)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(IviCDriverHelpBuilder.DefinitionSchema);
            using (StringReader textReader = new StringReader(template.Definition))
            using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
            {
                XmlDocument document = new XmlDocument();
                document.Load(xmlReader);
                return document;
            }
        }

        /// <summary>
        /// Fills a HelpProject in a fixed order. Binaries come first, then boilerplate HTML topics,
        /// then the table of contents with its generated pages. The index is built next, from every
        /// topic collected so far, and the table of contents is finalized last. Boilerplate topics
        /// go into the "Topics" subfolder, while generated library pages go into the output folder
        /// itself.
        /// </summary>
        private HelpProject WriteHelpTopics(DriverBase driver, IviCDriverHtmlTemplate template, string outputFolderPath)
        {
            IviCDriverHelpTopicGenerator generator = new IviCDriverHelpTopicGenerator(template);
            string topicsFolderPath = Path.Combine(outputFolderPath, "Topics");
            FolderUtility.EnsureExists(topicsFolderPath);
            // The title and product come from the driver; for example vendor "Acme" and name
            // "Scope" give the title "Acme - ScopeHelp" and the product "ScopeHelp".
            var project = new HelpProject(driver.IviC.Library.Prefix)
            {
                Copyright = driver.Copyright,
                Description = driver.IviC.Description,
                Title = string.Format("{0} - {1}Help", driver.Vendor, driver.Name),
                Vendor = driver.Vendor,
                Product = string.Format("{0}Help", driver.Name)
            };
            this.Project = project;
            XmlDocument definition = this.ParseDefinition(template);
            this.WriteBinaries(driver, generator, outputFolderPath, project, definition);
            // Runs before the table of contents is built, so the topics written here are already
            // in project.Topics when AddTableOfContents looks up existing URLs.
            this.WriteHtmlTopics(driver, generator, "Topics", topicsFolderPath, project, definition);
            this.WriteTableOfContents(driver, generator, outputFolderPath, "Topics", topicsFolderPath, project, definition);
            // Every topic, boilerplate or generated, goes into the index. Adding topics after this
            // loop would leave them out of the index.
            foreach (HelpTopic topic in project.Topics)
            {
                project.Index.Add(topic);
            }
            project.FinalizeTableOfContents();
            return project;
        }

        /// <summary>
        /// Takes each Binary element found at any depth under TableOfContents. The element is
        /// skipped when FilePath is empty or its Condition is false. Otherwise the file's bytes
        /// come from the template boilerplate and are written to
        /// outputFolderPath\FilesFolder\FilePath, and the project records the path relative to the
        /// output folder.
        /// </summary>
        private void WriteBinaries(DriverBase driver, IviCDriverHelpTopicGenerator generator, string outputFolderPath, HelpProject project, XmlDocument definition)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(definition.NameTable);
            namespaceManager.AddNamespace(IviCDriverHelpBuilder.HelpDefinitionNamespacePrefix, IviCDriverHelpBuilder.HelpDefinitionNamespace);
            foreach (XmlElement element in definition.SelectNodes("/hlp:IviCDriverHelpTemplate/hlp:TableOfContents//hlp:Binary", namespaceManager))
            {
                string filePath = element.GetAttribute("FilePath");
                string condition = element.GetAttribute("Condition");
                string filesFolderPath = element.GetAttribute("FilesFolder");
                if (!string.IsNullOrEmpty(filePath) == true && this.evaluateCondition(driver, condition) == true)
                {
                    // When FilesFolder is empty, Path.Combine yields outputFolderPath itself, so
                    // the binary lands directly in the output folder.
                    string helpBinariesFolder = Path.Combine(outputFolderPath, filesFolderPath);
                    FolderUtility.EnsureExists(helpBinariesFolder);
                    File.WriteAllBytes(Path.Combine(helpBinariesFolder, filePath), generator.Boilerplate.GetBinaryFileContent(filePath));
                    project.Binaries.Add(new HelpItem(Path.Combine(filesFolderPath, filePath)));
                }
            }
        }

        /// <summary>
        /// Takes each HtmlFile element found at any depth under TableOfContents and, when its
        /// FilePath is set and its Condition holds, writes the driver-specific boilerplate HTML
        /// into the topics folder. The topic's URL is relative ("Topics\page.htm"), while the file
        /// itself is written to the absolute folder.
        /// </summary>
        private void WriteHtmlTopics(DriverBase driver, IviCDriverHelpTopicGenerator generator, string helpTopicsFolderPath, string helpTopicsAbsoluteFolderPath, HelpProject project, XmlDocument definition)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(definition.NameTable);
            namespaceManager.AddNamespace(IviCDriverHelpBuilder.HelpDefinitionNamespacePrefix, IviCDriverHelpBuilder.HelpDefinitionNamespace);
            foreach (XmlElement element in definition.SelectNodes("/hlp:IviCDriverHelpTemplate/hlp:TableOfContents//hlp:HtmlFile", namespaceManager))
            {
                string filePath = element.GetAttribute("FilePath");
                string condition = element.GetAttribute("Condition");
                if (!string.IsNullOrEmpty(filePath) == true && this.evaluateCondition(driver, condition) == true)
                {
                    string fileContent = generator.Boilerplate.GetHtmlFileContent(filePath, driver);
                    File.WriteAllText(Path.Combine(helpTopicsAbsoluteFolderPath, filePath), fileContent);
                    project.Topics.Add(new HelpTopic(Path.Combine(helpTopicsFolderPath, filePath), fileContent));
                }
            }
        }

        /// <summary>
        /// Builds the table-of-contents tree from the definition's Root element, if there is one,
        /// and then the page that links to the top-level entries. It then writes the generated
        /// pages for the library, its errors and warnings, and each included function, attribute
        /// and branch. These generated pages use the bare file name as both URL and path under
        /// outputFolderPath.
        /// </summary>
        private void WriteTableOfContents(DriverBase driver, IviCDriverHelpTopicGenerator generator, string outputFolderPath, string helpTopicsFolderPath, string helpTopicsAbsoluteFolderPath, HelpProject project, XmlDocument definition)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(definition.NameTable);
            namespaceManager.AddNamespace(IviCDriverHelpBuilder.HelpDefinitionNamespacePrefix, IviCDriverHelpBuilder.HelpDefinitionNamespace);
            XmlNode root = definition.SelectSingleNode("/hlp:IviCDriverHelpTemplate/hlp:TableOfContents/hlp:Root", namespaceManager);

            if (root != null)
            {
                this.AddTableOfContents(null, driver, generator, root, project.TableOfContents.ChildNodes, project, helpTopicsFolderPath, helpTopicsAbsoluteFolderPath);
                // Must run after AddTableOfContents, because it reads the top-level entries that
                // call has just added.
                this.WriteTableOfContentsUniqueEntry(root, driver, generator, project);
            }

            string fileName = CodeGenFilenames.HelpFile(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
            string content = generator.Library.GetFileContent(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            project.Topics.Add(new HelpTopic(fileName, content));

            fileName = CodeGenFilenames.HelpFile(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);
            content = generator.Library.GetFileContent(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            project.Topics.Add(new HelpTopic(fileName, content));

            fileName = CodeGenFilenames.HelpFile(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);
            content = generator.Library.GetFileContent(driver.IviC.Library, IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            project.Topics.Add(new HelpTopic(fileName, content));

            fileName = CodeGenFilenames.HelpFile(driver.IviC.Library);
            content = generator.ErrorsWarnings.GetFileContent(driver.IviC.Library, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            project.Topics.Add(new HelpTopic(fileName, content));

            // Functions and attributes flagged Excluded get no page. Branches get a page only when
            // their subtree holds any function or attribute. This matches the test AddChildNodes
            // uses, so each branch entry in the tree has a page written here.
            foreach (IviCFunction f in driver.IviC.Library.GetAllFunctions().Where(Filter))
            {
                fileName = CodeGenFilenames.HelpFile(f);
                content = generator.Function.GetFileContent(f, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                project.Topics.Add(new HelpTopic(fileName, content));
            }

            foreach (IviCAttribute a in driver.IviC.Library.GetAllAttributes().Where(Filter))
            {
                fileName = CodeGenFilenames.HelpFile(a);
                content = generator.Attribute.GetFileContent(a, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                project.Topics.Add(new HelpTopic(fileName, content));
            }

            foreach (IviCBranchNode b in driver.IviC.Library.GetAllBranches().Where(Filter))
            {
                fileName = CodeGenFilenames.HelpFile(b);
                content = generator.Branch.GetFileContent(b, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                project.Topics.Add(new HelpTopic(fileName, content));
            }
        }

        /// <summary>
        /// Builds the content of the page that links to the top-level table-of-contents entries,
        /// but only when Root has a non-empty FilePath. Only direct children of the table of
        /// contents become links, not deeper entries. The result is stored on the project and not
        /// written to disk here.
        /// </summary>
        private void WriteTableOfContentsUniqueEntry(XmlNode root, DriverBase driver, IviCDriverHelpTopicGenerator generator, HelpProject project)
        {
            XmlAttribute filePathAttribute = root.Attributes["FilePath"];
            if (filePathAttribute == null)
            {
                return;
            }

            string filePath = filePathAttribute.Value;
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            StringBuilder fileContent = new StringBuilder(generator.TocRoot.GetTocRootFileContent(filePath, driver));

            StringBuilder content = new StringBuilder();
            foreach (HelpTableOfContentsNode node in project.TableOfContents.ChildNodes)
            {
                content.Append(generator.TocRoot.GetTopicLink(node.Title, node.Url));
            }

            // Fills the two placeholders in the root page template. One gets the joined topic
            // links, the other a heading such as "MyLib - Help" built from the library root node's
            // display name.
            fileContent.Replace("$ci_IviCDriverHelpBuilder.HtmlTemplate_1_0.Boilerplate.TocRoot.TopicItems$", content.ToString());
            fileContent.Replace("$ci_IviCDriverHelpBuilder.HtmlTemplate_1_0.Boilerplate.TocRoot.Start$", string.Format("{0} - Help", driver.IviC.Library.RootNode.DisplayName));
            project.TocRootContent = fileContent.ToString();
            project.TocRootNodeId = generator.TocRoot.TocRootNodeId;
        }

        /// <summary>
        /// Walks the immediate TableOfContentsNode children of xmlNode and calls itself for each
        /// included entry, so the XML nesting becomes the node tree. An entry whose Condition is
        /// false is skipped together with all its descendants.
        /// </summary>
        private void AddTableOfContents(HelpTableOfContentsNode parent, DriverBase driver, IviCDriverHelpTopicGenerator generator, XmlNode xmlNode, Collection<HelpTableOfContentsNode> nodes, HelpProject project, string helpTopicsFolderPath, string helpTopicsAbsoluteFolderPath)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlNode.OwnerDocument.NameTable);
            namespaceManager.AddNamespace(IviCDriverHelpBuilder.HelpDefinitionNamespacePrefix, IviCDriverHelpBuilder.HelpDefinitionNamespace);

            foreach (XmlElement element in xmlNode.SelectNodes("hlp:TableOfContentsNode", namespaceManager))
            {
                string condition = element.GetAttribute("Condition");
                if (this.evaluateCondition(driver, condition) == false)
                {
                    continue;
                }

                string filePath = element.GetAttribute("FilePath");
                string caption = element.GetAttribute("Caption");
                string generatedFileKind = element.GetAttribute("GeneratedFileKind");
                string additionalFilePath = element.GetAttribute("AdditionalFilePath");

                HelpTableOfContentsNode node = new HelpTableOfContentsNode(parent);

                // Each entry needs a boilerplate file, a generated page kind, or both. Otherwise
                // an exception is thrown.
                if (string.IsNullOrEmpty(filePath) && string.IsNullOrEmpty(generatedFileKind))
                {
                    throw new InvalidOperationException(string.Format("Unable to map table-of-contents entry. A value must be provided for either 'FilePath' or 'GeneratedFileKind'. GeneratedFileKind = {0}", generatedFileKind));
                }

                // The content always comes from FilePath. When AdditionalFilePath is set, it
                // replaces FilePath only as the file name written and the URL used, so one
                // boilerplate page can appear under a second name.
                if (!string.IsNullOrEmpty(filePath))
                {
                    string path = filePath;
                    if (!string.IsNullOrEmpty(additionalFilePath))
                    {
                        path = additionalFilePath;
                    }
                    string url = Path.Combine(helpTopicsFolderPath, path);
                    // An exception is thrown when FindTopic already returns a topic for this URL.
                    // For example, the same FilePath under two entries without different
                    // AdditionalFilePath values fails on the second one.
                    if (project.FindTopic(url) == null)
                    {
                        string topicContent = generator.Boilerplate.GetHtmlFileContent(filePath, driver);
                        File.WriteAllText(Path.Combine(helpTopicsAbsoluteFolderPath, path), topicContent);
                        project.Topics.Add(new HelpTopic(url, topicContent));
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format("Unable to map table-of-contents entry. An attempt was made to add the same help topic to the help several times: {0}", path));
                    }
                    node.Url = url;
                }

                // A caption takes priority. Otherwise the title comes from the topic found at the
                // node's URL, if any.
                if (!string.IsNullOrEmpty(caption))
                {
                    node.Title = caption;
                }
                else
                {
                    HelpTopic t = project.FindTopic(node.Url);
                    if (t != null)
                    {
                        node.Title = t.TocTitle;
                    }
                }

                // Replaces the driver name and library prefix tokens in the title. For example,
                // "$ci_IviC.LibraryPrefix$ Overview" becomes "MyLib Overview" for the prefix
                // "MyLib".
                node.Title = node.Title.Replace("$ci_Config.DriverName$", driver.Name);
                node.Title = node.Title.Replace("$ci_IviC.LibraryPrefix$", driver.IviC.Library.Prefix);

                // A generated kind runs after the FilePath branch and overwrites node.Url. With
                // both set, the entry keeps its title from the caption or the boilerplate topic
                // but links to the generated page. Any other value throws an exception.
                if (!string.IsNullOrEmpty(generatedFileKind))
                {
                    switch (generatedFileKind)
                    {
                        case "IviCLibraryRoot":
                            this.MapLibraryRoot(driver.IviC.Library, node);
                            break;
                        case "IviCLibraryAndFunctionsAndAttributes":
                            this.MapFunctionsAndAttributes(driver.IviC.Library, node);
                            break;
                        case "IviCLibraryAndFunctions":
                            this.MapLibraryAndFunctions(driver.IviC.Library, node);
                            break;
                        case "IviCLibraryAndAttributes":
                            this.MapLibraryAndAttributes(driver.IviC.Library, node);
                            break;
                        case "IviCErrorsAndWarnings":
                            this.MapErrorsAndWarnings(driver.IviC.Library, node);
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Unable to map table-of-contents entry. The attempt specified an unsupported 'GeneratedFileKind' value of {0}", generatedFileKind));
                    }
                }

                // The node is added before its children are read, so it is in its parent's list
                // even when a descendant later throws.
                nodes.Add(node);
                this.AddTableOfContents(node, driver, generator, element, node.ChildNodes, project, helpTopicsFolderPath, helpTopicsAbsoluteFolderPath);
            }
        }

        /// <summary>
        /// Links the entry to the library root's page and then fills it with the branch tree below
        /// it.
        /// </summary>
        private void MapLibraryRoot(IviCLibrary library, HelpTableOfContentsNode node)
        {
            node.Url = CodeGenFilenames.HelpFile(library.RootNode);
            AddChildNodes(library.RootNode, node);
        }

        /// <summary>
        /// Adds the children of a branch, sorted by display name, with " Class", " Function" or "
        /// Property" after each name. A branch is added, and walked in turn, only when its subtree
        /// holds any function or attribute. Excluded functions and attributes are left out. Child
        /// kinds other than these three are ignored.
        /// </summary>
        private void AddChildNodes(IviCBranchNode branch, HelpTableOfContentsNode parentNode)
        {
            foreach (IviCNode child in branch.GetImmediateChildren().OrderBy(SortSelect))
            {
                if (child is IviCBranchNode)
                {
                    IviCBranchNode b = (IviCBranchNode)child;
                    if (b.SubtreeContainsAnyAttributes(true) == true || b.SubtreeContainsAnyFunctions(true) == true)
                    {
                        HelpTableOfContentsNode c = new HelpTableOfContentsNode(string.Format("{0} Class", child.DisplayName), CodeGenFilenames.HelpFile((IviCBranchNode)child), parentNode);
                        parentNode.ChildNodes.Add(c);
                        this.AddChildNodes(b, c);
                    }
                }
                else if (child is IviCFunction)
                {
                    IviCFunction f = (IviCFunction)child;
                    if (f.Excluded == false)
                    {
                        HelpTableOfContentsNode c = new HelpTableOfContentsNode(string.Format("{0} Function", child.DisplayName), CodeGenFilenames.HelpFile((IviCFunction)child), parentNode);
                        parentNode.ChildNodes.Add(c);
                    }
                }
                else if (child is IviCAttribute)
                {
                    IviCAttribute a = (IviCAttribute)child;
                    if (a.Excluded == false)
                    {
                        HelpTableOfContentsNode c = new HelpTableOfContentsNode(string.Format("{0} Property", child.DisplayName), CodeGenFilenames.HelpFile((IviCAttribute)child), parentNode);
                        parentNode.ChildNodes.Add(c);
                    }
                }
            }
        }

        /// <summary>
        /// Links the entry to the library page that lists both functions and attributes. No child
        /// entries are added.
        /// </summary>
        private void MapFunctionsAndAttributes(IviCLibrary library, HelpTableOfContentsNode node)
        {
            node.Url = CodeGenFilenames.HelpFile(library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
        }

        /// <summary>
        /// Links the entry to the library's errors and warnings page, written under the same file
        /// name in WriteTableOfContents.
        /// </summary>
        private void MapErrorsAndWarnings(IviCLibrary library, HelpTableOfContentsNode node)
        {
            node.Url = CodeGenFilenames.HelpFile(library);
        }

        /// <summary>
        /// Links the entry to the functions-only page and adds one child per function that is not
        /// excluded. Each child is named by the function's prefixed name, in SortSelect order.
        /// </summary>
        private void MapLibraryAndFunctions(IviCLibrary library, HelpTableOfContentsNode node)
        {
            node.Url = CodeGenFilenames.HelpFile(library, IviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);
            foreach (IviCFunction f in library.GetAllFunctions().OrderBy(SortSelect).Where(FilterSelect))
            {
                HelpTableOfContentsNode child = new HelpTableOfContentsNode(string.Format("{0} Function", f.PrefixedName), CodeGenFilenames.HelpFile(f), node);
                node.ChildNodes.Add(child);
            }
        }

        /// <summary>
        /// Attribute counterpart of MapLibraryAndFunctions. Children are named "&lt;prefixed
        /// name&gt; Property" and link to each attribute's own page.
        /// </summary>
        private void MapLibraryAndAttributes(IviCLibrary library, HelpTableOfContentsNode node)
        {
            node.Url = CodeGenFilenames.HelpFile(library, IviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);
            foreach (IviCAttribute a in library.GetAllAttributes().OrderBy(SortSelect).Where(FilterSelect))
            {
                HelpTableOfContentsNode child = new HelpTableOfContentsNode(string.Format("{0} Property", a.PrefixedName), CodeGenFilenames.HelpFile(a), node);
                node.ChildNodes.Add(child);
            }
        }

        /// <summary>
        /// Evaluates a template condition against the symbols the driver defines. Every Binary,
        /// HtmlFile and TableOfContentsNode element goes through this.
        /// </summary>
        private bool evaluateCondition(DriverBase driver, string expression)
        {
            return ExpressionEvaluator.Evaluate(expression, driver.GetDefinedSymbols());
        }

        /// <summary>
        /// Method-group adapter for Select in GetHelpTemplates. It keeps only the last segment of a
        /// directory path.
        /// </summary>
        private static string GetFileName(string p)
        {
            return Path.GetFileName(p);
        }

        /// <summary>
        /// Excluded functions get no page in WriteTableOfContents.
        /// </summary>
        private static bool Filter(IviCFunction f)
        {
            return !f.Excluded;
        }

        private static bool Filter(IviCAttribute a)
        {
            return !a.Excluded;
        }

        /// <summary>
        /// A branch gets a page when anything in its subtree is a function or an attribute. This is
        /// the same test AddChildNodes uses to list the branch.
        /// </summary>
        private static bool Filter(IviCBranchNode b)
        {
            return b.SubtreeContainsAnyFunctions(true) || b.SubtreeContainsAnyAttributes(true);
        }

        /// <summary>
        /// Sort key for tree children in AddChildNodes: the node's display name.
        /// </summary>
        private static string SortSelect(IviCNode n)
        {
            return n.DisplayName;
        }

        /// <summary>
        /// Sort key for function lists: the function's Name. The entries are still shown by
        /// PrefixedName, so the displayed order follows Name.
        /// </summary>
        private static string SortSelect(IviCFunction f)
        {
            return f.Name;
        }

        /// <summary>
        /// Same test as Filter(IviCFunction), so the listed functions match the pages written.
        /// </summary>
        private static bool FilterSelect(IviCFunction f)
        {
            return !f.Excluded;
        }

        private static string SortSelect(IviCAttribute a)
        {
            return a.Name;
        }

        /// <summary>
        /// Same test as Filter(IviCAttribute), so the listed attributes match the pages written.
        /// </summary>
        private static bool FilterSelect(IviCAttribute a)
        {
            return !a.Excluded;
        }

        /// <summary>
        /// Holds the project from the most recent WriteBinaries or WriteHelpTopics call.
        /// </summary>
        private HelpProject Project { get; set; }

        /// <summary>
        /// Chosen at construction and read by includeFormat.
        /// </summary>
        private HelpFormats Formats { get; set; }
    }
}
