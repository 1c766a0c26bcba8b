/*
 * Writes the HTML help pages for a COM driver, and for its IVI-C library when there is one, and
 * fills in the help table of contents that links to those pages. GenerateHelp checks its arguments
 * and passes them to Generate on a new instance. The overrides here supply the display name,
 * project name, description, F1 root keyword and topic generator. WriteHtmlTocCore writes each
 * page to the output folder and records a HelpTopic for it. AddContent then builds
 * table-of-contents nodes for placeholder kinds in the template. The node URLs come from the same
 * Filenames calls, with the same filters, used to write the pages, so each link points at a page
 * that was written.
 */
namespace ZennoVex.Nimbus.Help
{
    using System;
    using System.IO;
    using System.Linq;
    using ZennoVex.Nimbus.Help.ObjectModel;
    using ZennoVex.Nimbus.IviC;
    using ZennoVex.Nimbus.IviCom;
    using ZennoVex.Utility;

    public class IviComDriverHelpGenerator : HelpGenerator
    {
        #region GenerateHelp

        /// <summary>
        /// Static entry point. Each call creates its own generator, so separate calls share no
        /// instance state. Only driver, template and outputFolderPath are checked here; the help3
        /// arguments and formats go to Generate unchecked.
        /// </summary>
        public static void GenerateHelp(IviComDriver driver,
                                        IviComDriverHtmlTemplate template,
                                        string outputFolderPath,
                                        string help3OutputFolder,
                                        string help3ContentFileBaseName,
                                        bool help3ContentWillBeSigned,
                                        HelpFormats formats)
        {
            if (driver == null)
                throw new ArgumentNullException("driver");
            
            if (template == null)
                throw new ArgumentNullException("template");
            
            // An empty folder path is rejected with ArgumentNullException too, not
            // ArgumentException, so callers catching by exception type should expect this one for
            // both cases.
            if (String.IsNullOrEmpty(outputFolderPath))
                throw new ArgumentNullException("outputFolderPath");

            var generator = new IviComDriverHelpGenerator();

            generator.Generate(driver,
                               template,
                               outputFolderPath,
                               help3OutputFolder,
                               help3ContentFileBaseName,
                               help3ContentWillBeSigned,
                               formats);
        }

        #endregion
        
        #region GetDriverDisplayName

        /// <summary>Get help-system specific name for the driver.</summary>
        /// <param name="driver">A driver.</param>        
        /// <returns>The help-system specific name for the driver.</returns>
        protected override string GetDriverDisplayName(DriverBase driver)
        {
            // The label says whether a C library comes with the COM driver. For example, a driver
            // named "Scope" with IviC set gives "Scope COM/C Help", and without IviC it gives
            // "Scope COM Help".
            string driverKind = driver.IviC == null ? "COM" : "COM/C";

            return String.Format("{0} {1} Help", driver.Name, driverKind);
        }

        #endregion

        #region GetHelpProjectDescription

        /// <summary>Get help-system specific description for the project.</summary>
        /// <param name="driver">The driver.</param>
        /// <returns>Help-system specific description for the project.</returns>
        protected override string GetHelpProjectDescription(DriverBase driver)
        {
            // The description comes from the COM part of the driver, even when an IVI-C library is
            // also present.
            return driver.IviCom.Description;
        }
        
        #endregion

        #region GetHelpProjectName

        /// <summary>Get help-system specific name for the project.</summary>
        /// <param name="driver">The driver.</param>
        /// <returns>Help-system specific name for the project.</returns>
        protected override string GetHelpProjectName(DriverBase driver)
        {
            // The 32-bit module name doubles as the help project name.
            return driver.ModuleName32;
        }

        #endregion

        #region CreateHelpTopicGenerator

        protected override HelpTopicGenerator CreateHelpTopicGenerator(HtmlTemplate template)
        {
            // The template must be an IviComDriverHtmlTemplate or this cast throws
            // InvalidCastException. GenerateHelp's typed parameter ensures that on its own path.
            return new IviComDriverHelpTopicGenerator((IviComDriverHtmlTemplate)template);
        }

