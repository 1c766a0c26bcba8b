/*
 * Builds the HTML help pages for one IVI.NET class by copying a template string and replacing its
 * $$…$$ placeholders with text taken from the class, its assembly and its members. There are five
 * public entry points: the full class page, plus separate pages for the events, methods,
 * constructors and properties sections. Each one checks its arguments, stores the driver in
 * Driver_, fills the header, footer and custom fields through base helpers, and then fills the
 * class-specific placeholders. The syntax block is written twice, first in Visual Basic and then
 * in C#. A section whose entry list is empty becomes an empty string, so it drops out of the page.
 * Driver_ must be set before the syntax and see-also helpers run, because ShouldShowBaseClass
 * reads it.
 */
using System;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
  public class IviNetClassHtmlFileGenerator : IviNetTypeMemberImplementorHtmlFileGenerator<IviNetClass>
  {
    /// <summary>
    /// Holds the driver from the most recent public GetXxxFileContent call. It is null until the
    /// first such call, and its value carries over from one call to the next.
    /// </summary>
    private DriverBase driver_;
    private DriverBase Driver_
    {
      get
      {
        return driver_;
      }
      set
      {
        driver_ = value;
      }
    }
    
    /// <summary>
    /// Only hands the template to the base class; every HTML fragment used below is read from its
    /// Template members.
    /// </summary>
    public IviNetClassHtmlFileGenerator(IviNetDriverHtmlTemplate template):base(template)
    {
    }
    
    /// <summary>
    /// Fills the full class page. Each StringBuilder.Replace scans the whole buffer, so a later
    /// step also fills placeholders that appear inside text inserted by an earlier step. Text
    /// inserted later is never seen by the earlier steps.
    /// </summary>
    public override string GetFileContent(IviNetClass cls, DriverBase driver, bool design)
    {
      if(cls == null)
      {
        throw new ArgumentNullException("cls");
      }
      
      if(driver == null)
      {
        throw new ArgumentNullException("driver");
      }
      
      // This must happen before GetTypeNameQualifier and GetSeeAlsoBaseClass, which consult
      // ShouldShowBaseClass and so the driver's type cache.
      Driver_ = driver;

      StringBuilder sb = new StringBuilder(Template.IviNetClassFileContent);

      ReplaceHeader(driver, sb, design);
      ReplaceFooter(driver, sb);
      ReplaceCustomFields(driver, cls.CustomFields, sb, "类");
      ReplaceTypeParameters(driver, sb, cls);

      sb.Replace("$$类命名空间$$", cls.Namespace);
      sb.Replace("$$类程序集链接$$", IviNetDriverHtmlFileGenerator.GetLink(cls.Assembly));
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.Instance.GetName(cls));
      sb.Replace("$$类命名空间限定名称$$", GlobalNimbusObjectModel.Instance.GetNamespaceQualifiedName(cls));
      sb.Replace("$$类名称修饰符$$", GetTypeNameQualifier(cls, design));
      sb.Replace("$$类程序集名称$$", cls.Assembly.Name);
      sb.Replace("$$类程序集文件名$$", cls.Assembly.FileName);
      // The four node helpers return an empty string when the class has no entries of that kind,
      // which removes both the placeholder and the whole section.
      sb.Replace("$$类构造函数节点$$", GetConstructorsNode(cls));
      sb.Replace("$$类属性节点$$", GetPropertiesNode(cls));
      sb.Replace("$$类方法节点$$", GetMethodsNode(cls));
      sb.Replace("$$类事件节点$$", GetEventsNode(cls));
      // The summary is first converted to HTML-attribute text, and only then are design tags
      // handled according to the design flag.
      sb.Replace("$$类摘要$$", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(cls.HelpSummary), "摘要", design));
      // This stays empty unless the class has a base class that is both shown and linkable.
      sb.Replace("$$类继承节点$$", GetSeeAlsoBaseClass(cls));

      return sb.ToString();
    }

    /// <summary>
    /// Builds the events-only page, which uses the same steps as the full page. Type parameters are
    /// not filled here, and only the events section and summary are added.
    /// </summary>
    public override string GetEventsNodeFileContent(IviNetClass cls, DriverBase driver, bool design)
    {
      if(cls == null)
      {
        throw new ArgumentNullException("cls");
      }
      
      if(driver == null)
      {
        throw new ArgumentNullException("driver");
      }

      Driver_ = driver;

      StringBuilder sb = new StringBuilder(Template.IviNetClassEventsNode);

      ReplaceHeader(driver, sb, design);
      ReplaceFooter(driver, sb);
      ReplaceCustomFields(driver, cls.CustomFields, sb, "类");

      sb.Replace("$$类命名空间$$", cls.Namespace);
      sb.Replace("$$类程序集链接$$", IviNetDriverHtmlFileGenerator.GetLink(cls.Assembly));
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.Instance.GetName(cls));
      sb.Replace("$$类命名空间限定名称$$", GlobalNimbusObjectModel.Instance.GetNamespaceQualifiedName(cls));
      sb.Replace("$$类名称修饰符$$", GetTypeNameQualifier(cls, design));
      sb.Replace("$$类程序集名称$$", cls.Assembly.Name);
      sb.Replace("$$类程序集文件名$$", cls.Assembly.FileName);
      sb.Replace("$$类事件节点$$", GetEventsNode(cls));
      sb.Replace("$$类摘要$$", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(cls.HelpSummary), "摘要", design));

      return sb.ToString();
    }

    /// <summary>
    /// Decides whether a base class is shown in syntax and see-also output. The type named
    /// "ZalraTix.IVIDriverBaseClass" is always hidden; NCL types are hidden only when a driver has
    /// been set, because the check needs that driver's type cache.
    /// </summary>
    private bool ShouldShowBaseClass(IviNetClass cls)
    {
        if (Driver_ != null)
        {
            return cls.NamespaceQualifiedName != "ZalraTix.IVIDriverBaseClass" && !cls.IsNclType(Driver_.IviNetTypeCache);
        }

        return cls.NamespaceQualifiedName != "ZalraTix.IVIDriverBaseClass";
    }
    
    /// <summary>
    /// The syntax block still prints an unlinked base class, but the see-also entry needs a
    /// linkable one, so both the show check and the link check must pass.
    /// </summary>
    private string GetSeeAlsoBaseClass(IviNetClass cls)
    {
      if(cls.BaseClass == null || !ShouldShowBaseClass(cls.BaseClass) || !IviNetDriverHtmlFileGenerator.ShouldLinkType(cls.BaseClass))
      {
        return String.Empty;
      }

      StringBuilder sb = new StringBuilder(Template.IviNetClassSeeAlsoBaseClass);
      sb.Replace("$$类基类链接$$", IviNetDriverHtmlFileGenerator.GetLink(cls.BaseClass));
      sb.Replace("$$类基类命名空间限定名称$$", GlobalNimbusObjectModel.Instance.GetNamespaceQualifiedName(cls.BaseClass));

      return sb.ToString();
    }

    /// <summary>
    /// Appends the Visual Basic block and then the C# block, each followed by a line break, to form
    /// the value of the name-qualifier placeholder.
    /// </summary>
    private string GetTypeNameQualifier(IviNetClass cls, bool design)
    {
      StringBuilder sb = new StringBuilder();
      
      sb.AppendLine(GetVisualBasicTypeNameQualifier(cls));
      
      sb.AppendLine(GetCSharpTypeNameQualifier(cls));
      
      return sb.ToString();
    }
    
    /// <summary>
    /// Fills the Visual Basic syntax template: the name, the base-class fragment from
    /// GetVisualBasicClassModifiers, and the interface list from GetVisualBasicBaseType.
    /// </summary>
    private string GetVisualBasicTypeNameQualifier(IviNetClass cls)
    {
      StringBuilder sb = new StringBuilder(Template.IviNetClassSyntaxVisualBasic);
      
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.VisualBasicRepresentation.GetName(cls));
      sb.Replace("$$类修饰符$$", GetVisualBasicClassModifiers(cls));
      sb.Replace("$$类基类$$", GetVisualBasicBaseType(cls));
      
      return sb.ToString();
    }
    
    /// <summary>
    /// Despite its name, this returns the base-class fragment. It is empty when there is no base
    /// class or the base class is hidden. Otherwise it uses the linked or plain template depending
    /// on whether the base class can be linked.
    /// </summary>
    private string GetVisualBasicClassModifiers(IviNetClass cls)
    {
      if(cls.BaseClass == null || !ShouldShowBaseClass(cls.BaseClass))
      {
        return String.Empty;
      }

      bool hasLink = IviNetDriverHtmlFileGenerator.ShouldLinkType(cls.BaseClass);
      
      StringBuilder sb = new StringBuilder(hasLink ? Template.IviNetClassSyntaxVisualBasicBaseClassLinked : Template.IviNetClassSyntaxVisualBasicBaseClass);
      // For a base class that cannot be linked, the link placeholder is replaced with an empty
      // string instead of a link.
      sb.Replace("$$类基类链接$$", hasLink ? IviNetDriverHtmlFileGenerator.GetLink(cls.BaseClass) : String.Empty);
      sb.Replace("$$类基类命名空间限定名称$$", GlobalNimbusObjectModel.VisualBasicRepresentation.GetName(cls.BaseClass));

      return sb.ToString();
    }
    
    /// <summary>
    /// Builds the interface list. Only the first interface chooses its template by whether a base
    /// class is shown, and every later interface uses the Next template. For example, with a shown
    /// base class and interfaces A (linkable) and B (not), A uses
    /// FirstBaseInterfaceWithBaseClassLinked and B uses NextBaseInterface.
    /// </summary>
    private string GetVisualBasicBaseType(IviNetClass cls)
    {
      if(cls.BaseInterfaces.Count <= 0)
      {
        return String.Empty;
      }
           
      StringBuilder sb = new StringBuilder();

      bool first = true;

      foreach(IviNetInterface inf in cls.BaseInterfaces)
      {
        bool hasLink = IviNetDriverHtmlFileGenerator.ShouldLinkType(inf);
        string template;
        if(first)
        {
          first = false;
          if(cls.BaseClass != null && ShouldShowBaseClass(cls.BaseClass))
          {
            // When a base class is shown, the choice between the linked and unlinked variant here
            // follows the interface's linkability.
            template = hasLink ? Template.IviNetClassSyntaxVisualBasicFirstBaseInterfaceWithBaseClassLinked : Template.IviNetClassSyntaxVisualBasicFirstBaseInterfaceWithBaseClass;
          }
          else
          {
            template = hasLink ? Template.IviNetClassSyntaxVisualBasicFirstBaseInterfaceNoBaseClassLinked : Template.IviNetClassSyntaxVisualBasicFirstBaseInterfaceNoBaseClass;
          }
        }
        else
        {
          template = hasLink ? Template.IviNetClassSyntaxVisualBasicNextBaseInterfaceLinked : Template.IviNetClassSyntaxVisualBasicNextBaseInterface;
        }
        // The fragment is appended before the Replace calls run over the whole buffer. The
        // placeholders of earlier interfaces are already filled by then, so each name lands in its
        // own newly appended fragment.
        sb.Append(template);
        if(hasLink)
        {
          sb.Replace("$$类接口引用链接$$", IviNetDriverHtmlFileGenerator.GetLink(inf));
        }
        // This runs for every interface, linked or not, so the plain templates need only this
        // placeholder.
        sb.Replace("$$类接口引用$$", GlobalNimbusObjectModel.VisualBasicRepresentation.GetName(inf));
      }
      
      return sb.ToString();
    }
    
    /// <summary>
    /// The C# counterpart of GetVisualBasicTypeNameQualifier, using the C# representation for every
    /// name.
    /// </summary>
    private string GetCSharpTypeNameQualifier(IviNetClass cls)
    {
      StringBuilder sb = new StringBuilder(Template.IviNetClassSyntaxCSharp);
      
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.CSharpRepresentation.GetName(cls));
      sb.Replace("$$类修饰符$$", GetCSharpClassModifiers(cls));
      sb.Replace("$$类基类$$", GetCSharpBaseType(cls));
      
      return sb.ToString();
    }
    
    /// <summary>
    /// Mirrors GetVisualBasicClassModifiers: it yields empty text for a missing or hidden base
    /// class, and otherwise the linked or plain C# base-class fragment.
    /// </summary>
    private string GetCSharpClassModifiers(IviNetClass cls)
    {
      if(cls.BaseClass == null || !ShouldShowBaseClass(cls.BaseClass))
      {
        return String.Empty;
      }

      bool hasLink = IviNetDriverHtmlFileGenerator.ShouldLinkType(cls.BaseClass);
      
      StringBuilder sb = new StringBuilder(hasLink ? Template.IviNetClassSyntaxCSharpBaseClassLinked : Template.IviNetClassSyntaxCSharpBaseClass);
      sb.Replace("$$类基类链接$$", hasLink ? IviNetDriverHtmlFileGenerator.GetLink(cls.BaseClass) : String.Empty);
      sb.Replace("$$类基类命名空间限定名称$$", GlobalNimbusObjectModel.CSharpRepresentation.GetName(cls.BaseClass));

      return sb.ToString();
    }
    
    /// <summary>
    /// Mirrors GetVisualBasicBaseType with the C# templates. The first interface's template depends
    /// on whether a base class is shown, and each later interface uses the Next template.
    /// </summary>
    private string GetCSharpBaseType(IviNetClass cls)
    {
      if(cls.BaseInterfaces.Count <= 0)
      {
        return String.Empty;
      }
           
      StringBuilder sb = new StringBuilder();

      bool first = true;

      foreach(IviNetInterface inf in cls.BaseInterfaces)
      {
        bool hasLink = IviNetDriverHtmlFileGenerator.ShouldLinkType(inf);
        string template;
        if(first)
        {
          first = false;
          if(cls.BaseClass != null&& ShouldShowBaseClass(cls.BaseClass))
          {
            template = hasLink ? Template.IviNetClassSyntaxCSharpFirstBaseInterfaceWithBaseClassLinked : Template.IviNetClassSyntaxCSharpFirstBaseInterfaceWithBaseClass;
          }
          else
          {
            template = hasLink ? Template.IviNetClassSyntaxCSharpFirstBaseInterfaceNoBaseClassLinked : Template.IviNetClassSyntaxCSharpFirstBaseInterfaceNoBaseClass;
          }
        }
        else
        {
          template = hasLink ? Template.IviNetClassSyntaxCSharpNextBaseInterfaceLinked : Template.IviNetClassSyntaxCSharpNextBaseInterface;
        }
        // As in the Visual Basic version, appending before replacing means only the new fragment
        // still holds unfilled placeholders.
        sb.Append(template);
        if(hasLink)
        {
          sb.Replace("$$类接口引用链接$$", IviNetDriverHtmlFileGenerator.GetLink(inf));
        }
        sb.Replace("$$类接口引用$$", GlobalNimbusObjectModel.CSharpRepresentation.GetName(inf));
      }
      
      return sb.ToString();
    }

    /// <summary>
    /// Wraps the method entries in the methods section. When GetMethodEntries returns nothing, the
    /// section, including its heading, is omitted.
    /// </summary>
    private string GetMethodsNode(IviNetClass cls)
    {
      StringBuilder sb = new StringBuilder();
      string methodEntries = GetMethodEntries(cls);
      if(methodEntries.Length > 0)
      {
        sb.Append(Template.IviNetClassMethods);
        sb.Replace("$$类方法条目$$", methodEntries);
        // Also fills the anchor placeholder with a fragment from Resources. The constructors
        // section does the same with its own anchor, while the events and properties sections have
        // none.
        sb.Replace("$$类向前弹出条目$$", Resources.IviNetClassMethodEntryAnchor);
      }
      return sb.ToString();
    }

    private string GetConstructorsNode(IviNetClass cls)
    {
      StringBuilder sb = new StringBuilder();
      string constructorEntries = GetConstructorEntries(cls);
      if(constructorEntries.Length > 0)
      {
        sb.Append(Template.IviNetClassConstructors);
        sb.Replace("$$类构造函数条目$$", constructorEntries);
        sb.Replace("$$类构造函数向前弹出条目$$", Resources.IviNetClassConstructorEntryAnchor);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Returns an empty string when the class has no events, so both the full page and the events
    /// page show no events section.
    /// </summary>
    private string GetEventsNode(IviNetClass cls)
    {
      StringBuilder sb = new StringBuilder();
      string eventEntries = GetEventEntries(cls);
      if(eventEntries.Length > 0)
      {
        sb.Append(Template.IviNetClassEvents);
        sb.Replace("$$类事件条目$$", eventEntries);
      }
      return sb.ToString();
    }

    private string GetPropertiesNode(IviNetClass cls)
    {
      StringBuilder sb = new StringBuilder();
      string propertyEntries = GetPropertyEntries(cls);
      if(propertyEntries.Length > 0)
      {
        sb.Append(Template.IviNetClassProperties);
        sb.Replace("$$类属性条目$$", propertyEntries);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Called by the base entry builders to pick an entry template. Static methods get their own
    /// template, and the property and event overrides below follow the same rule.
    /// </summary>
    protected override string GetMethodEntryTemplate(IviNetMethod meth)
    {
      if (!meth.IsStatic)
      {
        return Template.IviNetClassMethod;
      }

      return Template.IviNetClassStaticMethod;
    }
    
    /// <summary>
    /// Constructors are never static here, so a single template serves all of them.
    /// </summary>
    protected override string GetConstructorEntryTemplate()
    {
      return Template.IviNetClassConstructor;
    }

    protected override string GetPropertyEntryTemplate(IviNetProperty prop)
    {
      if (!prop.IsStatic)
      {
        return Template.IviNetClassProperty;
      }

      return Template.IviNetClassStaticProperty;
    }

    protected override string GetEventEntryTemplate(IviNetEvent evt)
    {
      if (!evt.IsStatic)
      {
        return Template.IviNetClassEvent;
      }

      return Template.IviNetClassStaticEvent;
    }

    /// <summary>
    /// Inherited members each use one template regardless of whether they are static.
    /// </summary>
    protected override string GetInheritedMethodEntryTemplate()
    {
      return Template.IviNetClassInheritedMethod;
    }

    protected override string GetInheritedPropertyEntryTemplate()
    {
      return Template.IviNetClassInheritedProperty;
    }

    protected override string GetInheritedEventEntryTemplate()
    {
      return Template.IviNetClassInheritedEvent;
    }

    /// <summary>
    /// Builds the methods-only page. It uses the same steps as the events page but inserts the
    /// methods section, and its anchor, instead.
    /// </summary>
    public override string GetMethodsNodeFileContent(IviNetClass cls, DriverBase driver, bool design)
    {
      if(cls == null)
      {
        throw new ArgumentNullException("cls");
      }

      if (driver == null)
      {
        throw new ArgumentNullException("driver");
      }

      // Set before GetTypeNameQualifier runs further down, since the syntax block depends on it.
      Driver_ = driver;

      StringBuilder sb = new StringBuilder(Template.IviNetClassMethodsNode);

      ReplaceHeader(driver, sb, design);
      ReplaceFooter(driver, sb);
      ReplaceCustomFields(driver, cls.CustomFields, sb, "类");

      sb.Replace("$$类命名空间$$", cls.Namespace);
      sb.Replace("$$类程序集链接$$", IviNetDriverHtmlFileGenerator.GetLink(cls.Assembly));
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.Instance.GetName(cls));
      sb.Replace("$$类命名空间限定名称$$", GlobalNimbusObjectModel.Instance.GetNamespaceQualifiedName(cls));
      sb.Replace("$$类名称修饰符$$", GetTypeNameQualifier(cls, design));
      sb.Replace("$$类程序集名称$$", cls.Assembly.Name);
      sb.Replace("$$类程序集文件名$$", cls.Assembly.FileName);
      sb.Replace("$$类方法节点$$", GetMethodsNode(cls));
      sb.Replace("$$类摘要$$", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(cls.HelpSummary), "摘要", design));

      return sb.ToString();
    }

    /// <summary>
    /// Builds the constructors-only page and fills only the constructors section along with the
    /// shared class fields.
    /// </summary>
    public override string GetConstructorsNodeFileContent(IviNetClass cls, DriverBase driver, bool design)
    {
      if(cls == null)
      {
        throw new ArgumentNullException("cls");
      }

      if (driver == null)
      {
        throw new ArgumentNullException("driver");
      }

      Driver_ = driver;

      StringBuilder sb = new StringBuilder(Template.IviNetClassConstructorsNode);

      ReplaceHeader(driver, sb, design);
      ReplaceFooter(driver, sb);
      ReplaceCustomFields(driver, cls.CustomFields, sb, "类");

      sb.Replace("$$类命名空间$$", cls.Namespace);
      sb.Replace("$$类程序集链接$$", IviNetDriverHtmlFileGenerator.GetLink(cls.Assembly));
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.Instance.GetName(cls));
      sb.Replace("$$类命名空间限定名称$$", GlobalNimbusObjectModel.Instance.GetNamespaceQualifiedName(cls));
      sb.Replace("$$类名称修饰符$$", GetTypeNameQualifier(cls, design));
      sb.Replace("$$类程序集名称$$", cls.Assembly.Name);
      sb.Replace("$$类程序集文件名$$", cls.Assembly.FileName);
      sb.Replace("$$类构造函数节点$$", GetConstructorsNode(cls));
      sb.Replace("$$类摘要$$", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(cls.HelpSummary), "摘要", design));

      return sb.ToString();
    }

    /// <summary>
    /// Builds the properties-only page. Its argument checks, Driver_ assignment and header, footer
    /// and custom-field steps match the other section pages.
    /// </summary>
    public override string GetPropertiesNodeFileContent(IviNetClass cls, DriverBase driver, bool design)
    {
      if(cls == null)
      {
        throw new ArgumentNullException("cls");
      }
      
      if(driver == null)
      {
        throw new ArgumentNullException("driver");
      }

      Driver_ = driver;

      StringBuilder sb = new StringBuilder(Template.IviNetClassPropertiesNode);

      ReplaceHeader(driver, sb, design);
      ReplaceFooter(driver, sb);
      ReplaceCustomFields(driver, cls.CustomFields, sb, "类");

      sb.Replace("$$类命名空间$$", cls.Namespace);
      sb.Replace("$$类程序集链接$$", IviNetDriverHtmlFileGenerator.GetLink(cls.Assembly));
      sb.Replace("$$类名称$$", GlobalNimbusObjectModel.Instance.GetName(cls));
      sb.Replace("$$类命名空间限定名称$$", GlobalNimbusObjectModel.Instance.GetNamespaceQualifiedName(cls));
      sb.Replace("$$类名称修饰符$$", GetTypeNameQualifier(cls, design));
      sb.Replace("$$类程序集名称$$", cls.Assembly.Name);
      sb.Replace("$$类程序集文件名$$", cls.Assembly.FileName);
      sb.Replace("$$类属性节点$$", GetPropertiesNode(cls));
      sb.Replace("$$类摘要$$", ReplaceDesignTags(StringUtility.TextToHtmlAttribute(cls.HelpSummary), "摘要", design));

      return sb.ToString();
    }
  }
}
