namespace ZennoVex.Nimbus.Help
{
  /// <summary>
  /// Help topic generator for IVI.NET drivers, grouping one HTML file generator per kind of driver
  /// entity with the boilerplate and root TOC generators.
  /// </summary>
  public class IviNetDriverHelpTopicGenerator : HelpTopicGenerator
  {
    #region Sub-generators

    /// <summary>
    /// All sub-generators are assigned once in the constructor and exposed read-only, so every
    /// topic kind is rendered from the same template instance.
    /// </summary>
    private readonly IviNetClassHtmlFileGenerator iviNetClass;
    private readonly IviNetEnumHtmlFileGenerator iviNetEnum;
    private readonly IviNetInterfaceHtmlFileGenerator iviNetInterface;
    private readonly IviNetStructHtmlFileGenerator iviNetStruct;
    private readonly IviNetDelegateHtmlFileGenerator iviNetDelegate;
    private readonly IviNetMethodHtmlFileGenerator iviNetMethod;
    private readonly IviNetConstructorHtmlFileGenerator iviNetConstructor;
    /// <summary>
    /// Holds an assembly generator, not a namespace one; namespace topics are rendered from an
    /// IviNetAssembly.
    /// </summary>
    private readonly IviNetAssemblyHtmlFileGenerator iviNetNamespace;
    private readonly IviNetPropertyHtmlFileGenerator iviNetProperty;
    private readonly IviNetEventHtmlFileGenerator iviNetEvent;
    private readonly IviNetDriverBoilerplateGenerator boilerplateGenerator;
    private readonly IviNetDriverTocRootGenerator tocRootGenerator;

    #endregion

    #region Constructor

    /// <summary>
    /// Each sub-generator receives the same template passed to the base class, keeping page layout
    /// consistent across topic kinds.
    /// </summary>
    public IviNetDriverHelpTopicGenerator(IviNetDriverHtmlTemplate template) : base(template)
    {
      // set up IviNet file generators
      this.iviNetClass = new IviNetClassHtmlFileGenerator(template);
      this.iviNetStruct = new IviNetStructHtmlFileGenerator(template);
      this.iviNetEnum = new IviNetEnumHtmlFileGenerator(template);
      this.iviNetInterface = new IviNetInterfaceHtmlFileGenerator(template);
      this.iviNetDelegate = new IviNetDelegateHtmlFileGenerator(template);
      this.iviNetMethod = new IviNetMethodHtmlFileGenerator(template);
      this.iviNetConstructor = new IviNetConstructorHtmlFileGenerator(template);
      this.iviNetNamespace = new IviNetAssemblyHtmlFileGenerator(template);
      this.iviNetProperty = new IviNetPropertyHtmlFileGenerator(template);
      this.iviNetEvent = new IviNetEventHtmlFileGenerator(template);
      this.boilerplateGenerator = new IviNetDriverBoilerplateGenerator(template);
      this.tocRootGenerator = new IviNetDriverTocRootGenerator(template);
    }

    #endregion

    #region Public properties

    /// <summary>
    /// HTML file generator for an iviNet class
    /// </summary>
    public IviNetClassHtmlFileGenerator IviNetClass
    {
      get { return this.iviNetClass; }
    }

    /// <summary>
    /// HTML file generator for an iviNet enumeration
    /// </summary>
    public IviNetEnumHtmlFileGenerator IviNetEnum
    {
      get { return this.iviNetEnum; }
    }

    /// <summary>
    /// HTML file generator for an iviNet interface
    /// </summary>
    public IviNetInterfaceHtmlFileGenerator IviNetInterface
    {
      get { return this.iviNetInterface; }
    }

    /// <summary>
    /// HTML file generator for an iviNet structure
    /// </summary>
    public IviNetStructHtmlFileGenerator IviNetStruct
    {
      get { return this.iviNetStruct; }
    }

    /// <summary>
    /// HTML file generator for an iviNet delegate
    /// </summary>
    public IviNetDelegateHtmlFileGenerator IviNetDelegate
    {
      get { return this.iviNetDelegate; }
    }

    /// <summary>
    /// HTML file generator for an iviNet method
    /// </summary>
    public IviNetMethodHtmlFileGenerator IviNetMethod
    {
      get { return this.iviNetMethod; }
    }

    /// <summary>
    /// HTML file generator for an iviNet constructor
    /// </summary>
    public IviNetConstructorHtmlFileGenerator IviNetConstructor
    {
      get { return this.iviNetConstructor; }
    }

    /// <summary>
    /// HTML file generator for an iviNet namespace
    /// </summary>
    public IviNetAssemblyHtmlFileGenerator IviNetNamespace
    {
      get { return this.iviNetNamespace; }
    }

    /// <summary>
    /// HTML file generator for an iviNet property
    /// </summary>
    public IviNetPropertyHtmlFileGenerator IviNetProperty
    {
      get { return this.iviNetProperty; }
    }

    /// <summary>
    /// HTML file generator for an iviNet event
    /// </summary>
    public IviNetEventHtmlFileGenerator IviNetEvent
    {
      get { return this.iviNetEvent; }
    }

    /// <summary>
    /// Help file boilerplate generator for IVI.NET drivers
    /// </summary>
    public IviNetDriverBoilerplateGenerator Boilerplate
    {
      get { return this.boilerplateGenerator; }
    }

    /// <summary>
    /// Root TOC generator for IVI.NET drivers
    /// </summary>
    public IviNetDriverTocRootGenerator TocRoot
    {
      get { return this.tocRootGenerator; }
    }

    /// <summary>
    /// The ID of the root table of contents entry
    /// </summary>
    public override string TocRootNodeId
    {
      // Delegates to the TOC root generator so the root ID reported here always matches the one
      // written into the root TOC file.
      get { return this.TocRoot.TocRootNodeId; }
    }

    #endregion

    #region Public functions

    /// <summary>
    /// Returns the contents of a binary/resource (non-HTML) help topic file
    /// </summary>
    /// <param name="name">Name of the help topic file</param>
    public override byte[] GetBinaryFileContent(string name)
    {
      // Non-HTML resource files come only from the boilerplate generator; entity topics are
      // produced through the typed generators instead.
      return this.Boilerplate.GetBinaryFileContent(name);
    }

    /// <summary>
    /// Returns the HTML contents of a help topic file
    /// </summary>
    /// <param name="name">Name of the help topic file</param>
    /// <param name="driver">Driver object</param>
    public override string GetHtmlFileContent(string name, DriverBase driver)
    {
      // Only boilerplate HTML pages are served by name here; entity pages are built by the
      // individual file generators.
      return this.Boilerplate.GetHtmlFileContent(name, driver);
    }

    /// <summary>
    /// Returns the root table of contents file content
    /// </summary>
    /// <param name="name">Name of the root TOC file</param>
    /// <param name="driver">Driver object</param>
    public override string GetTocRootFileContent(string name, DriverBase driver)
    {
      // The root TOC content is produced entirely by the TOC root generator.
      return this.TocRoot.GetTocRootFileContent(name, driver);
    }

    #endregion
  }
}
