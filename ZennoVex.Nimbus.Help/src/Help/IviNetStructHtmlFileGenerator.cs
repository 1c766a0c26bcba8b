/*
 * Renders HTML help pages for a structure. Each page starts as a template string from Template,
 * copied into a StringBuilder, and its $(...) placeholders are then replaced with text taken from
 * the IviNetStruct and the driver. GetFileContent fills the full page, and the four node methods
 * fill pages that each carry a single member section. The syntax block joins a Visual Basic
 * declaration and a C# declaration, and each declaration's base-interface list is built one
 * fragment at a time. A member section is an empty string when the structure has no entries of
 * that kind, and the template overrides pick markup per entry depending on whether the member is
 * static.
 */
using System;
using System.Text;

using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
public class IviNetStructHtmlFileGenerator : IviNetTypeMemberImplementorHtmlFileGenerator<IviNetStruct>
{
  /// <summary>
  /// The template supplies every markup fragment used below and is handed straight to the base
  /// constructor.
  /// </summary>
  public IviNetStructHtmlFileGenerator(IviNetDriverHtmlTemplate template) : base(template) { }

  /// <summary>
  /// Builds the full structure page. Shared parts (header, footer, custom fields with "undefined"
  /// as the last argument, type parameters) are filled first, then the structure's own
  /// placeholders. StringBuilder.Replace changes every occurrence, so a placeholder used in several
  /// spots of the template is filled in all of them.
  /// </summary>
  public override string GetFileContent(IviNetStruct strct, DriverBase driver, bool design)
  {
    // Each public page builder rejects a null structure or driver with ArgumentNullException
    // before touching the template.
    if (strct == null)
    {
      throw new ArgumentNullException("strct");
    }

    if (driver == null)
    {
      throw new ArgumentNullException("driver");
    }

    StringBuilder outputText = new StringBuilder(Template.IviNetStructFileContent);
    ReplaceHeader(driver, outputText, design);
    ReplaceFooter(driver, outputText);
    ReplaceCustomFields(driver, strct.CustomFields, outputText, "undefined");
    ReplaceTypeParameters(driver, outputText, strct);
    outputText.Replace("$(IVINET_STRUCT_NAMESPACE_NAME)", strct.Namespace);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_LINK)", GetLink(strct.Assembly));
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_FULL_NAME)", Qualifier.GetNamespaceQualifiedName(strct));
    // The syntax fragments fill their own $(IVINET_STRUCT_NAME) with the language-specific name
    // before being spliced in, so the page-level name replacement above never reaches them.
    outputText.Replace("$(IVINET_STRUCT_SYNTAX)", GetSyntaxNode(strct, design));
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_NAME)", strct.Assembly.Name);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_FILE_NAME)", strct.Assembly.FileName);
    // Each section call returns an empty string when the structure has none of that member kind,
    // which removes the placeholder and any heading that the section template would carry.
    outputText.Replace("$(IVINET_STRUCT_PROPERTIES)", GetPropertiesVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_METHODS)", GetMethodsVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_CONSTRUCTORS)", GetConstructorsVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_EVENTS)", GetEventsVisibilitySection(strct));
    // The summary goes through TextToHtmlAttribute and then ReplaceDesignTags with the design
    // flag, and it is inserted last, so placeholder-like text inside the help summary is not
    // substituted by any earlier step.
    outputText.Replace("$(IVINET_STRUCT_SUMMARY)", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(strct.HelpSummary), "Summary", design));
    return outputText.ToString();
  }

  /// <summary>
  /// Puts the Visual Basic declaration above the C# one, and AppendLine ends each with a line
  /// break.
  /// </summary>
  private string GetSyntaxNode(IviNetStruct strct, bool design)
  {
    StringBuilder syntax = new StringBuilder();
    syntax.AppendLine(GetSyntaxNodeVisualBasic(strct));
    syntax.AppendLine(GetSyntaxNodeCSharp(strct));
    return syntax.ToString();
  }

  /// <summary>
  /// Fills the Visual Basic declaration template with the Visual Basic form of the name and the
  /// base-interface list.
  /// </summary>
  private string GetSyntaxNodeVisualBasic(IviNetStruct strct)
  {
    StringBuilder outputText = new StringBuilder(Template.IviNetStructSyntaxVisualBasic);
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.VisualBasic.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_BASE_INTERFACES)", GetSyntaxNodeBaseInterfacesVisualBasic(strct));
    return outputText.ToString();
  }

  /// <summary>
  /// The first interface uses a First template and the rest use Next templates, each in a linked or
  /// plain variant chosen by ShouldLinkType. For example, with two interfaces where only the first
  /// is linked, the result is the FirstBaseInterfaceLinked fragment followed by the
  /// NextBaseInterface fragment.
  /// </summary>
  private string GetSyntaxNodeBaseInterfacesVisualBasic(IviNetStruct strct)
  {
    // A structure with no base interfaces yields an empty string, so the placeholder simply
    // disappears from the declaration.
    if (strct.BaseInterfaces.Count <= 0)
    {
      return string.Empty;
    }

    StringBuilder outputText = new StringBuilder();
    bool isFirst = true;
    foreach (IviNetInterface baseInterface in strct.BaseInterfaces)
    {
      bool linkType = ShouldLinkType(baseInterface);
      string currentSyntax;
      if (isFirst)
      {
        isFirst = false;
        currentSyntax = linkType ? Template.IviNetStructSyntaxVisualBasicFirstBaseInterfaceLinked : Template.IviNetStructSyntaxVisualBasicFirstBaseInterface;
      }
      else
      {
        currentSyntax = linkType ? Template.IviNetStructSyntaxVisualBasicNextBaseInterfaceLinked : Template.IviNetStructSyntaxVisualBasicNextBaseInterface;
      }
      // Replace scans the whole builder, but only the fragment just appended still holds
      // placeholders, because earlier fragments were filled during their own iteration.
      outputText.Append(currentSyntax);
      if (linkType)
      {
        outputText.Replace("$(IVINET_STRUCT_BASE_INTERFACE_LINK)", GetLink(baseInterface));
      }
      outputText.Replace("$(IVINET_STRUCT_BASE_INTERFACE_NAME)", Qualifier.VisualBasic.GetName(baseInterface));
    }
    return outputText.ToString();
  }

  private string GetSyntaxNodeCSharp(IviNetStruct strct)
  {
    StringBuilder outputText = new StringBuilder(Template.IviNetStructSyntaxCSharp);
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.CSharp.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_BASE_INTERFACES)", GetSyntaxNodeBaseInterfacesCSharp(strct));
    return outputText.ToString();
  }

  /// <summary>
  /// Built the same way as the Visual Basic list, using the C# templates and the C# form of each
  /// interface name.
  /// </summary>
  private string GetSyntaxNodeBaseInterfacesCSharp(IviNetStruct strct)
  {
    if (strct.BaseInterfaces.Count <= 0)
    {
      return string.Empty;
    }

    StringBuilder outputText = new StringBuilder();
    bool isFirst = true;
    foreach (IviNetInterface baseInterface in strct.BaseInterfaces)
    {
      bool linkType = ShouldLinkType(baseInterface);
      string currentSyntax;
      if (isFirst)
      {
        isFirst = false;
        currentSyntax = linkType ? Template.IviNetStructSyntaxCSharpFirstBaseInterfaceLinked : Template.IviNetStructSyntaxCSharpFirstBaseInterface;
      }
      else
      {
        currentSyntax = linkType ? Template.IviNetStructSyntaxCSharpNextBaseInterfaceLinked : Template.IviNetStructSyntaxCSharpNextBaseInterface;
      }
      outputText.Append(currentSyntax);
      if (linkType)
      {
        outputText.Replace("$(IVINET_STRUCT_BASE_INTERFACE_LINK)", GetLink(baseInterface));
      }
      outputText.Replace("$(IVINET_STRUCT_BASE_INTERFACE_NAME)", Qualifier.CSharp.GetName(baseInterface));
    }
    return outputText.ToString();
  }

  /// <summary>
  /// Wraps the method entries in the methods section template and sets its meta content URL to the
  /// structure method page resource. The result is empty when there are no entries.
  /// </summary>
  private string GetMethodsVisibilitySection(IviNetStruct strct)
  {
    StringBuilder outputText = new StringBuilder();

    string methodEntries = GetMethodEntries(strct);
    if (methodEntries.Length > 0)
    {
      outputText.Append(Template.IviNetStructMethods);
      outputText.Replace("$(IVINET_STRUCT_METHOD_ENTRIES)", methodEntries);
      outputText.Replace("$(IVINET_META_CONTENT_URL)", Resources.IviNetStructMethodPageUrl);
    }

    return outputText.ToString();
  }

  /// <summary>
  /// Same pattern for constructors, using the constructor page URL resource.
  /// </summary>
  private string GetConstructorsVisibilitySection(IviNetStruct strct)
  {
    StringBuilder outputText = new StringBuilder();

    string constructorEntries = GetConstructorEntries(strct);
    if (constructorEntries.Length > 0)
    {
      outputText.Append(Template.IviNetStructConstructors);
      outputText.Replace("$(IVINET_STRUCT_CONSTRUCTOR_ENTRIES)", constructorEntries);
      outputText.Replace("$(IVINET_META_CONTENT_URL)", Resources.IviNetStructConstructorPageUrl);
    }

    return outputText.ToString();
  }

  /// <summary>
  /// The events and properties sections follow the same pattern but fill no meta content URL.
  /// </summary>
  private string GetEventsVisibilitySection(IviNetStruct strct)
  {
    StringBuilder outputText = new StringBuilder();

    string eventEntries = GetEventEntries(strct);
    if (eventEntries.Length > 0)
    {
      outputText.Append(Template.IviNetStructEvents);
      outputText.Replace("$(IVINET_STRUCT_EVENT_ENTRIES)", eventEntries);
    }

    return outputText.ToString();
  }

  /// <summary>
  /// Returns empty when GetPropertyEntries produces no text.
  /// </summary>
  private string GetPropertiesVisibilitySection(IviNetStruct strct)
  {
    StringBuilder outputText = new StringBuilder();

    string propertyEntries = GetPropertyEntries(strct);
    if (propertyEntries.Length > 0)
    {
      outputText.Append(Template.IviNetStructProperties);
      outputText.Replace("$(IVINET_STRUCT_PROPERTY_ENTRIES)", propertyEntries);
    }

    return outputText.ToString();
  }

  /// <summary>
  /// Instance methods and static methods get separate entry fragments. The same IsStatic split
  /// applies to properties and events below.
  /// </summary>
  protected override string GetMethodEntryTemplate(IviNetMethod meth)
  {
    if (!meth.IsStatic)
    {
      return Template.IviNetStructMethod;
    }
    else
    {
      return Template.IviNetStructStaticMethod;
    }
  }

  /// <summary>
  /// Constructors take no argument and always use the single constructor template.
  /// </summary>
  protected override string GetConstructorEntryTemplate()
  {
    return Template.IviNetStructConstructor;
  }

  protected override string GetPropertyEntryTemplate(IviNetProperty prop)
  {
    if (!prop.IsStatic)
    {
      return Template.IviNetStructProperty;
    }
    else
    {
      return Template.IviNetStructStaticProperty;
    }
  }

  protected override string GetEventEntryTemplate(IviNetEvent evt)
  {
    if (!evt.IsStatic)
    {
      return Template.IviNetStructEvent;
    }
    else
    {
      return Template.IviNetStructStaticEvent;
    }
  }

  /// <summary>
  /// A structure inherits members only from System.ValueType, a class, so its inherited entries
  /// use the class page's inherited-member templates.
  /// </summary>
  protected override string GetInheritedMethodEntryTemplate()
  {
    return Template.IviNetClassInheritedMethod;
  }

  /// <summary>
  /// Inherited properties and inherited events likewise use the class page's templates.
  /// </summary>
  protected override string GetInheritedPropertyEntryTemplate()
  {
    return Template.IviNetClassInheritedProperty;
  }

  protected override string GetInheritedEventEntryTemplate()
  {
    return Template.IviNetClassInheritedEvent;
  }

  #region Metadata
  /// <summary>
  /// Builds the methods node page. It fills the same structure placeholders as GetFileContent
  /// except the type parameters and the other member sections, and includes only the methods
  /// section.
  /// </summary>
  public override string GetMethodsNodeFileContent(IviNetStruct strct, DriverBase driver, bool design)
  {
    if (strct == null)
    {
      throw new ArgumentNullException("strct");
    }

    if (driver == null)
    {
      throw new ArgumentNullException("driver");
    }

    // The node template decides which placeholders appear, and a Replace call for a placeholder
    // the template lacks leaves the text unchanged.
    StringBuilder outputText = new StringBuilder(Template.IviNetStructMethodsNode);
    ReplaceHeader(driver, outputText, design);
    ReplaceFooter(driver, outputText);
    ReplaceCustomFields(driver, strct.CustomFields, outputText, "undefined");
    outputText.Replace("$(IVINET_STRUCT_NAMESPACE_NAME)", strct.Namespace);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_LINK)", GetLink(strct.Assembly));
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_FULL_NAME)", Qualifier.GetNamespaceQualifiedName(strct));
    outputText.Replace("$(IVINET_STRUCT_SYNTAX)", GetSyntaxNode(strct, design));
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_NAME)", strct.Assembly.Name);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_FILE_NAME)", strct.Assembly.FileName);
    outputText.Replace("$(IVINET_STRUCT_METHODS)", GetMethodsVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_SUMMARY)", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(strct.HelpSummary), "Summary", design));
    return outputText.ToString();
  }

  /// <summary>
  /// Constructors node page, built the same way with only the constructor section.
  /// </summary>
  public override string GetConstructorsNodeFileContent(IviNetStruct strct, DriverBase driver, bool design)
  {
    if (strct == null)
    {
      throw new ArgumentNullException("strct");
    }

    if (driver == null)
    {
      throw new ArgumentNullException("driver");
    }

    StringBuilder outputText = new StringBuilder(Template.IviNetStructConstructorsNode);
    ReplaceHeader(driver, outputText, design);
    ReplaceFooter(driver, outputText);
    ReplaceCustomFields(driver, strct.CustomFields, outputText, "undefined");
    outputText.Replace("$(IVINET_STRUCT_NAMESPACE_NAME)", strct.Namespace);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_LINK)", GetLink(strct.Assembly));
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_FULL_NAME)", Qualifier.GetNamespaceQualifiedName(strct));
    outputText.Replace("$(IVINET_STRUCT_SYNTAX)", GetSyntaxNode(strct, design));
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_NAME)", strct.Assembly.Name);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_FILE_NAME)", strct.Assembly.FileName);
    outputText.Replace("$(IVINET_STRUCT_CONSTRUCTORS)", GetConstructorsVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_SUMMARY)", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(strct.HelpSummary), "Summary", design));
    return outputText.ToString();
  }

  /// <summary>
  /// Properties node page, built the same way with only the properties section.
  /// </summary>
  public override string GetPropertiesNodeFileContent(IviNetStruct strct, DriverBase driver, bool design)
  {
    if (strct == null)
    {
      throw new ArgumentNullException("strct");
    }

    if (driver == null)
    {
      throw new ArgumentNullException("driver");
    }

    StringBuilder outputText = new StringBuilder(Template.IviNetStructPropertiesNode);
    ReplaceHeader(driver, outputText, design);
    ReplaceFooter(driver, outputText);
    ReplaceCustomFields(driver, strct.CustomFields, outputText, "undefined");
    outputText.Replace("$(IVINET_STRUCT_NAMESPACE_NAME)", strct.Namespace);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_LINK)", GetLink(strct.Assembly));
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_FULL_NAME)", Qualifier.GetNamespaceQualifiedName(strct));
    outputText.Replace("$(IVINET_STRUCT_SYNTAX)", GetSyntaxNode(strct, design));
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_NAME)", strct.Assembly.Name);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_FILE_NAME)", strct.Assembly.FileName);
    outputText.Replace("$(IVINET_STRUCT_PROPERTIES)", GetPropertiesVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_SUMMARY)", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(strct.HelpSummary), "Summary", design));
    return outputText.ToString();
  }

  /// <summary>
  /// Events node page, built the same way with only the events section.
  /// </summary>
  public override string GetEventsNodeFileContent(IviNetStruct strct, DriverBase driver, bool design)
  {
    if (strct == null)
    {
      throw new ArgumentNullException("strct");
    }

    if (driver == null)
    {
      throw new ArgumentNullException("driver");
    }

    StringBuilder outputText = new StringBuilder(Template.IviNetStructEventsNode);
    ReplaceHeader(driver, outputText, design);
    ReplaceFooter(driver, outputText);
    ReplaceCustomFields(driver, strct.CustomFields, outputText, "undefined");
    outputText.Replace("$(IVINET_STRUCT_NAMESPACE_NAME)", strct.Namespace);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_LINK)", GetLink(strct.Assembly));
    outputText.Replace("$(IVINET_STRUCT_NAME)", Qualifier.GetName(strct));
    outputText.Replace("$(IVINET_STRUCT_FULL_NAME)", Qualifier.GetNamespaceQualifiedName(strct));
    outputText.Replace("$(IVINET_STRUCT_SYNTAX)", GetSyntaxNode(strct, design));
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_NAME)", strct.Assembly.Name);
    outputText.Replace("$(IVINET_STRUCT_ASSEMBLY_FILE_NAME)", strct.Assembly.FileName);
    outputText.Replace("$(IVINET_STRUCT_EVENTS)", GetEventsVisibilitySection(strct));
    outputText.Replace("$(IVINET_STRUCT_SUMMARY)", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(strct.HelpSummary), "Summary", design));
    return outputText.ToString();
  }
  #endregion
}
}
