/*
 * Builds the help output for an IVI .NET driver: it writes one HTML page per assembly, type
 * category, type and member into the output folder and records each page as a HelpTopic, and it
 * builds Help3 table-of-contents trees that link to those pages. GenerateHelp checks its arguments
 * and hands control to the inherited Generate; the other members are HelpGenerator overrides and
 * private helpers behind them. WriteHtmlTocCore drives page writing through
 * GenerateIviNetAssemblyContent and WriteType. AddContent drives TOC building in one of two
 * shapes: a hierarchy that follows each assembly's root interface, or a flat layout grouped by
 * namespace and category. Both passes apply the same assembly and IsNclType filters, so TOC URLs
 * point at pages the writing pass produces, and titled topics draw ids from one static counter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZennoVex.Nimbus.Help.ObjectModel;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Utility;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.Help
  {
  /// <summary>
  /// Works on IviNetDriver models: pages come from the per-kind generators of
  /// IviNetDriverHelpTopicGenerator, and file names come from Identifiers.
  /// </summary>
  public class IviNetDriverHelpGenerator : HelpGenerator
    {
    /// <summary>
    /// Static, so the counter is shared by every instance and is not reset between GenerateHelp
    /// calls in the same process; ids keep rising from where the previous run stopped.
    /// </summary>
    static int nextGlossaryId = 1;

    /// <summary>
    /// Only driver, template and outputFolderPath are checked here; the Help3 arguments and formats
    /// go to Generate unchecked. Each call creates a fresh generator instance, but glossary ids
    /// continue from the static counter.
    /// </summary>
    public static void GenerateHelp(IviNetDriver driver, IviNetDriverHtmlTemplate template, string outputFolderPath, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned, HelpFormats formats)
      {
      if (driver == null)
        throw new ArgumentNullException("driver");
      if (template == null)
        throw new ArgumentNullException("template");
      // IsNullOrEmpty makes an empty path throw ArgumentNullException too, not only null.
      if (string.IsNullOrEmpty(outputFolderPath))
        throw new ArgumentNullException("outputFolderPath");

      IviNetDriverHelpGenerator generator = new IviNetDriverHelpGenerator();
      generator.Generate(driver, template, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned, formats);
      }

    /// <summary>
    /// For a driver named "Abc" this yields "Abc IVI .NET Driver".
    /// </summary>
    protected override string GetDriverDisplayName(DriverBase driver)
      {
      return $"{driver.Name} IVI .NET Driver";
      }

    protected override string GetHelpProjectName(DriverBase driver)
      {
      // Strips only the last extension, so an assembly file "Vendor.Abc.dll" gives the project
      // name "Vendor.Abc".
      return Path.GetFileNameWithoutExtension(driver.IviNet.Assembly.FileName);
      }

    protected override string GetHelpProjectDescription(DriverBase driver)
      {
      return driver.IviNet.Description;
      }

    protected override HelpTopicGenerator CreateHelpTopicGenerator(HtmlTemplate template)
      {
      // The direct cast throws InvalidCastException for any other template type; GenerateHelp only
      // accepts IviNetDriverHtmlTemplate, so templates passed from there satisfy it.
      return new IviNetDriverHelpTopicGenerator((IviNetDriverHtmlTemplate)template);
      }

    protected override void WriteHtmlTocCore(DriverBase driver, string outputFolderPath, string htmlFolderName, string htmlFolderPath, HelpProject project, HelpTopicGenerator generator)
      {
      // The direct cast requires the generator produced by CreateHelpTopicGenerator; the typed
      // accessors used below (Boilerplate and the per-kind generators) exist only on this type.
      var g = (IviNetDriverHelpTopicGenerator)generator;
      // Write IVI-Net Namespace node Lite file to output folder and create HelpTopic for .hhc generation
      string ivinetHierarchyFilename = Identifiers.IviNetNamespaceHierarchyNodeFilename;
      string ivinetHierarchyContent = g.Boilerplate.GetIviNetHierarchy(driver);
      File.WriteAllText(Path.Combine(outputFolderPath, ivinetHierarchyFilename), ivinetHierarchyContent);
      project.Topics.Add(new HelpTopic(ivinetHierarchyFilename, ivinetHierarchyContent));

      // Write IVI-Net Namespaces node Flat file to output folder and create HelpTopic for .hhc generation
      string ivinetFlatHierarchyFilename = Identifiers.IviNetNamespaceFlatNodeFilename;
      string ivinetFlatHierarchyContent = g.Boilerplate.GetIviNetFlat (driver);
      File.WriteAllText(Path.Combine(outputFolderPath, ivinetFlatHierarchyFilename), ivinetFlatHierarchyContent);
      project.Topics.Add(new HelpTopic(ivinetFlatHierarchyFilename, ivinetFlatHierarchyContent));

      // Write IVI-Net Driver and non-imported referenced assembly hierarchy node files to output folder and create HelpTopic for .hhc generation
      project.Topics.AddRange(GenerateIviNetAssemblyContent(driver, g, driver.IviNet.Assembly, outputFolderPath));
      // Imported referenced assemblies get no pages. The TOC builders apply the same IsImported
      // check, so no TOC node points at an assembly page that was never written.
      foreach (IviNetAssembly referencedAssembly in driver.IviNet.Assembly.GetAllReferencedAssemblies())
        {
        if (!referencedAssembly.IsImported)
          project.Topics.AddRange(GenerateIviNetAssemblyContent(driver, g, referencedAssembly, outputFolderPath));
        }
      }

    static int GetGlossaryId()
      {
      // Post-increment returns the current value and then advances it: the first call returns 1,
      // the next 2, and so on.
      return nextGlossaryId++;
      }

    /// <summary>
    /// Used only as a primary sort key. Members that implement no interface get an empty string,
    /// which sorts before every non-empty name, so they come first and implemented members follow,
    /// grouped by interface.
    /// </summary>
    static string GetImplementedInterfaceName(IviNetTypeMember member)
      {
      if (!member.IsImplementingAnyInterfaceMember)
        return string.Empty;
      // Only the first implemented interface is used, so a member implementing several interfaces
      // is grouped under that one alone.
      return member.GetImplementedInterfaces().First().Name;
      }

    /// <summary>
    /// The assembly page is always written. Six category groups then follow in a fixed order:
    /// classes, exceptions, interfaces, enums, structs, delegates. A group is written only when at
    /// least one of its types passes IsNclType, and each group's node page comes before its type
    /// pages. The returned array keeps this write order, which becomes the order of the project
    /// topics.
    /// </summary>
    HelpTopic[] GenerateIviNetAssemblyContent(DriverBase driver, IviNetDriverHelpTopicGenerator g, IviNetAssembly assembly, string outputFolderPath)
      {
      List<HelpTopic> topics = new List<HelpTopic>();

      // Write IVI-Net Assembly Lite node to output folder and create HelpTopic for .hhc generation
      string name = Identifiers.GetIviNetAssemblyHierarchyNodeFilename(assembly);
      string content = g.IviNetNamespace.GetFileContent(assembly, driver);
      File.WriteAllText(Path.Combine(outputFolderPath, name), content);
      topics.Add(new HelpTopic(name, content));

      // Write Classes node to output folder and create HelpTopic for .hhc generation
      var classes = assembly.Classes.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (classes.Any())
        {
        name = Identifiers.GetIviNetAssemblyClassesNodeFilename(assembly);
        content = g.IviNetNamespace.GetClassesNodeFileContent(assembly, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write classes to output folder and create HelpTopic for .hhc generation
        foreach (var c in classes)
          WriteType(driver, g, outputFolderPath, topics, c, g.IviNetClass);
        }

      // Write Exceptions node to output folder and create HelpTopic for .hhc generation
      var exceptions = assembly.Exceptions.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (exceptions.Any())
        {
        name = Identifiers.GetIviNetAssemblyExceptionsNodeFilename(assembly);
        content = g.IviNetNamespace.GetExceptionsNodeFileContent(assembly, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write exceptions to output folder and create HelpTopic for .hhc generation
        foreach (IviNetException e in exceptions)
          WriteType<IviNetClass>(driver, g, outputFolderPath, topics, e, g.IviNetClass);
        }

      // Write Interfaces node to output folder and create HelpTopic for .hhc generation
      var interfaces = assembly.Interfaces.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (interfaces.Any())
        {
        name = Identifiers.GetIviNetAssemblyInterfacesNodeFilename(assembly);
        content = g.IviNetNamespace.GetInterfacesNodeFileContent(assembly, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write interfaces to output folder and create HelpTopic for .hhc generation
        foreach (var i in interfaces)
          WriteType(driver, g, outputFolderPath, topics, i, g.IviNetInterface);
        }

      // Write Enums node to output folder and create HelpTopic for .hhc generation
      var enums = assembly.Enums.Where(c => IsNclType(driver, c)).OrderBy(c => c.Name);
      if (enums.Any())
        {
        name = Identifiers.GetIviNetAssemblyEnumsNodeFilename(assembly);
        content = g.IviNetNamespace.GetEnumsNodeFileContent(assembly, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write enums to output folder and create HelpTopic for .hhc generation
        foreach (var e in enums)
          {
          // Enums get a single page each with no member pages beneath it; delegates below are
          // handled the same way.
          name = Identifiers.GetIviNetHtmlFileName(e);
          content = g.IviNetEnum.GetFileContent(e, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, name), content);
          topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(e), GetGlossaryId()));
          }
        }

      // Write Structs node to output folder and create HelpTopic for .hhc generation
      var structs = assembly.Structs.Where(c => IsNclType(driver, c)).OrderBy(c => c.Name);
      if (structs.Any())
        {
        name = Identifiers.GetIviNetAssemblyStructsNodeFilename(assembly);
        content = g.IviNetNamespace.GetStructsNodeFileContent(assembly, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write structs to output folder and create HelpTopic for .hhc generation
        foreach (var s in structs)
          WriteType(driver, g, outputFolderPath, topics, s, g.IviNetStruct);
        }

      // Write Delegates node to output folder and create HelpTopic for .hhc generation
      var delegates = assembly.Delegates.Where(c => IsNclType(driver, c)).OrderBy(c => c.Name);
      if (delegates.Any())
        {
        name = Identifiers.GetIviNetAssemblyDelegatesNodeFilename(assembly);
        content = g.IviNetNamespace.GetDelegatesNodeFileContent(assembly, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write delegates to output folder and create HelpTopic for .hhc generation
        foreach (var d in delegates)
          {
          name = Identifiers.GetIviNetHtmlFileName(d);
          content = g.IviNetDelegate.GetFileContent(d, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, name), content);
          topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(d), GetGlossaryId()));
          }
        }

      return topics.ToArray();
      }

    /// <summary>
    /// Writes the type page first. Constructors follow, only for IviNetTypeMemberImplementer types,
    /// and then methods, properties and events, each group with a node page ahead of its member
    /// pages. The group node pages come from casting generator with 'as'. If generator is not of
    /// the cast type, the result is null and the call throws NullReferenceException, so a generator
    /// used for a type with such members must derive from the matching generator class.
    /// </summary>
    void WriteType<T>(DriverBase driver, IviNetDriverHelpTopicGenerator g, string outputFolderPath, List<HelpTopic> topics, T type, IviNetTypeHtmlFileGenerator<T> generator) where T : IviNetTypeMemberContainer
      {
      // Write type node or implementer node to output folder and create HelpTopic for .hhc generation
      string name = Identifiers.GetIviNetHtmlFileName(type);
      string content = generator.GetFileContent(type, driver);
      File.WriteAllText(Path.Combine(outputFolderPath, name), content);
      topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(type), GetGlossaryId()));

      // Write member nodes or implementer member nodes to output folder and create HelpTopic for .hhc generation
      var implementer = type as IviNetTypeMemberImplementer;
      if (implementer != null)
        {
        var constructors = type.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
        if (constructors.Any())
          {
          // Write constructors node to output folder and create HelpTopic for .hhc generation
          name = Identifiers.GetConstructorsNodeFilename(implementer);
          content = (generator as IviNetTypeMemberImplementorHtmlFileGenerator<T>).GetConstructorsNodeFileContent(type, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, name), content);
          topics.Add(new HelpTopic(name, content));

          // Write constructors to output folder and create HelpTopic for .hhc generation
          List<string> names = new List<string>();
          // Each constructor gets its own page. The first overloaded constructor with a given name
          // also gets a shared overload page, and the names list keeps that page from being
          // written again. For example, three overloads sharing one name produce one overload page
          // plus three individual pages, which is four topics.
          foreach (var m in constructors)
            {
            if (m.IsOverloaded && !(names.Contains(m.Name)))
              {
              name = Identifiers.GetIviNetHtmlFileName(m);
              content = g.IviNetConstructor.GetOverloadedConstructorNodeFileContent(m, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, name), content);
              topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(m, false, false), GetGlossaryId()));
              names.Add(m.Name);
              }
            // The cast makes this call bind to the IviNetTypeMember overload of
            // GetIviNetHtmlFileName, while the call at 220 binds by the method's own static type.
            // The individual page and the overload page are therefore named through different
            // overloads, and they also get different formatter flags for their titles.
            name = Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)m);
            content = g.IviNetConstructor.GetFileContent(m, driver);
            File.WriteAllText(Path.Combine(outputFolderPath, name), content);
            topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(m, false, true), GetGlossaryId()));
            }
          }
        }

      var methods = type.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
      if (methods.Any())
        {
        // Write methods node to output folder and create HelpTopic for .hhc generation
        name = Identifiers.GetMethodsNodeFilename(type);
        content = (generator as IviNetTypeMemberContainerHtmlFileGenerator<T>).GetMethodsNodeFileContent(type, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write methods to output folder and create HelpTopic for .hhc generation
        List<string> names = new List<string>();
        foreach (var m in methods)
          {
          // Overloads are grouped by the formatted name from NameFormatters.Friendly() rather than
          // by raw Name as constructors are. All overloads whose formatted names match share one
          // overload page, written when the first of them is reached.
          if (m.IsOverloaded)
            {
            string overloadedMethodName = NameFormatters.Friendly().GetName(m, false, false);
            if (!(names.Contains(overloadedMethodName)))
              {
              name = Identifiers.GetIviNetHtmlFileName(m);
              content = g.IviNetMethod.GetOverloadedMethodNodeFileContent(m, driver);
              File.WriteAllText(Path.Combine(outputFolderPath, name), content);
              topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(m, false, false), GetGlossaryId()));
              names.Add(overloadedMethodName);
              }
            }
          name = Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)m);
          content = g.IviNetMethod.GetFileContent(m, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, name), content);
          topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(m, false, true), GetGlossaryId()));
          }
        }

      // Properties and events sort by Name alone. Unlike methods, they have no overload grouping,
      // so each one gets exactly one page.
      var properties = type.GetAllProperties(false).OrderBy(p => p.Name);
      if (properties.Any())
        {
        // Write properties node to output folder and create HelpTopic for .hhc generation
        name = Identifiers.GetPropertiesNodeFilename(type);
        content = (generator as IviNetTypeMemberContainerHtmlFileGenerator<T>).GetPropertiesNodeFileContent(type, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write properties to output folder and create HelpTopic for .hhc generation
        foreach (var p in properties)
          {
          name = Identifiers.GetIviNetHtmlFileName(p);
          content = g.IviNetProperty.GetFileContent(p, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, name), content);
          topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(p), GetGlossaryId()));
          }
        }

      var events = type.GetAllEvents(false).OrderBy(e => e.Name);
      if (events.Any())
        {
        // Write events node to output folder and create HelpTopic for .hhc generation
        name = Identifiers.GetEventsNodeFilename(type);
        content = (generator as IviNetTypeMemberContainerHtmlFileGenerator<T>).GetEventsNodeFileContent(type, driver);
        File.WriteAllText(Path.Combine(outputFolderPath, name), content);
        topics.Add(new HelpTopic(name, content));

        // Write events to output folder and create HelpTopic for .hhc generation
        foreach (var e in events)
          {
          name = Identifiers.GetIviNetHtmlFileName(e);
          content = g.IviNetEvent.GetFileContent(e, driver);
          File.WriteAllText(Path.Combine(outputFolderPath, name), content);
          topics.Add(new HelpTopic(name, content, NameFormatters.Topic().GetName(e), GetGlossaryId()));
          }
        }
      }

    protected override string GetRootNodeF1KeyWord(DriverBase driver)
      {
      // For a default namespace "Vendor.Abc" and a driver named "Abc" this yields
      // "Vendor.Abc.IAbc".
      return $"{driver.IviNet.Assembly.DefaultNamespace}.I{driver.Name}";
      }

    protected override void AddContent(string content, DriverBase driver, HelpTableOfContentsNode tocNode)
      {
      // Only the two content constants are accepted. Any other string throws
      // InvalidOperationException, with the content value placed into the message by
      // FormatInvariant.
      if (content == IviNetConstants.IviNetDriverNcl)
        AddIviNetAssemblyContent(driver, tocNode);
      else if (content == IviNetConstants.IviNetDriverCcl)
        AddIviNetAssemblyCclContent(driver, tocNode);
      else
        throw new InvalidOperationException("{0} presently not supported for Help3 output.".FormatInvariant(content));
      }

    /// <summary>
    /// The hierarchical TOC: the given node links to the namespace hierarchy page, and each
    /// qualifying assembly adds its root interface tree under that same node.
    /// </summary>
    void AddIviNetAssemblyContent(DriverBase driver, HelpTableOfContentsNode tocNode)
      {
      tocNode.Url = Identifiers.IviNetNamespaceHierarchyNodeFilename;
      AddIviNetAssemblyContent(driver, driver.IviNet.Assembly, tocNode);
      foreach (IviNetAssembly referencedAssembly in driver.IviNet.Assembly.GetAllReferencedAssemblies())
        {
        if (!referencedAssembly.IsImported)
          AddIviNetAssemblyContent(driver, referencedAssembly, tocNode);
        }
      }

    void AddIviNetAssemblyContent(DriverBase driver, IviNetAssembly assembly, HelpTableOfContentsNode tocNode)
      {
      // Assemblies without a root interface add nothing. Otherwise the root interface becomes a
      // child node, and its members are filled in recursively.
      IviNetInterface rootInterface = assembly.RootInterface;
      if (rootInterface != null)
        {
        HelpTableOfContentsNode interfaceNode = new HelpTableOfContentsNode(NameFormatters.TableOfContents().GetName(rootInterface), Identifiers.GetIviNetHtmlFileName(rootInterface), tocNode);
        tocNode.ChildNodes.Add(interfaceNode);
        AddIviNetAssemblyContent(driver, rootInterface, interfaceNode);
        }
      }

    /// <summary>
    /// True for imported members, and also for members of a constructed generic type whose generic
    /// type definition is imported; a non-generic parent has a null definition, and those members
    /// are kept.
    /// </summary>
    bool SkipMemberBecauseItIsInOnAssemblyWithUnsupportedLanguageElements(IviNetTypeMember member)
      {
      if (member.IsImported)
        return true;
      else
        return ((member.ParentType.GenericTypeDefinition != null) && member.ParentType.GenericTypeDefinition.IsImported);
      }

    void AddIviNetAssemblyContent(DriverBase driver, IviNetInterface intf, HelpTableOfContentsNode interfaceNode)
      {
      // GetAllMembers(true) is materialised with ToList, so the skip filter runs once and the list
      // can be extended on the next line.
      var members = intf.GetAllMembers(true).Where(im => !SkipMemberBecauseItIsInOnAssemblyWithUnsupportedLanguageElements(im)).ToList();
      // The driver assembly is appended to its non-imported referenced assemblies. If intf is the
      // root interface of any of them, the IIviDriver members from the type cache are merged in,
      // and Distinct drops any member already present in the list.
      if (driver.IviNet.Assembly.GetAllReferencedAssemblies().Concat(new[] { driver.IviNet.Assembly }).Where(a => !a.IsImported).Any(a => a.RootInterface == intf))
        members = members.Distinct().Concat(driver.IviNetTypeCache.InherentTypes.IIviDriver.GetAllMembers(true)).Distinct().ToList();
      // The implementing type is searched only in the driver's own assembly, even when intf comes
      // from a referenced assembly. The cast throws if the result is a non-class type, while a
      // null result passes through unchanged.
      IviNetClass c = (IviNetClass)driver.IviNet.Assembly.FindTypeImplementingInterface(intf);
      // The three loops fix the TOC order under each interface node: methods first, then
      // properties, then events, each sorted within its kind.
      foreach (IviNetMethod m in members.OfType<IviNetMethod>().OrderBy(a => a.NameWithGenericArguments))
        AddMemberTocEntry(driver, c, m, interfaceNode);
      foreach (IviNetProperty p in members.OfType<IviNetProperty>().OrderBy(a => a.Name))
        AddMemberTocEntry(driver, c, p, interfaceNode);
      foreach (IviNetEvent e in members.OfType<IviNetEvent>().OrderBy(a => a.Name))
        AddMemberTocEntry(driver, c, e, interfaceNode);
      }

    /// <summary>
    /// Members declared on an implementation interface link to their own page. Any other member
    /// links to the page of the class member in c that implements it, so that branch needs c to be
    /// non-null.
    /// </summary>
    void AddMemberTocEntry(DriverBase driver, IviNetClass c, IviNetMethod m, HelpTableOfContentsNode tocNode)
      {
      string url = string.Empty;
      if (m.ParentType as IviNetInterface != null && ((IviNetInterface)m.ParentType).IsImplementationInterface)
        url = Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)m);
      else
        url = Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)c.GetMemberImplementingInterfaceMember(m));
      HelpTableOfContentsNode memberNode = new HelpTableOfContentsNode(NameFormatters.TableOfContents().GetName(m, false, true), url, tocNode);
      tocNode.ChildNodes.Add(memberNode);
      }

    void AddMemberTocEntry(DriverBase driver, IviNetClass c, IviNetProperty p, HelpTableOfContentsNode tocNode)
      {
      string url = string.Empty;
      if (p.ParentType as IviNetInterface != null && ((IviNetInterface)p.ParentType).IsImplementationInterface)
        url = Identifiers.GetIviNetHtmlFileName(p);
      else
        url = Identifiers.GetIviNetHtmlFileName(c.GetMemberImplementingInterfaceMember(p));
      HelpTableOfContentsNode memberNode = new HelpTableOfContentsNode(NameFormatters.TableOfContents().GetName(p), url, tocNode);
      tocNode.ChildNodes.Add(memberNode);

      // Interface-reference properties and repeated-capability indexers recurse into the interface
      // given by the property's type, so the TOC nests the same way the driver's interfaces reach
      // one another. The cast requires p.Type to be an IviNetInterface.
      if (p.IsInterfaceReferenceProperty || p.IsRepeatedCapabilityIndexer)
        AddIviNetAssemblyContent(driver, (IviNetInterface)p.Type, memberNode);
      }

    void AddMemberTocEntry(DriverBase driver, IviNetClass c, IviNetEvent e, HelpTableOfContentsNode tocNode)
      {
      string url = string.Empty;
      if (e.ParentType as IviNetInterface != null && ((IviNetInterface)e.ParentType).IsImplementationInterface)
        url = Identifiers.GetIviNetHtmlFileName(e);
      else
        url = Identifiers.GetIviNetHtmlFileName(c.GetMemberImplementingInterfaceMember(e));
      HelpTableOfContentsNode memberNode = new HelpTableOfContentsNode(NameFormatters.TableOfContents().GetName(e), url, tocNode);
      tocNode.ChildNodes.Add(memberNode);
      }

    /// <summary>
    /// The flat TOC: the given node links to the flat namespace page, and each qualifying assembly
    /// adds a namespace node listing its type categories.
    /// </summary>
    void AddIviNetAssemblyCclContent(DriverBase driver, HelpTableOfContentsNode tocNode)
      {
      tocNode.Url = Identifiers.IviNetNamespaceFlatNodeFilename;
      AddIviNetAssemblyCclContent(driver, driver.IviNet.Assembly, tocNode);
      foreach (IviNetAssembly referencedAssembly in driver.IviNet.Assembly.GetAllReferencedAssemblies())
        {
        if (!referencedAssembly.IsImported)
          AddIviNetAssemblyCclContent(driver, referencedAssembly, tocNode);
        }
      }

    /// <summary>
    /// This is the filter used both when writing pages and when building TOC nodes, so each TOC
    /// category holds only types that had pages written. The two passes sort structs and delegates
    /// by different keys, which changes only the order of nodes, not which types appear.
    /// </summary>
    bool IsNclType(DriverBase driver, IviNetType type)
      {
      return type.IsNclType(driver.IviNetTypeCache);
      }

    void AddIviNetAssemblyCclContent(DriverBase driver, IviNetAssembly assembly, HelpTableOfContentsNode tocNode)
      {
      // For an assembly named "Abc" the node title is "Abc Namespace", and it links to the
      // assembly page that GenerateIviNetAssemblyContent wrote.
      HelpTableOfContentsNode assemblyNode = new HelpTableOfContentsNode($"{assembly.Name} Namespace", Identifiers.GetIviNetAssemblyHierarchyNodeFilename(assembly), tocNode);
      tocNode.ChildNodes.Add(assemblyNode);

      var classes = assembly.Classes.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (classes.Any())
        {
        HelpTableOfContentsNode classesNode = new HelpTableOfContentsNode("Classes", Identifiers.GetIviNetAssemblyClassesNodeFilename(assembly), assemblyNode);
        assemblyNode.ChildNodes.Add(classesNode);
        foreach (IviNetClass c in classes)
          AddClassMembers(c, classesNode);
        }

      var exceptions = assembly.Exceptions.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (exceptions.Any())
        {
        HelpTableOfContentsNode classesNode = new HelpTableOfContentsNode("Exceptions", Identifiers.GetIviNetAssemblyExceptionsNodeFilename(assembly), assemblyNode);
        assemblyNode.ChildNodes.Add(classesNode);
        // Exceptions go through AddClassMembers, so each gets a "Class" node with the same layout
        // as an ordinary class, under a node titled "Exceptions".
        foreach (IviNetException e in exceptions)
          AddClassMembers(e, classesNode);
        }

      var interfaces = assembly.Interfaces.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (interfaces.Any())
        {
        HelpTableOfContentsNode interfacesNode = new HelpTableOfContentsNode("Interfaces", Identifiers.GetIviNetAssemblyInterfacesNodeFilename(assembly), assemblyNode);
        assemblyNode.ChildNodes.Add(interfacesNode);

        foreach (IviNetInterface i in interfaces)
          AddInterfaceMembers(i, interfacesNode);
        }

      var enums = assembly.Enums.Where(c => IsNclType(driver, c)).OrderBy(c => c.Name);
      if (enums.Any())
        {
        HelpTableOfContentsNode enumsNode = new HelpTableOfContentsNode("Enums", Identifiers.GetIviNetAssemblyEnumsNodeFilename(assembly), assemblyNode);
        assemblyNode.ChildNodes.Add(enumsNode);

        foreach (IviNetEnum e in enums)
          AddEnumMembers(e, enumsNode);
        }

      var structs = assembly.Structs.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (structs.Any())
        {
        HelpTableOfContentsNode structsNode = new HelpTableOfContentsNode("Structs", Identifiers.GetIviNetAssemblyStructsNodeFilename(assembly), assemblyNode);
        assemblyNode.ChildNodes.Add(structsNode);

        foreach (IviNetStruct s in structs)
          AddStructMembers(s, structsNode);
        }

      var delegates = assembly.Delegates.Where(c => IsNclType(driver, c)).OrderBy(c => c.NameWithGenericArguments);
      if (delegates.Any())
        {
        HelpTableOfContentsNode delegatesNode = new HelpTableOfContentsNode("Delegates", Identifiers.GetIviNetAssemblyDelegatesNodeFilename(assembly), assemblyNode);
        assemblyNode.ChildNodes.Add(delegatesNode);

        foreach (IviNetDelegate d in delegates)
          AddDelegateMembers(d, delegatesNode);
        }
      }

    /// <summary>
    /// Builds a class node and hangs members beneath it. Constructors attach to the class node
    /// directly, or under a "Constructors" node when overloaded. Methods, properties and events
    /// each get their own group node. Methods, properties and events sort first by implemented
    /// interface name and then by name, so members from the same interface sit together.
    /// </summary>
    void AddClassMembers(IviNetClass c, HelpTableOfContentsNode tocNode)
      {
      HelpTableOfContentsNode classNode = new HelpTableOfContentsNode($"{NameFormatters.Friendly().GetName(c)} Class", Identifiers.GetIviNetHtmlFileName(c), tocNode);
      tocNode.ChildNodes.Add(classNode);

      var constructors = c.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
      if (constructors.Any())
        {
        // Keyed by constructor name. The first overloaded constructor creates a "Constructors"
        // node that links to the overload page WriteType wrote, using the same uncast file-name
        // call. A later overload with the same name reuses that node. A non-overloaded constructor
        // is added straight under the class node.
        Dictionary<string, HelpTableOfContentsNode> h = new Dictionary<string, HelpTableOfContentsNode>();
        foreach (IviNetMethod constructor in constructors)
          {
          HelpTableOfContentsNode parent;
          if (constructor.IsOverloaded)
            {
            HelpTableOfContentsNode n;
            if (!(h.TryGetValue(constructor.Name, out n)))
              {
              n = new HelpTableOfContentsNode("Constructors", Identifiers.GetIviNetHtmlFileName(constructor), classNode);
              h.Add(constructor.Name, n);
              classNode.ChildNodes.Add(n);
              }
            parent = n;
            }
          else
            {
            parent = classNode;
            }

          AddMemberTocEntry(constructor, parent);
          }
        }

      var methods = c.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => GetImplementedInterfaceName(m)).ThenBy(m => m.NameWithGenericArguments);
      if (methods.Any())
        {
        HelpTableOfContentsNode methodsNode = new HelpTableOfContentsNode("Methods", Identifiers.GetMethodsNodeFilename(c), classNode);
        classNode.ChildNodes.Add(methodsNode);

        Dictionary<string, HelpTableOfContentsNode> h = new Dictionary<string, HelpTableOfContentsNode>();
        foreach (IviNetMethod method in methods)
          {
          HelpTableOfContentsNode parent;
          if (method.IsOverloaded)
            {
            HelpTableOfContentsNode n;
            // The key doubles as the node title, so two overloads that format to the same name,
            // for example "Overloaded Read", share one parent node.
            string s = "Overloaded {0}".FormatInvariant(NameFormatters.Friendly().GetName(method, false, false));
            if (!(h.TryGetValue(s, out n)))
              {
              n = new HelpTableOfContentsNode(s, Identifiers.GetIviNetHtmlFileName(method), methodsNode);
              h.Add(s, n);
              methodsNode.ChildNodes.Add(n);
              }
            parent = n;
            }
          else
            {
            parent = methodsNode;
            }

          AddMemberTocEntry(method, parent);
          }
        }

      var properties = c.GetAllProperties(false).OrderBy(p => GetImplementedInterfaceName(p)).ThenBy(p => p.Name);
      if (properties.Any())
        {
        HelpTableOfContentsNode propertiesNode = new HelpTableOfContentsNode("Properties", Identifiers.GetPropertiesNodeFilename(c), classNode);
        classNode.ChildNodes.Add(propertiesNode);

        foreach (IviNetProperty p in properties)
          AddMemberTocEntry(p, propertiesNode);
        }

      var events = c.GetAllEvents(false).OrderBy(e => GetImplementedInterfaceName(e)).ThenBy(e => e.Name);
      if (events.Any())
        {
        HelpTableOfContentsNode eventsNode = new HelpTableOfContentsNode("Events", Identifiers.GetEventsNodeFilename(c), classNode);
        classNode.ChildNodes.Add(eventsNode);

        foreach (IviNetEvent e in events)
          AddMemberTocEntry(e, eventsNode);
        }
      }

    /// <summary>
    /// Mirrors AddClassMembers with a "Structure" title. The overload key is named s2 because s
    /// already holds the struct.
    /// </summary>
    void AddStructMembers(IviNetStruct s, HelpTableOfContentsNode tocNode)
      {
      HelpTableOfContentsNode classNode = new HelpTableOfContentsNode("{0} Structure".FormatInvariant(NameFormatters.Friendly().GetName(s)), Identifiers.GetIviNetHtmlFileName(s), tocNode);
      tocNode.ChildNodes.Add(classNode);

      var constructors = s.GetAllMethods(false).Where(m => m.IsConstructor).OrderBy(m => m.NameWithGenericArguments);
      if (constructors.Any())
        {
        Dictionary<string, HelpTableOfContentsNode> h = new Dictionary<string, HelpTableOfContentsNode>();
        foreach (IviNetMethod constructor in constructors)
          {
          HelpTableOfContentsNode parent;
          if (constructor.IsOverloaded)
            {
            HelpTableOfContentsNode n;
            if (!(h.TryGetValue(constructor.Name, out n)))
              {
              n = new HelpTableOfContentsNode("Constructors", Identifiers.GetIviNetHtmlFileName(constructor), classNode);
              h.Add(constructor.Name, n);
              classNode.ChildNodes.Add(n);
              }
            parent = n;
            }
          else
            {
            parent = classNode;
            }

          AddMemberTocEntry(constructor, parent);
          }
        }

      var methods = s.GetAllMethods(false).Where(m => !m.IsConstructor).OrderBy(m => GetImplementedInterfaceName(m)).ThenBy(m => m.NameWithGenericArguments);
      if (methods.Any())
        {
        HelpTableOfContentsNode methodsNode = new HelpTableOfContentsNode("Methods", Identifiers.GetMethodsNodeFilename(s), classNode);
        classNode.ChildNodes.Add(methodsNode);

        Dictionary<string, HelpTableOfContentsNode> h = new Dictionary<string, HelpTableOfContentsNode>();
        foreach (IviNetMethod method in methods)
          {
          HelpTableOfContentsNode parent;
          if (method.IsOverloaded)
            {
            HelpTableOfContentsNode n;
            string s2 = "Overloaded {0}".FormatInvariant(NameFormatters.Friendly().GetName(method, false, false));
            if (!(h.TryGetValue(s2, out n)))
              {
              n = new HelpTableOfContentsNode(s2, Identifiers.GetIviNetHtmlFileName(method), methodsNode);
              h.Add(s2, n);
              methodsNode.ChildNodes.Add(n);
              }
            parent = n;
            }
          else
            {
            parent = methodsNode;
            }

          AddMemberTocEntry(method, parent);
          }
        }

      var properties = s.GetAllProperties(false).OrderBy(p => GetImplementedInterfaceName(p)).ThenBy(p => p.Name);
      if (properties.Any())
        {
        HelpTableOfContentsNode propertiesNode = new HelpTableOfContentsNode("Properties", Identifiers.GetPropertiesNodeFilename(s), classNode);
        classNode.ChildNodes.Add(propertiesNode);

        foreach (IviNetProperty p in properties)
          AddMemberTocEntry(p, propertiesNode);
        }

      var events = s.GetAllEvents(false).OrderBy(e => GetImplementedInterfaceName(e)).ThenBy(e => e.Name);
      if (events.Any())
        {
        HelpTableOfContentsNode eventsNode = new HelpTableOfContentsNode("Events", Identifiers.GetEventsNodeFilename(s), classNode);
        classNode.ChildNodes.Add(eventsNode);

        foreach (IviNetEvent e in events)
          AddMemberTocEntry(e, eventsNode);
        }
      }

    /// <summary>
    /// Interfaces get no constructor grouping. Overloads are keyed and titled by raw method.Name
    /// here, while classes and structs use the formatted name.
    /// </summary>
    void AddInterfaceMembers(IviNetInterface i, HelpTableOfContentsNode tocNode)
      {
      HelpTableOfContentsNode interfaceNode = new HelpTableOfContentsNode("{0} Interface".FormatInvariant(NameFormatters.Friendly().GetName(i)), Identifiers.GetIviNetHtmlFileName(i), tocNode);
      tocNode.ChildNodes.Add(interfaceNode);

      var methods = i.GetAllMethods(false).OrderBy(m => m.NameWithGenericArguments);
      if (methods.Any())
        {
        HelpTableOfContentsNode methodsNode = new HelpTableOfContentsNode("Methods", Identifiers.GetMethodsNodeFilename(i), interfaceNode);
        interfaceNode.ChildNodes.Add(methodsNode);

        Dictionary<string, HelpTableOfContentsNode> h = new Dictionary<string, HelpTableOfContentsNode>();
        foreach (IviNetMethod method in methods)
          {
          HelpTableOfContentsNode parent;
          if (method.IsOverloaded)
            {
            HelpTableOfContentsNode n;
            if (!(h.TryGetValue(method.Name, out n)))
              {
              string s = "Overloaded {0}".FormatInvariant(method.Name);
              n = new HelpTableOfContentsNode(s, Identifiers.GetIviNetHtmlFileName(method), methodsNode);
              h.Add(method.Name, n);
              methodsNode.ChildNodes.Add(n);
              }
            parent = n;
            }
          else
            {
            parent = methodsNode;
            }

          AddMemberTocEntry(method, parent);
          }
        }

      var properties = i.GetAllProperties(false).OrderBy(p => p.Name);
      if (properties.Any())
        {
        HelpTableOfContentsNode propertiesNode = new HelpTableOfContentsNode("Properties", Identifiers.GetPropertiesNodeFilename(i), interfaceNode);
        interfaceNode.ChildNodes.Add(propertiesNode);

        foreach (IviNetProperty p in properties)
          AddMemberTocEntry(p, propertiesNode);
        }

      var events = i.GetAllEvents(false).OrderBy(e => e.Name);
      if (events.Any())
        {
        HelpTableOfContentsNode eventsNode = new HelpTableOfContentsNode("Events", Identifiers.GetEventsNodeFilename(i), interfaceNode);
        interfaceNode.ChildNodes.Add(eventsNode);

        foreach (IviNetEvent e in events)
          AddMemberTocEntry(e, eventsNode);
        }
      }

    /// <summary>
    /// Enums and delegates get a single leaf node each, matching the single page written per enum
    /// or delegate.
    /// </summary>
    void AddEnumMembers(IviNetEnum e, HelpTableOfContentsNode tocNode)
      {
      HelpTableOfContentsNode enumNode = new HelpTableOfContentsNode("{0} Enumeration".FormatInvariant(NameFormatters.Friendly().GetName(e)), Identifiers.GetIviNetHtmlFileName(e), tocNode);
      tocNode.ChildNodes.Add(enumNode);
      }

    void AddDelegateMembers(IviNetDelegate d, HelpTableOfContentsNode tocNode)
      {
      HelpTableOfContentsNode delegateNode = new HelpTableOfContentsNode("{0} Delegate".FormatInvariant(NameFormatters.Friendly().GetName(d)), Identifiers.GetIviNetHtmlFileName(d), tocNode);
      tocNode.ChildNodes.Add(delegateNode);
      }

    /// <summary>
    /// Constructors and methods differ only in the title suffix. Both link through the
    /// IviNetTypeMember overload, the same cast WriteType uses to name each member's individual
    /// page.
    /// </summary>
    void AddMemberTocEntry(IviNetMethod m, HelpTableOfContentsNode tocNode)
      {
      HelpTableOfContentsNode memberNode;
      if (m.IsConstructor)
        memberNode = new HelpTableOfContentsNode("{0} Constructor".FormatInvariant((NameFormatters.Friendly().GetName(m, false, true))), Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)m), tocNode);
      else
        memberNode = new HelpTableOfContentsNode($"{NameFormatters.Friendly().GetName(m, false, true)} Method", Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)m), tocNode);
      tocNode.ChildNodes.Add(memberNode);
      }

    void AddMemberTocEntry(IviNetEvent e, HelpTableOfContentsNode tocNode)
      {
      // The event node links to the page WriteType writes for the event.
      HelpTableOfContentsNode memberNode = new HelpTableOfContentsNode($"{NameFormatters.Friendly().GetName(e)} Event", Identifiers.GetIviNetHtmlFileName(e), tocNode);
      tocNode.ChildNodes.Add(memberNode);
      }

    void AddMemberTocEntry(IviNetProperty p, HelpTableOfContentsNode tocNode)
      {
      // The property node links to the page WriteType writes for the property; unlike the
      // hierarchical TOC, the flat layout never recurses into property types.
      HelpTableOfContentsNode memberNode = new HelpTableOfContentsNode("{0} Property".FormatInvariant(NameFormatters.Friendly().GetName(p)), Identifiers.GetIviNetHtmlFileName(p), tocNode);
      tocNode.ChildNodes.Add(memberNode);
      }
    }
  }