        #endregion
        
        #region WriteHtmlTocCore

        protected override void WriteHtmlTocCore(DriverBase driver,
                                                 string outputFolderPath,
                                                 string htmlFolderName,
                                                 string htmlFolderPath,
                                                 HelpProject project,
                                                 HelpTopicGenerator generator)
        {
            // This cast assumes the generator was made by CreateHelpTopicGenerator above; a
            // generator of any other type throws here.
            var g = (IviComDriverHelpTopicGenerator)generator;

            // The hierarchy and flat pages are written first. Their file names are the URLs that
            // AddComMethodsKind and AddComMethodsAlphabeticalKind later put on the top
            // table-of-contents nodes.
            string fileName = Filenames.GetIviComHierarchyFileName();
            string content = g.Boilerplate.GetIviComHierarchy(driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            project.Topics.Add(new HelpTopic(fileName, content));

            fileName = Filenames.GetIviComFlatFileName();
            content = g.Boilerplate.GetIviComFlat(driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);

            project.Topics.Add(new HelpTopic(fileName, content));

            // Pages for the driver's own type library come first, then pages for each referenced
            // library.
            project.Topics.AddRange(WriteHtmlPagesForTypeLibrary(driver, g, driver.IviCom.TypeLib, outputFolderPath));

            var importedTypeLibs = driver.IviCom.TypeLib.GetAllReferencedTypeLibraries();
            foreach (var importedTypeLib in importedTypeLibs)
            {
                // Referenced libraries marked IsImported get no pages. The table-of-contents
                // methods apply the same test, so they never link into a library that had no pages
                // written.
                if (! importedTypeLib.IsImported)
                    project.Topics.AddRange(WriteHtmlPagesForTypeLibrary(driver, g, importedTypeLib, outputFolderPath));
            }

            // IVI-C pages are produced only when the driver carries an IviC part; a COM-only
            // driver skips them.
            if (driver.IviC != null)
                project.Topics.AddRange(WriteHtmlPagesForIviCLibrary(driver, g, driver.IviC.Library, outputFolderPath));
        }
        
        #endregion

        #region GetRootNodeF1KeyWord
        
        protected override string GetRootNodeF1KeyWord(DriverBase driver)
        {
            // The namespace is repeated on both sides of "::". For example, namespace "ScopeLib"
            // gives "ScopeLib::ScopeLib".
            return String.Format("{0}::{0}",
                                 driver.IviCom.TypeLib.Namespace);
        }

        #endregion

        #region Private methods

        #region WriteHtmlPagesForTypeLibrary

        /// <summary>
        /// Produces every page for one type library in a fixed order: namespace page, errors and
        /// warnings page, classes, interfaces, then enums. The three helpers append to the shared
        /// topics list, which is then returned as an array for AddRange.
        /// </summary>
        private HelpTopic[] WriteHtmlPagesForTypeLibrary(DriverBase driver,
                                                         IviComDriverHelpTopicGenerator generator,
                                                         IviComTypeLibrary typeLibrary,
                                                         string outputFolderPath)
        {
            var topics = new System.Collections.Generic.List<HelpTopic>();

            string fileName = Filenames.GetIviComNamespaceFileName(typeLibrary);
            string content = generator.IviComNamespace.GetFileContent(typeLibrary, driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);

            topics.Add(new HelpTopic(fileName, content));

            // This file name is built from the driver alone, not from typeLibrary.
            fileName = Filenames.GetIviComErrorsWarningsFileName(driver);
            content = generator.IviComErrorsWarnings.GetFileContent(driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);

            topics.Add(new HelpTopic(fileName, content));

            WriteIviComClasses(driver, generator, typeLibrary, outputFolderPath, typeLibrary.Classes, topics);
            WriteIviComInterfaces(driver, generator, typeLibrary, outputFolderPath, typeLibrary.Interfaces, topics);
            WriteIviComEnums(driver, generator, typeLibrary, outputFolderPath, typeLibrary.GetAllEnums(true), topics);

            return topics.ToArray();
        }

        /// <summary>
        /// The "Classes" node page is written even when the library has no classes, unlike the
        /// interface and enum groups, which are skipped when empty. The loop reads
        /// typeLibrary.Classes directly.
        /// </summary>
        private static void WriteIviComClasses(DriverBase driver,
                                               IviComDriverHelpTopicGenerator generator,
                                               IviComTypeLibrary typeLibrary,
                                               string outputFolderPath,
                                               NamedItemCollection<IviComClass> classes,
                                               System.Collections.Generic.List<HelpTopic> topics)
        {
            string fileName = Filenames.GetIviComClassesNodeFileName(typeLibrary);
            string content = generator.IviComNamespace.GetClassesNodeFileContent(typeLibrary, driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);

            topics.Add(new HelpTopic(fileName, content));
            
            foreach (IviComClass cls in typeLibrary.Classes)
            {
                fileName = Filenames.GetIviComClassFileName(cls);
                content = generator.IviComClass.GetFileContent(cls, driver);

                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                // Unlike the node pages, member pages also record an upper-cased name and the
                // item's HelpContextId in the topic.
                topics.Add(new HelpTopic(fileName, content, cls.Name.ToUpper(), cls.HelpContextId));
            }
        }
        
        /// <summary>
        /// Writes the interfaces group page and, for each interface, its own page plus optional
        /// Methods and Properties groups with one page per member. Nothing at all is written when
        /// the library has no interfaces.
        /// </summary>
        private static void WriteIviComInterfaces(DriverBase driver,
                                                  IviComDriverHelpTopicGenerator generator,
                                                  IviComTypeLibrary typeLibrary,
                                                  string outputFolderPath,
                                                  NamedItemCollection<IviComInterface> interfaces,
                                                  System.Collections.Generic.List<HelpTopic> topics)
        {
            if (typeLibrary.Interfaces.Any())
            {
                string fileName = Filenames.GetIviComInterfacesNodeFileName(typeLibrary);
                string content = generator.IviComNamespace.GetInterfacesNodeFileContent(typeLibrary, driver);

                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                topics.Add(new HelpTopic(fileName, content));

                foreach (var iface in typeLibrary.Interfaces)
                {
                    fileName = Filenames.GetIviComInterfaceFileName(iface);
                    content = generator.IviComInterface.GetFileContent(iface, driver);

                    File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                    topics.Add(new HelpTopic(fileName, content, iface.Name.ToUpper(), iface.HelpContextId));

                    // The same GetAllMethods(false) and GetAllProperties(false) calls are made in
                    // AddComInterfaceNode(IviComInterface, ...), so the Methods and Properties
                    // table-of-contents entries match the pages written here.
                    var methods = iface.GetAllMethods(false);
                    // An interface with no methods gets no Methods node page, and no
                    // table-of-contents Methods node is built for it either.
                    if (methods.Length > 0)
                    {
                        fileName = Filenames.GetIviComMethodsNodeFileName(iface);
                        content = generator.IviComInterface.GetMethodsNodeFileContent(iface, driver);

                        File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                        topics.Add(new HelpTopic(fileName, content));

                        foreach (var method in methods)
                        {
                            fileName = Filenames.GetIviComMethodFileName(method);
                            content = generator.IviComMethod.GetFileContent(method, driver);

                            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                            // The topic name joins the interface and member names, upper-cased,
                            // with "::". For example, interface "IScope" with method "Init" gives
                            // "ISCOPE::INIT". The interface name is taken from method.Interface
                            // rather than from the loop's iface.
                            topics.Add(new HelpTopic(fileName, content, method.Interface.Name.ToUpper() + "::" + method.Name.ToUpper(), method.HelpContextId));
                        }
                    }

                    var properties = iface.GetAllProperties(false);
                    if (properties.Length > 0)
                    {
                        fileName = Filenames.GetIviComPropertyNodeFileName(iface);
                        content = generator.IviComInterface.GetPropertiesNodeFileContent(iface, driver);

                        File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                        topics.Add(new HelpTopic(fileName, content));

                        foreach (var property in properties)
                        {
                            fileName = Filenames.GetIviComPropertyFileName(property);
                            content = generator.IviComProperty.GetFileContent(property, driver);

                            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                            // Properties follow the same pattern as methods. For example, property
                            // "Range" on interface "IScope" gives "ISCOPE::RANGE".
                            topics.Add(new HelpTopic(fileName, content, property.Interface.Name.ToUpper() + "::" + property.Name.ToUpper(), property.HelpContextId));
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The enums array comes from GetAllEnums(true) in the caller.
        /// AddComMethodsAlphabeticalKind makes the same call, so pages and table-of-contents
        /// entries cover the same enums.
        /// </summary>
        private static void WriteIviComEnums(DriverBase driver,
                                             IviComDriverHelpTopicGenerator generator,
                                             IviComTypeLibrary typeLibrary,
                                             string outputFolderPath,
                                             IviComEnum[] enums,
                                             System.Collections.Generic.List<HelpTopic> topics)
        {
            // With an empty array neither the group page nor any enum page is written.
            if (enums.Any())
            {
                string fileName = Filenames.GetIviComEnumsNodeFileName(typeLibrary);
                string content = generator.IviComNamespace.GetEnumsNodeFileContent(typeLibrary, driver);

                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                topics.Add(new HelpTopic(fileName, content));

                foreach (var enumeration in enums)
                {
                    fileName = Filenames.GetIviComEnumFileName(enumeration);
                    content = generator.IviComEnum.GetFileContent(enumeration, driver);

                    File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                    topics.Add(new HelpTopic(fileName, content, enumeration.Name.ToUpper(), enumeration.HelpContextId));
                }
            }
        }

        #endregion

        #region WriteHtmlPagesForIviCLibrary

        /// <summary>
        /// Writes the IVI-C pages: three library index pages (functions and attributes, functions
        /// only, attributes only), an errors and warnings page, one page per non-excluded function
        /// and attribute, and one page per branch that has content. None of these topics carry an
        /// upper-cased name or a context id.
        /// </summary>
        private HelpTopic[] WriteHtmlPagesForIviCLibrary(DriverBase driver,
                                                         IviComDriverHelpTopicGenerator generator,
                                                         IviCLibrary library,
                                                         string outputFolderPath)
        {
            var topics = new System.Collections.Generic.List<HelpTopic>();

            // The PageKind passed to Filenames must match the one passed to GetFileContent, or the
            // file name would not describe its content. The alphabetical table-of-contents methods
            // use these same three names as URLs.
            string fileName = Filenames.GetIviCLibraryFileName(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
            string content = generator.IviCLibrary.GetFileContent(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes, driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            topics.Add(new HelpTopic(fileName, content));

            fileName = Filenames.GetIviCLibraryFileName(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);
            content = generator.IviCLibrary.GetFileContent(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly, driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            topics.Add(new HelpTopic(fileName, content));

            fileName = Filenames.GetIviCLibraryFileName(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);
            content = generator.IviCLibrary.GetFileContent(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly, driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            topics.Add(new HelpTopic(fileName, content));

            fileName = Filenames.GetIviCErrorsWarningsFileName(library);
            content = generator.IviCErrorsWarnings.GetFileContent(library, driver);

            File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
            topics.Add(new HelpTopic(fileName, content));

            // Excluded functions get no page. AddIviCChildren and AddIviCFunctionsAlphabeticalKind
            // apply the same Excluded filter, so no table-of-contents entry points at a missing
            // page.
            foreach (var function in library.GetAllFunctions().Where(f => !f.Excluded))
            {
                fileName = Filenames.GetIviFcFunctionFileName(function);
                content = generator.IviCFunction.GetFileContent(function, driver);

                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                topics.Add(new HelpTopic(fileName, content));
            }

            foreach (var attribute in library.GetAllAttributes().Where(a => !a.Excluded))
            {
                fileName = Filenames.GetIviFcAttributeFileName(attribute);
                content = generator.IviCAttribute.GetFileContent(attribute, driver);

                File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                topics.Add(new HelpTopic(fileName, content));
            }

            // A branch gets a page only when its subtree holds at least one attribute or function.
            // AddIviCChildren uses the identical test before adding a branch node, so empty
            // branches are absent from both the pages and the table of contents.
            foreach (var branch in library.GetAllBranches())
            {
                if (branch.SubtreeContainsAnyAttributes(true) || branch.SubtreeContainsAnyFunctions(true))
                {
                    fileName = Filenames.GetIviCBranchFileName(branch);
                    content = generator.IviCBranch.GetFileContent(branch, driver);

                    File.WriteAllText(Path.Combine(outputFolderPath, fileName), content);
                    topics.Add(new HelpTopic(fileName, content));
                }
            }

            return topics.ToArray();
        }        

        #endregion
        
        #region AddContent

        /// <summary>
        /// Dispatches a template placeholder to the method that fills that table-of-contents node.
        /// Every IviC case reads driver.IviC.Library, so a template that uses those placeholders
        /// needs a driver with an IviC part. Any unrecognised placeholder throws
        /// InvalidOperationException.
        /// </summary>
        protected override void AddContent(string content, DriverBase driver, HelpTableOfContentsNode tocNode)
        {
            switch (content)
            {
                case Convention._ComMethods_:
                    AddComMethodsKind(driver, tocNode);
                    break;
                case Convention._ComMethodsAlphabetical_:
                    AddComMethodsAlphabeticalKind(driver, tocNode);
                    break;
                case Convention._ComErrorsWarnings_:
                    AddComErrorsWarningsKind(driver, tocNode);
                    break;
                case Convention._IviCMethods_:
                    AddIviCMethodsKind(driver.IviC.Library, tocNode);
                    break;
                case Convention._IviCMethodsAlphabetical_:
                    AddIviCMethodsAlphabeticalKind(driver.IviC.Library, tocNode);
                    break;
                case Convention._IviCErrorsWarnings_:
                    AddIviCErrorsWarningsKind(driver.IviC.Library, tocNode);
                    break;
                case Convention._IviCAttributesAlphabetical_:
                    AddIviCAttributesAlphabeticalKind(driver.IviC.Library, tocNode);
                    break;
                case Convention._IviCFunctionsAlphabetical_:
                    AddIviCFunctionsAlphabeticalKind(driver.IviC.Library, tocNode);
                    break;
                default:
                    throw new InvalidOperationException(String.Format("Internal error! Encountered unknown content type '{0}' in help generator HTML template.", content));
            }
        }

        /// <summary>
        /// Builds the hierarchical COM view. The node links to the hierarchy page, and each
        /// library's root interface hangs below it: the driver's own library first, then referenced
        /// libraries that are not marked IsImported.
        /// </summary>
        private void AddComMethodsKind(DriverBase driver, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviComHierarchyFileName();

            AddComMethodsKind(driver, driver.IviCom.TypeLib, tocNode);

            var importedTypeLibs = driver.IviCom.TypeLib.GetAllReferencedTypeLibraries();

            foreach (var importedTypeLib in importedTypeLibs)
            {
                if (! importedTypeLib.IsImported)
                    AddComMethodsKind(driver, importedTypeLib, tocNode);
            }
        }

        private void AddComMethodsKind(DriverBase driver, IviComTypeLibrary typeLibrary, HelpTableOfContentsNode parentNode)
        {
            // A library without a root interface adds nothing to the tree.
            var interfaceNode = typeLibrary.RootInterface;

            if (interfaceNode != null)
            {
                var item = new HelpTableOfContentsNode(String.Format("{0}", interfaceNode.Name), Filenames.GetIviComInterfaceFileName(interfaceNode), parentNode);

                parentNode.ChildNodes.Add(item);

                AddComInterfaceNode(driver, interfaceNode, item);
            }
        }

        /// <summary>
        /// The driver parameter is passed along but not otherwise used.
        /// </summary>
        private void AddComInterfaceNode(DriverBase driver, IviComInterface interfaceNode, HelpTableOfContentsNode parentNode)
        {
            // Members
            foreach (IviComMethodAndPropertyBase memberNode in interfaceNode.GetAllMembers(true).OrderBy(n => n.Name))
            {
                if (memberNode is IviComMethod)
                    AddComMethodNode(driver, (IviComMethod)memberNode, parentNode);
                else if (memberNode is IviComProperty)
                    AddComPropertyNode(driver, (IviComProperty)memberNode, parentNode);
            }
        }

        private void AddComMethodNode(DriverBase driver, IviComMethod methodNode, HelpTableOfContentsNode parentNode)
        {
            // In the hierarchical view entries show the bare name, while the alphabetical view
            // adds " Method" or " Property".
            var item = new HelpTableOfContentsNode(String.Format("{0}", methodNode.Name), Filenames.GetIviComMethodFileName(methodNode), parentNode);

            parentNode.ChildNodes.Add(item);
        }

        private void AddComPropertyNode(DriverBase driver, IviComProperty propertyNode, HelpTableOfContentsNode parentNode)
        {
            var item = new HelpTableOfContentsNode(String.Format("{0}", propertyNode.Name), Filenames.GetIviComPropertyFileName(propertyNode), parentNode);

            parentNode.ChildNodes.Add(item);

            // A property that leads to another interface, or to a repeated-capability item, gets
            // that interface's members nested under it. This is how the hierarchy follows the
            // driver's object tree. The cast requires propertyNode.Type to be an IviComInterface
            // in these cases.
            if (propertyNode.IsInterfaceReferenceProperty || propertyNode.IsRepeatedCapabilityItemProperty)
                AddComInterfaceNode(driver, (IviComInterface)propertyNode.Type, item);
        }

        /// <summary>
        /// Builds the flat, alphabetical COM view, linked to the flat page. It uses the same
        /// library selection as the hierarchical view.
        /// </summary>
        private void AddComMethodsAlphabeticalKind(DriverBase driver, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviComFlatFileName();

            AddComMethodsAlphabeticalKind(driver.IviCom.TypeLib, tocNode);

            var importedTypeLibs = driver.IviCom.TypeLib.GetAllReferencedTypeLibraries();

            foreach (var importedTypeLib in importedTypeLibs)
            {
                if (! importedTypeLib.IsImported)
                    AddComMethodsAlphabeticalKind(importedTypeLib, tocNode);
            }
        }

        /// <summary>
        /// Adds one node per type library, titled with its namespace. Under it come "Classes",
        /// "Interfaces" and "Enumerated Types" groups, each added only when non-empty and sorted by
        /// name.
        /// </summary>
        private void AddComMethodsAlphabeticalKind(IviComTypeLibrary typeLibrary, HelpTableOfContentsNode tocNode)
        {
            var typeLibNode = new HelpTableOfContentsNode(typeLibrary.Namespace, Filenames.GetIviComNamespaceFileName(typeLibrary), tocNode);
            tocNode.ChildNodes.Add(typeLibNode);

            var classesNode = typeLibrary.Classes;

            // An empty library still gets a classes page written by WriteIviComClasses, but no
            // "Classes" node here.
            if (classesNode.Any())
            {
                var item = new HelpTableOfContentsNode("Classes", Filenames.GetIviComClassesNodeFileName(typeLibrary), typeLibNode);
                typeLibNode.ChildNodes.Add(item);

                foreach (var classNode in classesNode.OrderBy(n => n.Name))
                    AddComClassNode(classNode, item);
            }

            var interfacesNode = typeLibrary.Interfaces;

            if (interfacesNode.Any())
            {
                var item = new HelpTableOfContentsNode("Interfaces", Filenames.GetIviComInterfacesNodeFileName(typeLibrary), typeLibNode);
                typeLibNode.ChildNodes.Add(item);

                foreach (var interfaceNode in interfacesNode.OrderBy(n => n.Name))
                    AddComInterfaceNode(interfaceNode, item);
            }

            var enumsNode = typeLibrary.GetAllEnums(true);

            if (enumsNode.Any())
            {
                var item = new HelpTableOfContentsNode("Enumerated Types", Filenames.GetIviComEnumsNodeFileName(typeLibrary), typeLibNode);
                typeLibNode.ChildNodes.Add(item);

                foreach (var enumNode in enumsNode.OrderBy(n => n.Name))
                    AddComEnumNode(enumNode, item);
            }
        }

        /// <summary>
        /// The class label gets a suffix; for example, class "Scope" shows as "Scope Class".
        /// </summary>
        private void AddComClassNode(IviComClass classNode, HelpTableOfContentsNode parentNode)
        {
            var item = new HelpTableOfContentsNode(String.Format("{0} Class", classNode.Name), Filenames.GetIviComClassFileName(classNode), parentNode);

            parentNode.ChildNodes.Add(item);
        }

        /// <summary>
        /// Overload for the alphabetical view. It differs from the hierarchical
        /// AddComInterfaceNode, which lists members directly without Methods and Properties groups
        /// and recurses through properties.
        /// </summary>
        private void AddComInterfaceNode(IviComInterface interfaceNode, HelpTableOfContentsNode parentNode)
        {
            var item = new HelpTableOfContentsNode(String.Format("{0} Interface", interfaceNode.Name), Filenames.GetIviComInterfaceFileName(interfaceNode), parentNode);

            parentNode.ChildNodes.Add(item);

            var methodsNode = interfaceNode.GetAllMethods(false);
            var propertiesNode = interfaceNode.GetAllProperties(false);

            // An empty member list leaves out its group node, which matches the pages skipped in
            // WriteIviComInterfaces.
            if (methodsNode.Length > 0)
            {
                var methodsSubNode = new HelpTableOfContentsNode("Methods", Filenames.GetIviComMethodsNodeFileName(interfaceNode), item);

                item.ChildNodes.Add(methodsSubNode);

                foreach (IviComMethod method in methodsNode.OrderBy(n => n.Name))
                    AddComMethodNode(method, methodsSubNode);
            }

            if (propertiesNode.Length > 0)
            {
                var propertiesSubNode = new HelpTableOfContentsNode("Properties", Filenames.GetIviComPropertyNodeFileName(interfaceNode), item);

                item.ChildNodes.Add(propertiesSubNode);

                foreach (IviComProperty property in propertiesNode.OrderBy(n => n.Name))
                    AddComPropertyNode(property, propertiesSubNode);
            }
        }

        private void AddComEnumNode(IviComEnum enumNode, HelpTableOfContentsNode parentNode)
        {
            var item = new HelpTableOfContentsNode(String.Format("{0} Enumerated Type", enumNode.Name), Filenames.GetIviComEnumFileName(enumNode), parentNode);

            parentNode.ChildNodes.Add(item);
        }

        private void AddComMethodNode(IviComMethod methodNode, HelpTableOfContentsNode parentNode)
        {
            var item = new HelpTableOfContentsNode(String.Format("{0} Method", methodNode.Name), Filenames.GetIviComMethodFileName(methodNode), parentNode);

            parentNode.ChildNodes.Add(item);
        }

        private void AddComPropertyNode(IviComProperty propertyNode, HelpTableOfContentsNode parentNode)
        {
            var item = new HelpTableOfContentsNode(String.Format("{0} Property", propertyNode.Name), Filenames.GetIviComPropertyFileName(propertyNode), parentNode);

            parentNode.ChildNodes.Add(item);
        }

        /// <summary>
        /// The errors placeholder becomes a plain link to the COM errors and warnings page, with no
        /// child nodes.
        /// </summary>
        private void AddComErrorsWarningsKind(DriverBase driver, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviComErrorsWarningsFileName(driver);
        }
        
        /// <summary>
        /// The IVI-C function hierarchy starts at the library's root branch page and fills the
        /// children recursively.
        /// </summary>
        private void AddIviCMethodsKind(IviCLibrary library, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviCBranchFileName(library.RootNode);
            AddIviCChildren(library.RootNode, tocNode);
        }

        private void AddIviCChildren(IviCBranchNode branchNode, HelpTableOfContentsNode parentNode)
        {
            // Children are sorted by DisplayName at each level, and branch nodes recurse. Children
            // that are not a branch, function or attribute are skipped.
            foreach (IviCNode child in branchNode.GetImmediateChildren().OrderBy(n => n.DisplayName))
            {
                if (child is IviCBranchNode)
                {
                    var branch = (IviCBranchNode)child;
                    
                    // Same content test as the branch pages in WriteHtmlPagesForIviCLibrary, so
                    // each branch node links to a page that was written. A branch with no content
                    // is dropped together with its whole subtree.
                    if (branch.SubtreeContainsAnyAttributes(true) || branch.SubtreeContainsAnyFunctions(true))
                    {
                        var item = new HelpTableOfContentsNode(String.Format("{0}", child.DisplayName), Filenames.GetIviCBranchFileName((IviCBranchNode)child), parentNode);

                        parentNode.ChildNodes.Add(item);

                        AddIviCChildren(branch, item);
                    }
                }
                else if (child is IviCFunction)
                {
                    // Excluded functions are left out here, just as they get no page.
                    if (! ((IviCFunction)child).Excluded)
                    {
                        var item = new HelpTableOfContentsNode(String.Format("{0}", child.DisplayName), Filenames.GetIviFcFunctionFileName((IviCFunction)child), parentNode);

                        parentNode.ChildNodes.Add(item);
                    }
                }
                else if (child is IviCAttribute)
                {
                    if (! ((IviCAttribute)child).Excluded)
                    {
                        var item = new HelpTableOfContentsNode(String.Format("{0}", child.DisplayName), Filenames.GetIviFcAttributeFileName((IviCAttribute)child), parentNode);

                        parentNode.ChildNodes.Add(item);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only a link to the combined functions-and-attributes index page; no children are added.
        /// </summary>
        private void AddIviCMethodsAlphabeticalKind(IviCLibrary library, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviCLibraryFileName(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsAndAttributes);
        }
        
        /// <summary>
        /// Only a link to the IVI-C errors and warnings page; no children are added.
        /// </summary>
        private void AddIviCErrorsWarningsKind(IviCLibrary library, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviCErrorsWarningsFileName(library);
        }

        private void AddIviCFunctionsAlphabeticalKind(IviCLibrary library, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviCLibraryFileName(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.FunctionsOnly);

            // Entries are sorted by Name but labelled with PrefixedName, and excluded functions
            // are filtered out after sorting. Each entry links to the per-function page written in
            // WriteHtmlPagesForIviCLibrary.
            foreach (var function in library.GetAllFunctions().OrderBy(f => f.Name).Where(f => !f.Excluded))
            {
                var item = new HelpTableOfContentsNode(String.Format("{0}", function.PrefixedName), Filenames.GetIviFcFunctionFileName(function), tocNode);

                tocNode.ChildNodes.Add(item);
            }
        }

        private void AddIviCAttributesAlphabeticalKind(IviCLibrary library, HelpTableOfContentsNode tocNode)
        {
            tocNode.Url = Filenames.GetIviCLibraryFileName(library, IviComDriverIviCLibraryHtmlFileGenerator.PageKind.AttributesOnly);

            // Same scheme for attributes: sorted by Name, shown by PrefixedName, excluded ones
            // dropped, linked to the attributes-only index and the per-attribute pages.
            foreach (var attribute in library.GetAllAttributes().OrderBy(f => f.Name).Where(f => !f.Excluded))
            {
                var item = new HelpTableOfContentsNode(String.Format("{0}", attribute.PrefixedName), Filenames.GetIviFcAttributeFileName(attribute), tocNode);

                tocNode.ChildNodes.Add(item);
            }
        }
        
        #endregion

        #endregion
    }
}
