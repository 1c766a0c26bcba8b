/*
 * Generates help source material for a driver. It reads an XML template definition, validated
 * against an embedded schema, writes binary files and HTML topic pages for every documented type
 * and member into an output folder, and records them in a HelpProject. The table of contents comes
 * from the template's nested tableOfContents elements, with two generated subtrees: a flat
 * per-assembly listing of types and members, and a hierarchy that follows the driver's root
 * interface through its interface-reference properties. The finished project, with its index
 * filled from all topics, goes to the Help 1.x, 2.0 and 3.0 writers that the HelpFormats flags
 * select. The driver from the last BuildHelp or WriteBinaries call is kept in a property that NCL
 * filtering and the hierarchy builder read, and one static counter supplies topic sequence
 * numbers.
 */
using ZennoVex.Nimbus.Help.ObjectModel;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace ZennoVex.Nimbus.Help
{
  /// <summary>
  /// Holds per-build state in its Driver and HelpProject properties, and each call to BuildHelp or
  /// WriteBinaries replaces both.
  /// </summary>
  public class IviNetDriverHelpBuilder
  {
    /// <summary>
    /// Template definition elements must be in this namespace. Every XPath query below binds the
    /// prefix hlp to it, so elements in any other namespace are not matched.
    /// </summary>
    public const string HelpDefinitionNamespace = @"http://www.galnedor.com/NimbusDriverStudio/IviNetDriverHelpTemplate/2011/1";
    /// <summary>
    /// Prefix string matching the hlp prefix that the queries bind to HelpDefinitionNamespace.
    /// </summary>
    public const string HelpDefinitionNamespacePrefix = "hlp";



    #region Fields / Properties

    /// <summary>
    /// Driver of the current build, set by BuildHelp and WriteBinaries before any output is
    /// generated. IsNclType and the hierarchy table-of-contents code read this property rather than
    /// their driver argument.
    /// </summary>
    private DriverBase Driver
    {
      get;
      set;
    }

    /// <summary>
    /// Project of the most recent build; each build replaces it with a new instance.
    /// </summary>
    private HelpProject HelpProject
    {
      get;
      set;
    }

    /// <summary>
    /// Flags naming which help formats BuildHelp writes; HasHelpFormat tests them bit-wise.
    /// </summary>
    private HelpFormats HelpFormats
    {
      get;
      set;
    }

    /// <summary>
    /// Counter shared by every instance in the process. It is not reset between builds, so a second
    /// build continues numbering where the first stopped. NextSequenceNumber returns the current
    /// value and then increments it, so the first numbered topic gets 1.
    /// </summary>
    private static int _sequenceNumber = 1;


    #endregion

    #region Construction

    /// <summary>
    /// Default builder that writes all help formats.
    /// </summary>
    public IviNetDriverHelpBuilder()
      : this(HelpFormats.All)
    {
    }

    /// <summary>
    /// Stores the format flags that BuildHelp later tests; nothing else is initialised until a
    /// build runs.
    /// </summary>
    public IviNetDriverHelpBuilder(HelpFormats formats)
    {
      this.HelpFormats = formats;
    }

    #endregion



    /// <summary>
    /// Each access reads and parses the embedded schema resource again and returns a new XmlSchema
    /// instance. XmlSchema.Read gets no validation handler, so a malformed schema raises an
    /// exception instead of being reported through a callback.
    /// </summary>
    public static XmlSchema DefinitionSchema
    {
      get
      {
        XmlSchema schema = null;

        Assembly asm = Assembly.GetExecutingAssembly();
        // The resource name must match the embedded resource's full manifest name exactly, because
        // manifest resource lookups are case-sensitive.
        using (Stream stream = asm.GetManifestResourceStream("ZennoVex.Nimbus.CodeGenerators.HelpSchemas.IviNetDriverHelpTemplateV1.xsd"))
        {
          schema = XmlSchema.Read(stream, null);
        }

        return schema;
      }
    }


    /// <summary>
    /// Lists the names of the immediate subfolders of the templates directory; each folder is one
    /// available template. Files and deeper folders are ignored, the order is whatever
    /// Directory.GetDirectories returns, and an empty directory gives an empty array.
    /// </summary>
    public static string[] GetHelpTemplates()
    {
      List<string> names = new List<string>();

      foreach (string path in Directory.GetDirectories(NimbusPaths.IviDriverHelpTemplatesDir))
      {
        // Path.GetFileName on a directory path yields its last segment, e.g. a path ending in
        // Templates\Standard gives Standard.
        names.Add(Path.GetFileName(path));
      }

      return names.ToArray();
    }

    /// <summary>
    /// Builds the full help project and writes every requested format. The driver, template and
    /// output folder are required; the Help 3 arguments are only passed through to the Help 3
    /// writer.
    /// </summary>
    public void BuildHelp(DriverBase driver, IviNetDriverHtmlTemplate template, string outputFolderPath, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
    {
      if (driver == null)
      {
        throw new ArgumentNullException(Strings.Arg_Driver);
      }

      if (template == null)
      {
        throw new ArgumentNullException(Strings.Arg_Template);
      }

      // An empty path is rejected with the same ArgumentNullException as a null one.
      if (String.IsNullOrEmpty(outputFolderPath))
      {
        throw new ArgumentNullException(Strings.Arg_OutputFolderPath);
      }


      // Must be set before building, because IsNclType and the hierarchy builder read this
      // property instead of the driver argument.
      this.Driver = driver;

      FolderUtility.EnsureExists(outputFolderPath);


      // All formats share this single project. It is built once, with every topic file already on
      // disk, and the writers below only consume it.
      HelpProject hp = BuildHelpProject(driver, template, outputFolderPath);



      // Each format is checked on its own, so any combination of flags writes the matching outputs
      // in Help 1, Help 2, Help 3 order. With no flags set, only the project and its topic files
      // are produced.
      if (HasHelpFormat(HelpFormats.Help1))
      {
        Help1xGenerator.WriteAllFiles(hp, outputFolderPath);
      }


      if (HasHelpFormat(HelpFormats.Help2))
      {
        Help20Generator.WriteAllFiles(hp, driver.Name + Strings.Help1xProjectNameSuffix, outputFolderPath);
      }


      if (HasHelpFormat(HelpFormats.Help3))
      {
        // Help 3 also receives its own output folder, content base name and signing flag, none of
        // which the other formats use.
        Help30Generator.WriteAllFiles(hp, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
      }
    }


    /// <summary>
    /// True only when every bit of format is set in HelpFormats. For a single flag this is a plain
    /// membership test. With HelpFormats = Help1, asking for Help1 gives true, while asking for
    /// Help1 | Help2 gives false because the Help2 bit is missing.
    /// </summary>
    private bool HasHelpFormat(HelpFormats format)
    {
      return (this.HelpFormats & format) == format;
    }

    /// <summary>
    /// Writes only the template's generated binary files and records them in a new project named
    /// after the driver assembly. No topics or table of contents are built, and the project is kept
    /// in HelpProject rather than returned.
    /// </summary>
    public void WriteBinaries(DriverBase driver, IviNetDriverHtmlTemplate template, string outputFolderPath)
    {
      if (driver == null)
      {
        throw new ArgumentNullException(Strings.Arg_Driver);
      }

      if (template == null)
      {
        throw new ArgumentNullException(Strings.Arg_Template);
      }

      if (String.IsNullOrEmpty(outputFolderPath))
      {
        throw new ArgumentNullException(Strings.Arg_OutputFolderPath);
      }


      this.Driver = driver;

      FolderUtility.EnsureExists(outputFolderPath);


      IviNetDriverHelpTopicGenerator gen = new IviNetDriverHelpTopicGenerator(template);
      
      // The project name is the driver assembly's file name without extension, e.g. MyDriver.dll
      // gives MyDriver.
      HelpProject hp = new HelpProject(Path.GetFileNameWithoutExtension(driver.IviNet.Assembly.FileName));
      this.HelpProject = hp;


      this.SaveBinaries(driver, gen, outputFolderPath, hp, LoadTemplateDefinition(template));
    }


    /// <summary>
    /// Parses the template's definition string into an XmlDocument while validating it against
    /// DefinitionSchema. No ValidationEventHandler is attached, so the first schema violation
    /// throws during Load and no document is returned.
    /// </summary>
    private XmlDocument LoadTemplateDefinition(IviNetDriverHtmlTemplate template)
    {
      XmlReaderSettings xrSettings = new XmlReaderSettings();
      xrSettings.ValidationType = ValidationType.Schema;
      xrSettings.Schemas.Add(IviNetDriverHelpBuilder.DefinitionSchema);


      // The document is fully loaded before the reader is disposed, so the returned document does
      // not depend on the reader.
      using (StringReader sr = new StringReader(template.Definition))
      {
        XmlReader xr = XmlReader.Create(sr, xrSettings);

        XmlDocument xd = new XmlDocument();
        xd.Load(xr);
        return xd;
      }
    }


    /// <summary>
    /// Builds the complete project, and the order matters. Binaries are written first, then
    /// template topic files, then the table of contents and generated API topics. Only after all
    /// topics exist is the index filled and the table of contents finalized. Template-listed pages
    /// and table-of-contents resources share the Help1 topics subfolder, while API topics go to the
    /// output root.
    /// </summary>
    private HelpProject BuildHelpProject(DriverBase driver, IviNetDriverHtmlTemplate template, string outputFolderPath)
    {
      IviNetDriverHelpTopicGenerator gen = new IviNetDriverHelpTopicGenerator(template);


      // Template topics and table-of-contents resources are written below this subfolder, and
      // their topic paths are the subfolder name joined with the file name, relative to the output
      // root.
      string help1TopicsFolderPath = Path.Combine(outputFolderPath, Strings.Help1xNodeRootFolderName);
      FolderUtility.EnsureExists(help1TopicsFolderPath);

      // Metadata comes from the driver; Title and Product are built from format strings filled
      // with the vendor and name.
      HelpProject hp = new HelpProject(Path.GetFileNameWithoutExtension(driver.IviNet.Assembly.FileName));
      hp.Copyright = driver.Copyright;
      hp.Description = driver.IviNet.Description;
      hp.Title = String.Format(Strings.ProjectTitleFormat, driver.Vendor, driver.Name);
      hp.Vendor = driver.Vendor;
      hp.Product = String.Format(Strings.ProjectProductFormat, driver.Name);
      this.HelpProject = hp;

      XmlDocument definition = LoadTemplateDefinition(template);


      SaveBinaries(driver, gen, outputFolderPath, hp, definition);
      // Writes an HTML page for each fileGeneration entry into the Help1 topics subfolder and
      // registers it with the subfolder-prefixed path.
      SaveTopics(driver, gen, Strings.Help1xNodeRootFolderName, help1TopicsFolderPath, hp, definition);

      // This overload builds the template table of contents, then the hierarchy and flat summary
      // pages and all per-assembly API topics.
      SaveTopics(driver, outputFolderPath, gen, Strings.Help1xNodeRootFolderName, help1TopicsFolderPath, hp, definition);


      // Every topic is added to the index, including category and overload-group pages that carry
      // no sequence number.
      foreach (HelpTopic topic in hp.Topics)
      {
        hp.Index.Add(topic);
      }

      // Called last, once every node from the template and from the generated subtrees is in
      // place.
      hp.FinalizeTableOfContents();


      return hp;
    }


    /// <summary>
    /// Copies each binary file named in the template's fileGeneration section to
    /// outputFolder/relativePath and records it in hp.Binaries under its relative path. Entries
    /// without a name are skipped, and so are entries whose unless condition does not evaluate
    /// true.
    /// </summary>
    private void SaveBinaries(DriverBase driver, IviNetDriverHelpTopicGenerator gen, string outputFolderPath, HelpProject hp, XmlDocument definition)
    {
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(definition.NameTable);
      // Binds the hlp prefix used in the XPath below; without it SelectNodes would throw for an
      // undeclared prefix.
      nsMgr.AddNamespace("hlp", IviNetDriverHelpBuilder.HelpDefinitionNamespace);


      foreach (XmlElement fileSectionElem in definition.SelectNodes("/hlp:template/hlp:context/hlp:fileGeneration/hlp:file", nsMgr))
      {
        string fileName = fileSectionElem.GetAttribute("name");
        string unlessClause = fileSectionElem.GetAttribute("unless");
        // A missing relativePath attribute reads as empty. Path.Combine with an empty segment
        // keeps outputFolderPath, so the file lands in the output root.
        string relativeOutputPath = fileSectionElem.GetAttribute("relativePath");


        if (String.IsNullOrEmpty(fileName))
        {
          continue;
        }

        // The file is produced only when the expression in its unless attribute evaluates true
        // against the driver's defined symbols.
        if (!IsDefined(driver, unlessClause))
        {
          continue;
        }


        string outputPath = Path.Combine(outputFolderPath, relativeOutputPath);
        FolderUtility.EnsureExists(outputPath);

        // The bytes come from the template boilerplate entry of the same name, and any existing
        // file is overwritten.
        File.WriteAllBytes(Path.Combine(outputPath, fileName), gen.Boilerplate.GetBinaryFileContent(fileName));
        // E.g. relativePath images and name logo.gif are recorded as images plus the platform
        // separator plus logo.gif.
        hp.Binaries.Add(new HelpItem(Path.Combine(relativeOutputPath, fileName)));
      }
    }

    /// <summary>
    /// Walks the same fileGeneration entries with the same filters as SaveBinaries. Here each entry
    /// is rendered as an HTML page for the driver and written flat into outputFolderPath, ignoring
    /// relativePath. The topic path is prefixed with dstRootRelativePath so it points into the
    /// subfolder from the output root.
    /// </summary>
    private void SaveTopics(DriverBase driver, IviNetDriverHelpTopicGenerator gen, string dstRootRelativePath, string outputFolderPath, HelpProject hp, XmlDocument definition)
    {
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(definition.NameTable);
      nsMgr.AddNamespace("hlp", IviNetDriverHelpBuilder.HelpDefinitionNamespace);


      foreach (XmlElement fileSectionElem in definition.SelectNodes("/hlp:template/hlp:context/hlp:fileGeneration/hlp:file", nsMgr))
      {
        string fileName = fileSectionElem.GetAttribute("name");
        string unlessClause = fileSectionElem.GetAttribute("unless");


        if (String.IsNullOrEmpty(fileName))
        {
          continue;
        }

        if (!IsDefined(driver, unlessClause))
        {
          continue;
        }


        string HtmlText = gen.Boilerplate.GetHtmlFileContent(fileName, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, fileName), HtmlText);
        hp.Topics.Add(new HelpTopic(Path.Combine(dstRootRelativePath, fileName), HtmlText));
      }
    }


    /// <summary>
    /// Builds the template-driven table of contents, writes the interface hierarchy and flat name
    /// summary pages, then generates topics for the driver assembly and every referenced assembly
    /// that is not imported. dstRootRelativePath and help1OutputFolderPath apply only to
    /// table-of-contents resources. The other pages go straight into outputFolderPath and are
    /// registered under bare file names.
    /// </summary>
    private void SaveTopics(DriverBase driver, string outputFolderPath, IviNetDriverHelpTopicGenerator gen, string dstRootRelativePath, string help1OutputFolderPath, HelpProject hp, XmlDocument definition)
    {
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(definition.NameTable);
      nsMgr.AddNamespace("hlp", IviNetDriverHelpBuilder.HelpDefinitionNamespace);



      // Only the first tableOfContents element is used. If the template has none, no
      // table-of-contents nodes and no TOC root are created.
      XmlNode ndTocRoots = definition.SelectSingleNode("/hlp:template/hlp:context/hlp:tableOfContents", nsMgr);
      if (ndTocRoots != null)
      {
        // Top-level template nodes go straight into the project's table of contents; deeper ones
        // are attached by recursion.
        BuildTableOfContents(null, driver, gen, ndTocRoots, hp.TableOfContents.ChildNodes, hp, dstRootRelativePath, help1OutputFolderPath);

        // Must run after BuildTableOfContents, because the TOC root page lists links to the
        // top-level nodes that call just created.
        CreateTocRootIfSpecified(ndTocRoots, driver, gen, hp);
      }



      // These two summary pages are the Url targets that BuildStandardTableOfContents and
      // BuildIviNetTableOfContents give to the hierarchy and flat content nodes.
      string HtmlFileName = Strings.HtmlPartInterfaceHierarchyFileName;
      string HtmlText2 = gen.Boilerplate.GetIviNetHierarchy(driver);
      // Written to the output root, not the Help1 subfolder, and registered under the bare file
      // name.
      File.WriteAllText(Path.Combine(outputFolderPath, HtmlFileName), HtmlText2);
      hp.Topics.Add(new HelpTopic(HtmlFileName, HtmlText2));

      HtmlFileName = Strings.HtmlPartFlatNameFileName;
      HtmlText2 = gen.Boilerplate.GetIviNetFlat(driver);
      File.WriteAllText(Path.Combine(outputFolderPath, HtmlFileName), HtmlText2);
      hp.Topics.Add(new HelpTopic(HtmlFileName, HtmlText2));


      // The driver's own assembly is processed first, then referenced assemblies in the order
      // GetAllReferencedAssemblies returns.
      hp.Topics.AddRange(SaveTopics(driver, gen, driver.IviNet.Assembly, outputFolderPath));


      foreach (IviNetAssembly asm in driver.IviNet.Assembly.GetAllReferencedAssemblies())
      {
        // Imported assemblies get no topics. Both generated table-of-contents subtrees use the
        // same filter, so their links match pages that were written.
        if (!asm.IsImported)
        {
          hp.Topics.AddRange(SaveTopics(driver, gen, asm, outputFolderPath));
        }
      }
    }


    /// <summary>
    /// Builds the HTML for an optional page at the top of the table of contents, and only when the
    /// tableOfContents element has a non-empty name attribute naming a resource. The resource's
    /// link token is replaced by one link per top-level node, in table order. Its node token is
    /// replaced by TocRootNodeFormat filled with the driver assembly's default namespace. The
    /// result and the generator's node id are stored on the project.
    /// </summary>
    private void CreateTocRootIfSpecified(XmlNode tocRootsNode, DriverBase driver, IviNetDriverHelpTopicGenerator gen, HelpProject hp)
    {
      XmlAttribute resourceAttr = tocRootsNode.Attributes["name"];
      if (resourceAttr == null)
      {
        return;
      }

      string resourceName = resourceAttr.Value;
      if (String.IsNullOrEmpty(resourceName))
      {
        return;
      }


      StringBuilder content = new StringBuilder(gen.TocRoot.GetTocRootFileContent(resourceName, driver));
      StringBuilder links = new StringBuilder();

      // Only direct children of the table root are linked; deeper nodes are reached through them.
      foreach (HelpTableOfContentsNode node in hp.TableOfContents.ChildNodes)
      {
        links.Append(gen.TocRoot.GetTopicLink(node.Title, node.Url));
      }

      // StringBuilder.Replace substitutes every occurrence of the token, and leaves the content
      // unchanged if the token is absent.
      content.Replace(Strings.TocRootLinksToken, links.ToString());
      content.Replace(Strings.TocRootNodeToken, String.Format(Strings.TocRootNodeFormat, driver.IviNet.Assembly.DefaultNamespace));

      hp.TocRootContent = content.ToString();
      hp.TocRootNodeId = gen.TocRoot.TocRootNodeId;
    }


    /// <summary>
    /// Recursively turns template node elements under tocElement into HelpTableOfContentsNode
    /// objects appended to nodes. A node may render a resource to an HTML page that becomes its
    /// Url, attach a generated content subtree, or do both; an element with neither throws. Child
    /// elements are processed with the new node as parent, so the XML nesting becomes the table
    /// nesting.
    /// </summary>
    private void BuildTableOfContents(HelpTableOfContentsNode parent, DriverBase driver, IviNetDriverHelpTopicGenerator gen, XmlNode tocElement, Collection<HelpTableOfContentsNode> nodes, HelpProject hp, string dstRootRelativePath, string outputFolderPath)
    {
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(tocElement.OwnerDocument.NameTable);
      nsMgr.AddNamespace("hlp", IviNetDriverHelpBuilder.HelpDefinitionNamespace);


      // The query runs with tocElement as the context node, and each recursive call passes the
      // current element down.
      foreach (XmlElement tocNodeElem in tocElement.SelectNodes(Strings.TocNodeXPath, nsMgr))
      {
        string unlessClause = tocNodeElem.GetAttribute("unless");
        string resourceName = tocNodeElem.GetAttribute("name");
        string title = tocNodeElem.GetAttribute(Strings.TocNodeTitleAttribute);
        string contentId = tocNodeElem.GetAttribute(Strings.TocNodeContentAttribute);
        string outputFileName = tocNodeElem.GetAttribute(Strings.TocNodeOutputAttribute);


        // A skipped element also skips everything nested under it, because recursion happens only
        // for elements that are kept.
        if (!IsDefined(driver, unlessClause))
        {
          continue;
        }


        // The node is created with its parent before validation, but it is added to nodes only
        // after all checks pass, so a throw leaves no partial node in the collection.
        HelpTableOfContentsNode node = new HelpTableOfContentsNode(parent);

        // E.g. an element with neither a name nor a content attribute, both reading as empty,
        // throws here.
        if (String.IsNullOrEmpty(resourceName) && String.IsNullOrEmpty(contentId))
        {
          throw new InvalidOperationException(String.Format(Strings.Err_TocNodeWithoutContent, contentId));
        }


        if (!String.IsNullOrEmpty(resourceName))
        {
          // The output attribute renames the written file. With name intro.htm and output
          // overview.htm, the intro.htm resource is rendered but written and linked as
          // overview.htm.
          string fileName = resourceName;
          if (!String.IsNullOrEmpty(outputFileName))
          {
            fileName = outputFileName;
          }

          string topicPath = Path.Combine(dstRootRelativePath, fileName);
          // Throws when hp.FindTopic already returns a topic for this path. That happens when two
          // nodes write the same output file, or when a fileGeneration entry already wrote the
          // same name into this folder.
          if (hp.FindTopic(topicPath) != null)
          {
            throw new InvalidOperationException(String.Format(Strings.Err_TocNodeDuplicateOutputFile, fileName));
          }

          string HtmlText = gen.Boilerplate.GetHtmlFileContent(resourceName, driver);
          // The page is written into the Help1 topics subfolder, while topicPath is relative to
          // the output root.
          File.WriteAllText(Path.Combine(outputFolderPath, fileName), HtmlText);
          hp.Topics.Add(new HelpTopic(topicPath, HtmlText));

          node.Url = topicPath;
        }


        // An explicit title wins. Otherwise the TocTitle of the topic at node.Url is used, which
        // for a resource node is the page just written.
        if (!String.IsNullOrEmpty(title))
        {
          node.Title = title;
        }
        else
        {
          HelpTopic topic = hp.FindTopic(node.Url);
          if (topic != null)
          {
            node.Title = topic.TocTitle;
          }
        }

        // Tokens are replaced after the title is chosen, so they work both in template titles and
        // in titles taken from pages.
        node.Title = node.Title.Replace(Strings.TocTitleDriverNameToken, driver.Name);

        // The prefix token is replaced only when the driver has an IviC part; otherwise it stays
        // in the title as written.
        if (driver.IviC != null)
        {
          node.Title = node.Title.Replace(Strings.TocTitlePrefixToken, driver.IviC.Library.Prefix);
        }


        // Generated subtrees are added below this node. The flat id builds the per-assembly type
        // listing, the hierarchy id builds the root-interface tree, and any other id throws. Both
        // builders also overwrite node.Url with their matching summary page.
        if (!String.IsNullOrEmpty(contentId))
        {
          if (contentId == Strings.TocContentFlatId)
          {
            BuildIviNetTableOfContents(driver, node);
          }
          else if (contentId == Strings.TocContentHierarchyId)
          {
            BuildStandardTableOfContents(driver, node);
          }
          else
          {
            throw new InvalidOperationException(String.Format(Strings.Err_TocNodeUnknownContent, contentId));
          }
        }


        // The node is added before the recursion, so template children are appended to
        // node.ChildNodes after any generated content nodes.
        nodes.Add(node);

        BuildTableOfContents(node, driver, gen, tocNodeElem, node.ChildNodes, hp, dstRootRelativePath, outputFolderPath);
      }
    }


    /// <summary>
    /// Returns the counter's current value and then advances it; calls from any builder instance
    /// draw from the same sequence.
    /// </summary>
    private static int NextSequenceNumber()
    {
      return _sequenceNumber++;
    }


    /// <summary>
    /// Writes every API page for one assembly and returns them as topics with bare file names. The
    /// order is namespace page, classes, exceptions, interfaces, enums, structs, delegates. Each
    /// category gets a node page only when it has at least one non-NCL type. Type and individual
    /// member pages get a link name and a sequence number; category and member-group pages get
    /// neither.
    /// </summary>
    private HelpTopic[] SaveTopics(DriverBase driver, IviNetDriverHelpTopicGenerator gen, IviNetAssembly asm, string outputFolderPath)
    {
      List<HelpTopic> topics = new List<HelpTopic>();


      // The namespace page is always written, even when the assembly has no documented types.
      string FileName = Strings.HtmlPartRootNamespaceFileName(asm);
      string FileText = gen.IviNetNamespace.GetFileContent(asm, driver);
      File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
      topics.Add(new HelpTopic(FileName, FileText));


      // Exceptions go through the same class routine, since it takes IviNetClass items. The node
      // page text is produced by a delegate, so nothing is rendered for an empty category.
      SaveNodeAndDetails(driver, gen, asm, outputFolderPath, topics, Strings.HtmlPartClassesNamespaceFileName(asm), () => gen.IviNetNamespace.GetClassesNodeFileContent(asm, driver), asm.Classes.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments));
      SaveNodeAndDetails(driver, gen, asm, outputFolderPath, topics, Strings.HtmlPartExceptionsNamespaceFileName(asm), () => gen.IviNetNamespace.GetExceptionsNodeFileContent(asm, driver), asm.Exceptions.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments));


      // These sequences are lazy: Any and the following foreach each enumerate them, so the filter
      // and sort run again.
      IOrderedEnumerable<IviNetInterface> interfaces = asm.Interfaces.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments);
      if (interfaces.Any())
      {
        FileName = Strings.HtmlPartInterfacesNamespaceFileName(asm);
        FileText = gen.IviNetNamespace.GetInterfacesNodeFileContent(asm, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
        topics.Add(new HelpTopic(FileName, FileText));


        foreach (IviNetInterface intf in interfaces)
        {
          FileName = Strings.HtmlPartInterfaceFileName(intf);
          FileText = gen.IviNetInterface.GetFileContent(intf, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(intf), NextSequenceNumber()));


          // Sorting by NameWithGenericArguments places overloads of one name next to each other.
          IOrderedEnumerable<IviNetMethod> methods = intf.GetAllMethods(false).OrderBy(m => m.NameWithGenericArguments);
          if (methods.Any())
          {
            FileName = Strings.HtmlPartInterfaceMethodsNodeFileName(intf);
            FileText = gen.IviNetInterface.GetMethodsNodeFileContent(intf, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            // Names that already have an overload group page; for interfaces the key is
            // NameWithGenericArguments. E.g. two Configure overloads produce one group page,
            // written when the first is met, plus two method pages.
            List<string> overloadedMethods = new List<string>();

            foreach (IviNetMethod method in methods)
            {
              if (method.IsOverloaded && !overloadedMethods.Contains(method.NameWithGenericArguments))
              {
                FileName = Strings.HtmlPartClassOverloadedMethodFileName(method);
                FileText = gen.IviNetMethod.GetOverloadedMethodNodeFileContent(method, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
                topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(method, false, false), NextSequenceNumber()));

                overloadedMethods.Add(method.NameWithGenericArguments);
              }


              FileName = Strings.HtmlPartClassMethodFileName(method);
              FileText = gen.IviNetMethod.GetFileContent(method, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(method, false, true), NextSequenceNumber()));
            }
          }


          IOrderedEnumerable<IviNetProperty> properties = intf.GetAllProperties(false).OrderBy(p => p.Name);
          if (properties.Any())
          {
            FileName = Strings.HtmlPartInterfacePropertiesNodeFileName(intf);
            FileText = gen.IviNetInterface.GetPropertiesNodeFileContent(intf, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            foreach (IviNetProperty property in properties)
            {
              FileName = Strings.HtmlPartClassPropertyFileName(property);
              FileText = gen.IviNetProperty.GetFileContent(property, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(property), NextSequenceNumber()));
            }
          }


          IOrderedEnumerable<IviNetEvent> events = intf.GetAllEvents(false).OrderBy(e => e.Name);
          if (events.Any())
          {
            FileName = Strings.HtmlPartInterfaceEventsNodeFileName(intf);
            FileText = gen.IviNetInterface.GetEventsNodeFileContent(intf, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            foreach (IviNetEvent evt in events)
            {
              FileName = Strings.HtmlPartClassEventFileName(evt);
              FileText = gen.IviNetEvent.GetFileContent(evt, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(evt), NextSequenceNumber()));
            }
          }
        }
      }


      // Enums are not expanded into members; each enum gets one page.
      IOrderedEnumerable<IviNetEnum> enums = asm.Enums.Where(t => !IsNclType(t)).OrderBy(t => t.Name);
      if (enums.Any())
      {
        FileName = Strings.HtmlPartEnumNamespaceFileName(asm);
        FileText = gen.IviNetNamespace.GetEnumsNodeFileContent(asm, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
        topics.Add(new HelpTopic(FileName, FileText));

        foreach (IviNetEnum enu in enums)
        {
          FileName = Strings.HtmlPartEnumFileName(enu);
          FileText = gen.IviNetEnum.GetFileContent(enu, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(enu), NextSequenceNumber()));
        }
      }


      IOrderedEnumerable<IviNetStruct> structs = asm.Structs.Where(t => !IsNclType(t)).OrderBy(t => t.Name);
      if (structs.Any())
      {
        FileName = Strings.HtmlPartStructNamespaceFileName(asm);
        FileText = gen.IviNetNamespace.GetStructsNodeFileContent(asm, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
        topics.Add(new HelpTopic(FileName, FileText));

        foreach (IviNetStruct stct in structs)
        {
          FileName = Strings.HtmlPartStructFileName(stct);
          FileText = gen.IviNetStruct.GetFileContent(stct, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(stct), NextSequenceNumber()));


          // Struct constructors are separated from other methods by IsConstructor, so they get
          // their own node page and group pages.
          IOrderedEnumerable<IviNetMethod> ctors = stct.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
          if (ctors.Any())
          {
            FileName = Strings.HtmlPartStructConstructorsNodeFileName(stct);
            FileText = gen.IviNetStruct.GetConstructorsNodeFileContent(stct, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            // Constructor groups are keyed by Name, so all overloaded constructors of a struct
            // share one group page.
            List<string> overloadedMethods = new List<string>();

            foreach (IviNetMethod ctor in ctors)
            {
              if (ctor.IsOverloaded && !overloadedMethods.Contains(ctor.Name))
              {
                FileName = Strings.HtmlPartClassOverloadedConstructorFileName(ctor);
                FileText = gen.IviNetConstructor.GetOverloadedConstructorNodeFileContent(ctor, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
                topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(ctor, false, false), NextSequenceNumber()));

                overloadedMethods.Add(ctor.Name);
              }


              FileName = Strings.HtmlPartClassConstructorFileName(ctor);
              FileText = gen.IviNetConstructor.GetFileContent(ctor, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(ctor, false, true), NextSequenceNumber()));
            }
          }


          IOrderedEnumerable<IviNetMethod> methods = stct.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
          if (methods.Any())
          {
            FileName = Strings.HtmlPartStructMethodsNodeFileName(stct);
            FileText = gen.IviNetStruct.GetMethodsNodeFileContent(stct, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            List<string> overloadedMethods = new List<string>();

            foreach (IviNetMethod method in methods)
            {
              if (method.IsOverloaded)
              {
                // Struct methods key their groups by the name LinkNameFactory.QualifiedName gives
                // without parameters, so methods sharing that string share one group page.
                string name = LinkNameFactory.QualifiedName.GetName(method, false, false);
                if (!overloadedMethods.Contains(name))
                {
                  FileName = Strings.HtmlPartClassOverloadedMethodFileName(method);
                  FileText = gen.IviNetMethod.GetOverloadedMethodNodeFileContent(method, driver);
                  File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
                  topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(method, false, false), NextSequenceNumber()));

                  overloadedMethods.Add(name);
                }
              }


              FileName = Strings.HtmlPartClassMethodFileName(method);
              FileText = gen.IviNetMethod.GetFileContent(method, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(method, false, true), NextSequenceNumber()));
            }
          }


          IOrderedEnumerable<IviNetProperty> properties = stct.GetAllProperties(false).OrderBy(p => p.Name);
          if (properties.Any())
          {
            FileName = Strings.HtmlPartStructPropertiesNodeFileName(stct);
            FileText = gen.IviNetStruct.GetPropertiesNodeFileContent(stct, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            foreach (IviNetProperty property in properties)
            {
              FileName = Strings.HtmlPartClassPropertyFileName(property);
              FileText = gen.IviNetProperty.GetFileContent(property, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(property), NextSequenceNumber()));
            }
          }


          IOrderedEnumerable<IviNetEvent> events = stct.GetAllEvents(false).OrderBy(e => e.Name);
          if (events.Any())
          {
            FileName = Strings.HtmlPartStructEventsNodeFileName(stct);
            FileText = gen.IviNetStruct.GetEventsNodeFileContent(stct, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText));


            foreach (IviNetEvent evt in events)
            {
              FileName = Strings.HtmlPartClassEventFileName(evt);
              FileText = gen.IviNetEvent.GetFileContent(evt, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(evt), NextSequenceNumber()));
            }
          }
        }
      }


      // Delegates, like enums, get a single page each.
      IOrderedEnumerable<IviNetDelegate> delegates = asm.Delegates.Where(t => !IsNclType(t)).OrderBy(t => t.Name);
      if (delegates.Any())
      {
        FileName = Strings.HtmlPartDelegatesNamespaceFileName(asm);
        FileText = gen.IviNetNamespace.GetDelegatesNodeFileContent(asm, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
        topics.Add(new HelpTopic(FileName, FileText));

        foreach (IviNetDelegate drgt in delegates)
        {
          FileName = Strings.HtmlPartDelegateFileName(drgt);
          FileText = gen.IviNetDelegate.GetFileContent(drgt, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(drgt), NextSequenceNumber()));
        }
      }

      return topics.ToArray();
    }


    /// <summary>
    /// Shared routine for classes and exceptions. It returns without writing anything when classes
    /// is empty. Otherwise it writes the category node page from nodeFunc, then for each class its
    /// own page plus its constructor, method, property and event pages, with the same grouping
    /// rules used for structs.
    /// </summary>
    private void SaveNodeAndDetails(DriverBase driver, IviNetDriverHelpTopicGenerator gen, IviNetAssembly asm, string outputFolderPath, List<HelpTopic> topics, string nodeFileName, Func<string> nodeFunc, IEnumerable<IviNetClass> classes)
    {
      // Checked first so that nodeFunc is not invoked and no node page exists for an empty
      // category.
      if (!classes.Any())
      {
        return;
      }


      string FileName = nodeFileName;
      string FileText = nodeFunc();
      File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
      topics.Add(new HelpTopic(FileName, FileText));


      foreach (IviNetClass cls in classes)
      {
        FileName = Strings.HtmlPartClassFileName(cls);
        FileText = gen.IviNetClass.GetFileContent(cls, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
        topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(cls), NextSequenceNumber()));


        // Constructors and methods come from the same GetAllMethods list and are told apart by
        // IsConstructor.
        IOrderedEnumerable<IviNetMethod> ctors = cls.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
        if (ctors.Any())
        {
          FileName = Strings.HtmlPartClassConstructorsNodeFileName(cls);
          FileText = gen.IviNetClass.GetConstructorsNodeFileContent(cls, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText));


          List<string> overloadedMethods = new List<string>();

          foreach (IviNetMethod ctor in ctors)
          {
            // Constructor groups are keyed by Name, as for structs; method groups below use the
            // qualified name instead.
            if (ctor.IsOverloaded && !overloadedMethods.Contains(ctor.Name))
            {
              FileName = Strings.HtmlPartClassOverloadedConstructorFileName(ctor);
              FileText = gen.IviNetConstructor.GetOverloadedConstructorNodeFileContent(ctor, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
              topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(ctor, false, false), NextSequenceNumber()));

              overloadedMethods.Add(ctor.Name);
            }


            FileName = Strings.HtmlPartClassConstructorFileName(ctor);
            FileText = gen.IviNetConstructor.GetFileContent(ctor, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(ctor, false, true), NextSequenceNumber()));
          }
        }


        IOrderedEnumerable<IviNetMethod> methods = cls.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
        if (methods.Any())
        {
          FileName = Strings.HtmlPartClassMethodsNodeFileName(cls);
          FileText = gen.IviNetClass.GetMethodsNodeFileContent(cls, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText));


          List<string> overloadedMethods = new List<string>();

          foreach (IviNetMethod method in methods)
          {
            if (method.IsOverloaded)
            {
              string name = LinkNameFactory.QualifiedName.GetName(method, false, false);
              if (!overloadedMethods.Contains(name))
              {
                FileName = Strings.HtmlPartClassOverloadedMethodFileName(method);
                FileText = gen.IviNetMethod.GetOverloadedMethodNodeFileContent(method, driver);
                File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
                topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(method, false, false), NextSequenceNumber()));

                overloadedMethods.Add(name);
              }
            }


            FileName = Strings.HtmlPartClassMethodFileName(method);
            FileText = gen.IviNetMethod.GetFileContent(method, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(method, false, true), NextSequenceNumber()));
          }
        }


        IOrderedEnumerable<IviNetProperty> properties = cls.GetAllProperties(false).OrderBy(p => p.Name);
        if (properties.Any())
        {
          FileName = Strings.HtmlPartClassPropertiesNodeFileName(cls);
          FileText = gen.IviNetClass.GetPropertiesNodeFileContent(cls, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText));


          foreach (IviNetProperty property in properties)
          {
            FileName = Strings.HtmlPartClassPropertyFileName(property);
            FileText = gen.IviNetProperty.GetFileContent(property, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(property), NextSequenceNumber()));
          }
        }


        IOrderedEnumerable<IviNetEvent> events = cls.GetAllEvents(false).OrderBy(e => e.Name);
        if (events.Any())
        {
          FileName = Strings.HtmlPartClassEventsNodeFileName(cls);
          FileText = gen.IviNetClass.GetEventsNodeFileContent(cls, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
          topics.Add(new HelpTopic(FileName, FileText));


          foreach (IviNetEvent evt in events)
          {
            FileName = Strings.HtmlPartClassEventFileName(evt);
            FileText = gen.IviNetEvent.GetFileContent(evt, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, FileName), FileText);
            topics.Add(new HelpTopic(FileName, FileText, LinkNameFactory.PlainText.GetName(evt), NextSequenceNumber()));
          }
        }
      }
    }


    #region Builds DriverHelp.hhc

    /// <summary>
    /// Fills root with the hierarchy view. Root points at the interface hierarchy page and gets one
    /// child per non-imported assembly that has a root interface, the driver's own assembly first.
    /// </summary>
    private void BuildStandardTableOfContents(DriverBase driver, HelpTableOfContentsNode root)
    {
      root.Url = Strings.HtmlPartInterfaceHierarchyFileName;
      BuildTableOfContents(driver, driver.IviNet.Assembly, root);


      foreach (IviNetAssembly asm in driver.IviNet.Assembly.GetAllReferencedAssemblies())
      {
        if (!asm.IsImported)
        {
          BuildTableOfContents(driver, asm, root);
        }
      }
    }

    /// <summary>
    /// Adds the assembly's root interface as a node and expands its members; assemblies without a
    /// root interface add nothing. forDriver is true only for the driver's own assembly, and it
    /// later decides whether property and event links go to the implementing class members.
    /// </summary>
    private void BuildTableOfContents(DriverBase driver, IviNetAssembly asm, HelpTableOfContentsNode root)
    {
      IviNetInterface intf = asm.RootInterface;
      if (intf == null)
      {
        return;
      }


      HelpTableOfContentsNode nodeIface = new HelpTableOfContentsNode(LinkNameFactory.ShortName.GetName(intf), Strings.HtmlPartInterfaceFileName(intf), root);
      root.ChildNodes.Add(nodeIface);

      BuildTableOfContents(driver, intf, nodeIface, asm == driver.IviNet.Assembly);
    }


    /// <summary>
    /// A member counts as inherited when it is imported itself, or when its declaring type is a
    /// generic instantiation whose generic definition is imported. Such members are left out of the
    /// hierarchy.
    /// </summary>
    private bool IsInBaseClass(IviNetTypeMember member)
    {
      if (member.IsImported)
      {
        return true;
      }

      if ((member.ParentType.GenericTypeDefinition != null) && member.ParentType.GenericTypeDefinition.IsImported)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Adds nodes for one interface's members: methods, then properties, then events, each sorted
    /// by name. When intf is the root interface of the driver assembly or of any non-imported
    /// referenced assembly, the members of the inherent IIviDriver interface are merged in.
    /// </summary>
    private void BuildTableOfContents(DriverBase driver, IviNetInterface intf, HelpTableOfContentsNode root, bool forDriver)
    {
      List<IviNetTypeMember> members = intf.GetAllMembers(true).Where(m => !IsInBaseClass(m)).ToList();

      if (new IviNetAssembly[] { this.Driver.IviNet.Assembly }.Concat(this.Driver.IviNet.Assembly.GetAllReferencedAssemblies()).Where(a => !a.IsImported).Any(a => a.RootInterface == intf))
      {
        // Distinct removes members that appear in both lists, so IIviDriver members are listed
        // once.
        members = members.Concat(this.Driver.IviNetTypeCache.InherentTypes.IIviDriver.GetAllMembers(true)).Distinct().ToList();
      }


      // The type in the driver assembly implementing intf; member links point at its implementing
      // members. The cast throws InvalidCastException for a non-class result, while null passes
      // through.
      IviNetClass cls = (IviNetClass)driver.IviNet.Assembly.FindTypeImplementingInterface(intf);


      IOrderedEnumerable<IviNetMethod> methods = members.OfType<IviNetMethod>().OrderBy(m => m.NameWithGenericArguments);
      foreach (IviNetMethod method in methods)
      {
        BuildTableOfContents(driver, cls, method, root, forDriver);
      }

      IOrderedEnumerable<IviNetProperty> properties = members.OfType<IviNetProperty>().OrderBy(p => p.Name);
      foreach (IviNetProperty property in properties)
      {
        BuildTableOfContents(driver, cls, property, root, forDriver);
      }

      IOrderedEnumerable<IviNetEvent> events = members.OfType<IviNetEvent>().OrderBy(e => e.Name);
      foreach (IviNetEvent evt in events)
      {
        BuildTableOfContents(driver, cls, evt, root, forDriver);
      }
    }


    /// <summary>
    /// Method links go to the implementing class method when a class was found, otherwise to the
    /// interface method's own page; forDriver is not consulted here.
    /// </summary>
    private void BuildTableOfContents(DriverBase driver, IviNetClass cls, IviNetMethod method, HelpTableOfContentsNode root, bool forDriver)
    {
      string url = string.Empty;

      if (cls != null)
      {
        // Maps the interface method to the class member whose page SaveTopics wrote under the
        // class method naming.
        IviNetMethod imethod = cls.GetMemberImplementingInterfaceMember(method);
        url = Strings.HtmlPartClassMethodFileName(imethod);
      }
      else
      {
        url = Strings.HtmlPartClassMethodFileName(method);
      }


      HelpTableOfContentsNode node = new HelpTableOfContentsNode(LinkNameFactory.ShortName.GetName(method, false, true), url, root);
      root.ChildNodes.Add(node);
    }

    /// <summary>
    /// Picks the property's link target. In the driver's own assembly it is the implementing class
    /// property. Elsewhere, a repeated-capability indexer links to the page of the interface it
    /// returns. A property of a generic instantiation links to the matching property of the generic
    /// definition, found by identical C# signature with unabbreviated types. Anything else links to
    /// its own page.
    /// </summary>
    private void BuildTableOfContents(DriverBase driver, IviNetClass cls, IviNetProperty property, HelpTableOfContentsNode root, bool forDriver)
    {
      string url = string.Empty;


      if (forDriver)
      {
        IviNetProperty iprop = cls.GetMemberImplementingInterfaceMember(property);
        url = Strings.HtmlPartClassPropertyFileName(iprop);
      }
      else
      {
        if (property.IsRepeatedCapabilityIndexer)
        {
          url = Strings.HtmlPartInterfacePropertyFileName(property.Type);
        }
        else
        {
          IviNetProperty virtProp = null;
          if (property.ParentType.GenericTypeDefinition != null)
          {
            FormatOptions showStopper = FormatOptions.AsCSharp | FormatOptions.UnabbreviateTypes;
            string propSignature = property.GetCSharpSignature(showStopper);
            // Static properties of the definition are never matched. If none matches, virtProp
            // stays null and the property's own page is used.
            virtProp = property.ParentType.GenericTypeDefinition.Properties.FirstOrDefault(v => !v.IsStatic && (v.GetCSharpSignature(showStopper) == propSignature));
          }

          url = Strings.HtmlPartClassPropertyFileName(virtProp ?? property);
        }
      }


      HelpTableOfContentsNode node = new HelpTableOfContentsNode(LinkNameFactory.ShortName.GetName(property), url, root);
      root.ChildNodes.Add(node);


      // Properties that lead to another interface are expanded recursively, which is what builds
      // the hierarchy. forDriver is passed on unchanged, and the cast throws unless the property
      // type is an interface.
      if (property.IsInterfaceReferenceProperty || property.IsRepeatedCapabilityIndexer)
      {
        BuildTableOfContents(driver, (IviNetInterface)property.Type, node, forDriver);
      }
    }

    /// <summary>
    /// Event links follow the same rule as properties: the implementing class event in the driver
    /// assembly, otherwise the event's own page.
    /// </summary>
    private void BuildTableOfContents(DriverBase driver, IviNetClass cls, IviNetEvent evt, HelpTableOfContentsNode root, bool forDriver)
    {
      string url = string.Empty;


      if (forDriver)
      {
        IviNetEvent ievent = cls.GetMemberImplementingInterfaceMember(evt);
        url = Strings.HtmlPartClassEventFileName(ievent);
      }
      else
      {
        url = Strings.HtmlPartClassEventFileName(evt);
      }


      HelpTableOfContentsNode node = new HelpTableOfContentsNode(LinkNameFactory.ShortName.GetName(evt), url, root);
      root.ChildNodes.Add(node);
    }



    /// <summary>
    /// Fills root with the flat view. Root points at the flat name page and gets one node per
    /// non-imported assembly, the driver's assembly first.
    /// </summary>
    private void BuildIviNetTableOfContents(DriverBase driver, HelpTableOfContentsNode root)
    {
      root.Url = Strings.HtmlPartFlatNameFileName;
      BuildIviNetTableOfContents(driver.IviNet.Assembly, root);


      foreach (IviNetAssembly asm in driver.IviNet.Assembly.GetAllReferencedAssemblies())
      {
        if (!asm.IsImported)
        {
          BuildIviNetTableOfContents(asm, root);
        }
      }
    }


    /// <summary>
    /// Until a build sets Driver, nothing counts as an NCL type; afterwards the check uses the
    /// driver's type cache.
    /// </summary>
    private bool IsNclType(IviNetType type)
    {
      if (this.Driver == null)
      {
        return false;
      }

      return type.IsNclType(this.Driver.IviNetTypeCache);
    }

    /// <summary>
    /// Evaluates a template condition string against the driver's defined symbols, and callers keep
    /// an element only when this returns true.
    /// </summary>
    private bool IsDefined(DriverBase driver, string condition)
    {
      return ExpressionEvaluator.Evaluate(condition, driver.GetDefinedSymbols());
    }

    /// <summary>
    /// Sort key for the flat view. Members that implement no interface member get an empty string,
    /// so they sort ahead of implementing members. Otherwise the key is the name of the first
    /// interface GetImplementedInterfaces returns.
    /// </summary>
    private static string GetImplementedInterfaceName(IviNetTypeMember member)
    {
      if (!member.IsImplementingAnyInterfaceMember)
      {
        return string.Empty;
      }

      return member.GetImplementedInterfaces().First().Name;
    }

    /// <summary>
    /// Adds one node per assembly, titled with its name plus a suffix and linked to its namespace
    /// page. Below it come category nodes for classes, exceptions, interfaces, enums, structs and
    /// delegates, each only when the category has a non-NCL type. The links use the same page names
    /// SaveTopics writes.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetAssembly asm, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode nodeAsm = new HelpTableOfContentsNode(asm.Name + Strings.HtmlPartRootNamespaceTitleSuffix, Strings.HtmlPartRootNamespaceFileName(asm), root);
      root.ChildNodes.Add(nodeAsm);


      IOrderedEnumerable<IviNetClass> classes = asm.Classes.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments);
      if (classes.Any())
      {
        HelpTableOfContentsNode nodeCls = new HelpTableOfContentsNode(Strings.HtmlPartClassesNamespaceTitleSuffix, Strings.HtmlPartClassesNamespaceFileName(asm), nodeAsm);
        nodeAsm.ChildNodes.Add(nodeCls);

        foreach (IviNetClass cls in classes)
        {
          BuildIviNetTableOfContents(cls, nodeCls);
        }
      }


      IOrderedEnumerable<IviNetException> exceptions = asm.Exceptions.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments);
      if (exceptions.Any())
      {
        HelpTableOfContentsNode nodeExcpt = new HelpTableOfContentsNode(Strings.HtmlPartExceptionsNamespaceTitleSuffix, Strings.HtmlPartExceptionsNamespaceFileName(asm), nodeAsm);
        nodeAsm.ChildNodes.Add(nodeExcpt);

        foreach (IviNetException excpt in exceptions)
        {
          // Exceptions resolve to the class overload, so they get the same constructor, method,
          // property and event subnodes.
          BuildIviNetTableOfContents(excpt, nodeExcpt);
        }
      }


      IOrderedEnumerable<IviNetInterface> interfaces = asm.Interfaces.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments);
      if (interfaces.Any())
      {
        HelpTableOfContentsNode nodeIntf = new HelpTableOfContentsNode(Strings.HtmlPartInterfacesNamespaceTitleSuffix, Strings.HtmlPartInterfacesNamespaceFileName(asm), nodeAsm);
        nodeAsm.ChildNodes.Add(nodeIntf);

        foreach (IviNetInterface intf in interfaces)
        {
          BuildIviNetTableOfContents(intf, nodeIntf);
        }
      }


      IOrderedEnumerable<IviNetEnum> enums = asm.Enums.Where(t => !IsNclType(t)).OrderBy(t => t.Name);
      if (enums.Any())
      {
        HelpTableOfContentsNode nodeEnum = new HelpTableOfContentsNode(Strings.HtmlPartEnumNamespaceTitleSuffix, Strings.HtmlPartEnumNamespaceFileName(asm), nodeAsm);
        nodeAsm.ChildNodes.Add(nodeEnum);

        foreach (IviNetEnum enu in enums)
        {
          BuildIviNetTableOfContents(enu, nodeEnum);
        }
      }


      IOrderedEnumerable<IviNetStruct> structs = asm.Structs.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments);
      if (structs.Any())
      {
        HelpTableOfContentsNode nodeStruct = new HelpTableOfContentsNode(Strings.HtmlPartStructNamespaceTitleSuffix, Strings.HtmlPartStructNamespaceFileName(asm), nodeAsm);
        nodeAsm.ChildNodes.Add(nodeStruct);

        foreach (IviNetStruct strct in structs)
        {
          BuildIviNetTableOfContents(strct, nodeStruct);
        }
      }


      IOrderedEnumerable<IviNetDelegate> delegates = asm.Delegates.Where(t => !IsNclType(t)).OrderBy(t => t.NameWithGenericArguments);
      if (delegates.Any())
      {
        HelpTableOfContentsNode nodeDledgate = new HelpTableOfContentsNode(Strings.HtmlPartDelegatesNamespaceTitleSuffix, Strings.HtmlPartDelegatesNamespaceFileName(asm), nodeAsm);
        nodeAsm.ChildNodes.Add(nodeDledgate);

        foreach (IviNetDelegate drgt in delegates)
        {
          BuildIviNetTableOfContents(drgt, nodeDledgate);
        }
      }


    }


    /// <summary>
    /// Adds a class node with constructor entries directly beneath it and, when present, Methods,
    /// Properties and Events child nodes. Overloaded constructors are gathered under one group node
    /// keyed by constructor Name; constructors that are not overloaded attach straight to the class
    /// node.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetClass cls, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode nodeCls = new HelpTableOfContentsNode(string.Format(Strings.HtmlPartClassConstructorsNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(cls)), Strings.HtmlPartClassFileName(cls), root);
      root.ChildNodes.Add(nodeCls);


      IOrderedEnumerable<IviNetMethod> ctors = cls.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
      if (ctors.Any())
      {
        Dictionary<string, HelpTableOfContentsNode> ctorGroups = new Dictionary<string, HelpTableOfContentsNode>();
        HelpTableOfContentsNode nodeCtorsParent;

        foreach (IviNetMethod ctor in ctors)
        {
          if (ctor.IsOverloaded)
          {
            if (!ctorGroups.TryGetValue(ctor.Name, out nodeCtorsParent))
            {
              nodeCtorsParent = new HelpTableOfContentsNode(Strings.HtmlPartImportantHelpTermOverloadedConstructors, Strings.HtmlPartClassOverloadedConstructorFileName(ctor), nodeCls);
              ctorGroups.Add(ctor.Name, nodeCtorsParent);
              nodeCls.ChildNodes.Add(nodeCtorsParent);
            }
          }
          else
          {
            nodeCtorsParent = nodeCls;
          }


          // Each constructor becomes a leaf under either its group node or the class node.
          BuildIviNetTableOfContents(ctor, nodeCtorsParent);
        }
      }



      // Sorted first by implemented interface name, then by name, so members implementing the same
      // interface sit together. E.g. a non-implementing method M plus methods from interfaces IA
      // and IB give M first, then IA's, then IB's.
      IOrderedEnumerable<IviNetMethod> methods = cls.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => GetImplementedInterfaceName(m)).ThenBy(m => m.NameWithGenericArguments);
      if (methods.Any())
      {
        HelpTableOfContentsNode nodeMethods = new HelpTableOfContentsNode(Strings.HtmlPartClassMethodsNodeTitleSuffix, Strings.HtmlPartClassMethodsNodeFileName(cls), nodeCls);
        nodeCls.ChildNodes.Add(nodeMethods);


        Dictionary<string, HelpTableOfContentsNode> methodGroups = new Dictionary<string, HelpTableOfContentsNode>();
        HelpTableOfContentsNode nodeParent;

        foreach (IviNetMethod method in methods)
        {
          if (method.IsOverloaded)
          {
            // The group key is the formatted title, so overloads with the same qualified name
            // share one group node. E.g. Read(int) and Read(string) give one Read group with two
            // children, and the group links to the overload page of the first overload met.
            string name = String.Format(Strings.HtmlPartClassOverloadedMethodsNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(method, false, false));
            if (!methodGroups.TryGetValue(name, out nodeParent))
            {
              nodeParent = new HelpTableOfContentsNode(name, Strings.HtmlPartClassOverloadedMethodFileName(method), nodeMethods);
              methodGroups.Add(name, nodeParent);
              nodeMethods.ChildNodes.Add(nodeParent);
            }
          }
          else
          {
            nodeParent = nodeMethods;
          }


          BuildIviNetTableOfContents(method, nodeParent);
        }
      }


      
      // Properties are not grouped; each becomes a leaf under the Properties node in
      // interface-then-name order.
      IOrderedEnumerable<IviNetProperty> properties = cls.GetAllProperties(false).OrderBy(p => GetImplementedInterfaceName(p)).ThenBy(p => p.Name);
      if (properties.Any())
      {
        HelpTableOfContentsNode nodeProps = new HelpTableOfContentsNode(Strings.HtmlPartClassPropertiesNodeTitleSuffix, Strings.HtmlPartClassPropertiesNodeFileName(cls), nodeCls);
        nodeCls.ChildNodes.Add(nodeProps);

        foreach (IviNetProperty property in properties)
        {
          BuildIviNetTableOfContents(property, nodeProps);
        }
      }



      IOrderedEnumerable<IviNetEvent> events = cls.GetAllEvents(false).OrderBy(e => GetImplementedInterfaceName(e)).ThenBy(e => e.Name);
      if (events.Any())
      {
        HelpTableOfContentsNode nodeEvents = new HelpTableOfContentsNode(Strings.HtmlPartClassEventsNodeTitleSuffix, Strings.HtmlPartClassEventsNodeFileName(cls), nodeCls);
        nodeCls.ChildNodes.Add(nodeEvents);

        foreach (IviNetEvent evt in events)
        {
          BuildIviNetTableOfContents(evt, nodeEvents);
        }
      }
    }


    /// <summary>
    /// Same layout as the class variant, but with the struct-specific titles and page names for the
    /// struct, its member category nodes and its group nodes.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetStruct stct, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode nodeStruct = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartStructConstructorsNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(stct)), Strings.HtmlPartStructFileName(stct), root);
      root.ChildNodes.Add(nodeStruct);


      IOrderedEnumerable<IviNetMethod> ctors = stct.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
      if (ctors.Any())
      {
        Dictionary<string, HelpTableOfContentsNode> ctorGroups = new Dictionary<string, HelpTableOfContentsNode>();
        HelpTableOfContentsNode nodeCtorsParent;

        foreach (IviNetMethod ctor in ctors)
        {
          if (ctor.IsOverloaded)
          {
            if (!ctorGroups.TryGetValue(ctor.Name, out nodeCtorsParent))
            {
              nodeCtorsParent = new HelpTableOfContentsNode(Strings.HtmlPartStructOverloadedConstructorsNodeTitleSuffix, Strings.HtmlPartClassOverloadedConstructorFileName(ctor), nodeStruct);
              ctorGroups.Add(ctor.Name, nodeCtorsParent);
              nodeStruct.ChildNodes.Add(nodeCtorsParent);
            }
          }
          else
          {
            nodeCtorsParent = nodeStruct;
          }


          BuildIviNetTableOfContents(ctor, nodeCtorsParent);
        }
      }



      IOrderedEnumerable<IviNetMethod> methods = stct.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => GetImplementedInterfaceName(m)).ThenBy(m => m.NameWithGenericArguments);
      if (methods.Any())
      {
        HelpTableOfContentsNode nodeMethods = new HelpTableOfContentsNode(Strings.HtmlPartStructMethodsNodeTitleSuffix, Strings.HtmlPartStructMethodsNodeFileName(stct), nodeStruct);
        nodeStruct.ChildNodes.Add(nodeMethods);


        Dictionary<string, HelpTableOfContentsNode> methodGroups = new Dictionary<string, HelpTableOfContentsNode>();
        HelpTableOfContentsNode nodeParent;

        foreach (IviNetMethod method in methods)
        {
          if (method.IsOverloaded)
          {
            string name = String.Format(Strings.HtmlPartStructOverloadedMethodsNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(method, false, false));
            if (!methodGroups.TryGetValue(name, out nodeParent))
            {
              nodeParent = new HelpTableOfContentsNode(name, Strings.HtmlPartClassOverloadedMethodFileName(method), nodeMethods);
              methodGroups.Add(name, nodeParent);
              nodeMethods.ChildNodes.Add(nodeParent);
            }
          }
          else
          {
            nodeParent = nodeMethods;
          }


          BuildIviNetTableOfContents(method, nodeParent);
        }
      }



      IOrderedEnumerable<IviNetProperty> properties = stct.GetAllProperties(false).OrderBy(p => GetImplementedInterfaceName(p)).ThenBy(p => p.Name);
      if (properties.Any())
      {
        HelpTableOfContentsNode nodeProps = new HelpTableOfContentsNode(Strings.HtmlPartStructPropertiesNodeTitleSuffix, Strings.HtmlPartStructPropertiesNodeFileName(stct), nodeStruct);
        nodeStruct.ChildNodes.Add(nodeProps);

        foreach (IviNetProperty property in properties)
        {
          BuildIviNetTableOfContents(property, nodeProps);
        }
      }



      IOrderedEnumerable<IviNetEvent> events = stct.GetAllEvents(false).OrderBy(e => GetImplementedInterfaceName(e)).ThenBy(e => e.Name);
      if (events.Any())
      {
        HelpTableOfContentsNode nodeEvents = new HelpTableOfContentsNode(Strings.HtmlPartStructEventsNodeTitleSuffix, Strings.HtmlPartStructEventsNodeFileName(stct), nodeStruct);
        nodeStruct.ChildNodes.Add(nodeEvents);

        foreach (IviNetEvent evt in events)
        {
          BuildIviNetTableOfContents(evt, nodeEvents);
        }
      }
    }


    /// <summary>
    /// Interface nodes group overloads by bare method Name and sort members by name only, without
    /// the interface-name key used for classes and structs.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetInterface intf, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode nodeIface = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartInterfaceNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(intf)), Strings.HtmlPartInterfaceFileName(intf), root);
      root.ChildNodes.Add(nodeIface);


      IOrderedEnumerable<IviNetMethod> methods = intf.GetAllMethods(false).OrderBy(m => m.NameWithGenericArguments);
      if (methods.Any())
      {
        HelpTableOfContentsNode nodeMethods = new HelpTableOfContentsNode(Strings.HtmlPartInterfaceMethodsNodeTitleSuffix, Strings.HtmlPartInterfaceMethodsNodeFileName(intf), nodeIface);
        nodeIface.ChildNodes.Add(nodeMethods);


        Dictionary<string, HelpTableOfContentsNode> methodGroups = new Dictionary<string, HelpTableOfContentsNode>();
        HelpTableOfContentsNode nodeParent, nodeOvrld;

        foreach (IviNetMethod mthd in methods)
        {
          if (mthd.IsOverloaded)
          {
            // The first overload met creates the group node, and later overloads with the same
            // Name reuse it.
            if (!methodGroups.TryGetValue(mthd.Name, out nodeOvrld))
            {
              nodeOvrld = new HelpTableOfContentsNode(string.Format(Strings.HtmlPartInterfaceOverloadedMethodsNodeTitleSuffix, mthd.Name), Strings.HtmlPartClassOverloadedMethodFileName(mthd), nodeMethods);
              methodGroups.Add(mthd.Name, nodeOvrld);
              nodeMethods.ChildNodes.Add(nodeOvrld);
            }

            nodeParent = nodeOvrld;
          }
          else
          {
            nodeParent = nodeMethods;
          }


          BuildIviNetTableOfContents(mthd, nodeParent);
        }
      }



      IOrderedEnumerable<IviNetProperty> properties = intf.GetAllProperties(false).OrderBy(p => p.Name);
      if (properties.Any())
      {
        HelpTableOfContentsNode nodeProps = new HelpTableOfContentsNode(Strings.HtmlPartInterfacePropertiesNodeTitleSuffix, Strings.HtmlPartInterfacePropertiesNodeFileName(intf), nodeIface);
        nodeIface.ChildNodes.Add(nodeProps);

        foreach (IviNetProperty property in properties)
        {
          BuildIviNetTableOfContents(property, nodeProps);
        }
      }



      IOrderedEnumerable<IviNetEvent> events = intf.GetAllEvents(false).OrderBy(e => e.Name);
      if (events.Any())
      {
        HelpTableOfContentsNode nodeEvents = new HelpTableOfContentsNode(Strings.HtmlPartInterfaceEventsNodeTitleSuffix, Strings.HtmlPartInterfaceEventsNodeFileName(intf), nodeIface);
        nodeIface.ChildNodes.Add(nodeEvents);

        foreach (IviNetEvent evt in events)
        {
          BuildIviNetTableOfContents(evt, nodeEvents);
        }
      }
    }

    /// <summary>
    /// Enums are leaf nodes with no member children.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetEnum enm, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode nodeEnum = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartEnumNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(enm)), Strings.HtmlPartEnumFileName(enm), root);
      root.ChildNodes.Add(nodeEnum);
    }

    /// <summary>
    /// Delegates are leaf nodes with no member children.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetDelegate drgt, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode nodeDelegate = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartDelegateNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(drgt)), Strings.HtmlPartDelegateFileName(drgt), root);
      root.ChildNodes.Add(nodeDelegate);
    }


    /// <summary>
    /// Leaf node for a method. Constructors and ordinary methods differ in their linked page and
    /// title format, matching the pages SaveTopics wrote for each.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetMethod method, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode node;

      if (method.IsConstructor)
      {
        node = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartConstructorNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(method, false, true)), Strings.HtmlPartClassConstructorFileName(method), root);
      }
      else
      {
        node = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartStructMethodNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(method, false, true)), Strings.HtmlPartClassMethodFileName(method), root);
      }

      root.ChildNodes.Add(node);
    }

    /// <summary>
    /// Leaf node for an event, linked to the event page name SaveTopics uses.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetEvent evt, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode node = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartEventNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(evt)), Strings.HtmlPartClassEventFileName(evt), root);
      root.ChildNodes.Add(node);
    }

    /// <summary>
    /// Leaf node for a property, linked to the property page name SaveTopics uses.
    /// </summary>
    private void BuildIviNetTableOfContents(IviNetProperty property, HelpTableOfContentsNode root)
    {
      HelpTableOfContentsNode node = new HelpTableOfContentsNode(String.Format(Strings.HtmlPartPropertyNodeTitleSuffix, LinkNameFactory.QualifiedName.GetName(property)), Strings.HtmlPartClassPropertyFileName(property), root);
      root.ChildNodes.Add(node);
    }

    #endregion
  }
}
