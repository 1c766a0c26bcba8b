/*
 * Builds the HTML listing rows for the methods, properties and events of one IVI.NET type;
 * subclasses supply the row templates and the node page content. Each Get*Entries method gathers
 * the type's members including inherited ones, sorts them by implemented interface and then by
 * name, and for each member picks the own-member or the inherited-member template. Each entry
 * method fills its template by replacing the NAME, SUMMARY and LINK placeholders, plus the parent
 * type name placeholders for inherited rows. It then resolves INTERFACE-QUALIFIER last, so that
 * marker is replaced in every row these methods build, with an empty string when no qualifier
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviNetTypeMemberContainerHtmlFileGenerator<T> : IviNetTypeHtmlFileGenerator<T> where T : IviNetTypeMemberContainer
    {
        #region Abstract Methods

        public abstract string GetMethodsNodeFileContent(T type, DriverBase driver, bool design);

        public abstract string GetPropertiesNodeFileContent(T type, DriverBase driver, bool design);

        public abstract string GetEventsNodeFileContent(T type, DriverBase driver, bool design);

        /// <summary>
        /// Own-member template getters receive the member, so a subclass can choose a template per
        /// member; the inherited-member getters take no argument and return one template for all
        /// such rows.
        /// </summary>
        protected abstract string GetMethodEntryTemplate(IviNetMethod meth);

        protected abstract string GetInheritedMethodEntryTemplate();

        protected abstract string GetPropertyEntryTemplate(IviNetProperty prop);

        protected abstract string GetInheritedPropertyEntryTemplate();

        protected abstract string GetEventEntryTemplate(IviNetEvent evt);

        protected abstract string GetInheritedEventEntryTemplate();

        #endregion

        #region Constructors

        protected IviNetTypeMemberContainerHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {

        }

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// These two-argument forms forward to the abstract node builders with design set to false.
        /// </summary>
        public string GetMethodsNodeFileContent(T type, DriverBase driver)
        {
            return GetMethodsNodeFileContent(type, driver, false);
        }

        public string GetPropertiesNodeFileContent(T type, DriverBase driver)
        {
            return GetPropertiesNodeFileContent(type, driver, false);
        }

        public string GetEventsNodeFileContent(T type, DriverBase driver)
        {
            return GetEventsNodeFileContent(type, driver, false);
        }

        /// <summary>
        /// Produces one line per non-constructor method and lists each overloaded name only once. A
        /// method declared by another type is kept only when ShouldLinkType accepts that type;
        /// otherwise it is dropped.
        /// </summary>
        protected string GetMethodEntries(T type)
        {
            StringBuilder sb = new StringBuilder();

            // Methods that implement no interface member get an empty key and so sort first. For
            // example, Open (no interface), Write implementing a member of IB and Read
            // implementing a member of IA come out as Open, Read, Write, and ThenBy orders names
            // within each group.
            IOrderedEnumerable<IviNetMethod> orderedMethods = type.GetAllMethods(true)
                .Where(m => !m.IsConstructor)
                .OrderBy(m => m.IsImplementingAnyInterfaceMember ? m.GetImplementedInterfaces().First().Name : String.Empty)
                .ThenBy(m => m.NameWithGenericArguments);

            // Holds the names of overloaded methods already written. Only overloaded methods are
            // recorded, so a non-overloaded method is never skipped here.
            List<String> processedMethodNames = new List<String>();

            foreach (IviNetMethod m in orderedMethods)
            {
                Boolean isOverloaded = m.IsOverloaded;

                // The first overload met in sort order stands for all overloads of its name. For
                // example, Read(int) and Read(string) yield a single Read row carrying the shared
                // overload description.
                if (isOverloaded)
                {
                    // Check if we've already processed a method with the same name
                    String processedName = m.Name;
                    
                    if (processedMethodNames.Contains(processedName))
                        continue;

                    processedMethodNames.Add(processedName);
                }

                // Generate based on whether the method is defined by this class or an ancestor
                if (m.ParentType == type)
                    sb.AppendLine(GetMethodEntry(m, isOverloaded));
                else if (ShouldLinkType(m.ParentType))
                    sb.AppendLine(GetInheritedMethodEntry(m, isOverloaded));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the same sort and the same own/inherited split as GetMethodEntries, but with no
        /// overload collapsing, so every property that is kept gets its own row.
        /// </summary>
        protected string GetPropertyEntries(T type)
        {
            StringBuilder sb = new StringBuilder();

            IOrderedEnumerable<IviNetProperty> orderedProperties = type.GetAllProperties(true)
                .OrderBy(p => p.IsImplementingAnyInterfaceMember ? p.GetImplementedInterfaces().First().Name : String.Empty)
                .ThenBy(p => p.Name);

            foreach (IviNetProperty p in orderedProperties)
            {
                // Generate based on whether the property is defined by this class or an ancestor
                if (p.ParentType == type)
                    sb.AppendLine(GetPropertyEntry(p));
                else if (ShouldLinkType(p.ParentType))
                    sb.AppendLine(GetInheritedPropertyEntry(p));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Follows GetPropertyEntries exactly, applied to the type's events.
        /// </summary>
        protected string GetEventEntries(T type)
        {
            StringBuilder sb = new StringBuilder();

            IOrderedEnumerable<IviNetEvent> orderedEvents = type.GetAllEvents(true)
                .OrderBy(e => e.IsImplementingAnyInterfaceMember ? e.GetImplementedInterfaces().First().Name : String.Empty)
                .ThenBy(e => e.Name);

            foreach (IviNetEvent e in orderedEvents)
            {
                // Generate based on whether the event is defined by this class or an ancestor
                if (e.ParentType == type)
                    sb.AppendLine(GetEventEntry(e));
                else if (ShouldLinkType(e.ParentType))
                    sb.AppendLine(GetInheritedEventEntry(e));
            }

            return sb.ToString();
        }

        /// <summary>
        /// For an overloaded method, the name comes from the formatter with its last flag false and
        /// the summary is the shared overloaded-method text. Otherwise the last flag is true and
        /// the method's own HelpSummary is used.
        /// </summary>
        protected string GetMethodEntry(IviNetMethod meth, Boolean isOverloaded)
        {
            StringBuilder sb = new StringBuilder(GetMethodEntryTemplate(meth));

            String methodName;
            String description;

            if (isOverloaded)
            {
                methodName = IviNetNameFormatter.GetDefault().GetName(meth, false, false);
                description = Resources.OverloadedMethodDescription;
            }
            else
            {
                methodName = IviNetNameFormatter.GetDefault().GetName(meth, false, true);

                description = meth.HelpSummary;
            }

            sb.Replace(@"<% NAME %>", methodName);
            // The description is passed through StringUtility.TextToHtmlAttribute before it
            // replaces the SUMMARY placeholder.
            sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(description));
            sb.Replace(@"<% LINK %>", GetLink(meth, true));

            // For an overloaded method this always blanks the qualifier, because one row stands
            // for several overloads.
            ReplaceImplementedInterfaceQualifier(sb, meth, isOverloaded);

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string when the declaring type is not a T, in which case the caller
        /// appends just an empty line. Otherwise it fills the inherited template, putting the
        /// parent type's formatted name into both type-name placeholders, and names the method the
        /// same way as GetMethodEntry.
        /// </summary>
        protected string GetInheritedMethodEntry(IviNetMethod meth, Boolean isOverloaded)
        {
            T parentType = meth.ParentType as T;
            if (parentType != null)
            {
                StringBuilder sb = new StringBuilder(GetInheritedMethodEntryTemplate());

                String methodName;
                String description;

                if (isOverloaded)
                {
                    methodName = IviNetNameFormatter.GetDefault().GetName(meth, false, false);
                    description = Resources.OverloadedMethodDescription;
                }
                else
                {
                    methodName = IviNetNameFormatter.GetDefault().GetName(meth, false, true);
                    description = meth.HelpSummary;
                }

                sb.Replace(@"<% TYPE-QUALIFIED NAME %>", IviNetNameFormatter.GetDefault().GetName(parentType));
                sb.Replace(@"<% UNQUALIFIED NAME %>", IviNetNameFormatter.GetDefault().GetName(parentType));
                sb.Replace(@"<% NAME %>", methodName);
                sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(description));
                sb.Replace(@"<% LINK %>", GetLink(meth, true));

                ReplaceImplementedInterfaceQualifier(sb, meth, isOverloaded);

                return sb.ToString();
            }

            return String.Empty;
        }

        /// <summary>
        /// Properties are never treated as overloaded, so the qualifier step receives false and may
        /// add the interface prefix.
        /// </summary>
        protected string GetPropertyEntry(IviNetProperty prop)
        {
            StringBuilder sb = new StringBuilder(GetPropertyEntryTemplate(prop));

            sb.Replace(@"<% NAME %>", IviNetNameFormatter.GetDefault().GetName(prop));
            sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(prop.HelpSummary));
            sb.Replace(@"<% LINK %>", GetLink(prop));

            ReplaceImplementedInterfaceQualifier(sb, prop, false);

            return sb.ToString();
        }

        /// <summary>
        /// Same empty-string rule and placeholder set as GetInheritedMethodEntry, without the
        /// overload branch.
        /// </summary>
        protected string GetInheritedPropertyEntry(IviNetProperty prop)
        {
            T parentType = prop.ParentType as T;
            if (parentType != null)
            {
                StringBuilder sb = new StringBuilder(GetInheritedPropertyEntryTemplate());

                sb.Replace(@"<% TYPE-QUALIFIED NAME %>", IviNetNameFormatter.GetDefault().GetName(parentType));
                sb.Replace(@"<% UNQUALIFIED NAME %>", IviNetNameFormatter.GetDefault().GetName(parentType));
                sb.Replace(@"<% NAME %>", IviNetNameFormatter.GetDefault().GetName(prop));
                sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(prop.HelpSummary));
                sb.Replace(@"<% LINK %>", GetLink(prop));

                ReplaceImplementedInterfaceQualifier(sb, prop, false);

                return sb.ToString();
            }

            return String.Empty;
        }

        /// <summary>
        /// Fills the event template the same way GetPropertyEntry fills the property template.
        /// </summary>
        protected string GetEventEntry(IviNetEvent evt)
        {
            StringBuilder sb = new StringBuilder(GetEventEntryTemplate(evt));

            sb.Replace(@"<% NAME %>", IviNetNameFormatter.GetDefault().GetName(evt));
            sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(evt.HelpSummary));
            sb.Replace(@"<% LINK %>", GetLink(evt));

            ReplaceImplementedInterfaceQualifier(sb, evt, false);

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string when the declaring type is not a T; otherwise it fills the
        /// inherited event template like GetInheritedPropertyEntry.
        /// </summary>
        protected string GetInheritedEventEntry(IviNetEvent evt)
        {
            T parentType = evt.ParentType as T;
            if (parentType != null)
            {
                StringBuilder sb = new StringBuilder(GetInheritedEventEntryTemplate());

                sb.Replace(@"<% TYPE-QUALIFIED NAME %>", IviNetNameFormatter.GetDefault().GetName(parentType));
                sb.Replace(@"<% UNQUALIFIED NAME %>", IviNetNameFormatter.GetDefault().GetName(parentType));
                sb.Replace(@"<% NAME %>", IviNetNameFormatter.GetDefault().GetName(evt));
                sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(evt.HelpSummary));
                sb.Replace(@"<% LINK %>", GetLink(evt));

                ReplaceImplementedInterfaceQualifier(sb, evt, false);

                return sb.ToString();
            }

            return String.Empty;
        }

        /// <summary>
        /// Replaces INTERFACE-QUALIFIER with the formatted name of the interface that declares the
        /// member's first implemented interface member, followed by a dot, for example IFoo. placed
        /// before Read. The placeholder becomes empty when the entry is overloaded, when the member
        /// implements no interface member, when that member's parent is not an IviNetInterface, or
        /// when the interface is ignored.
        /// </summary>
        protected void ReplaceImplementedInterfaceQualifier(StringBuilder source, IviNetTypeMember member, Boolean isOverloaded)
        {
            String replacement = String.Empty;

            if (!isOverloaded && member.IsImplementingAnyInterfaceMember)
            {
                // Check if it's an interface we have data for. If not, don't bother displaying it
                IviNetInterface intf = member.ImplementedInterfaceMembers.First().ParentType as IviNetInterface;

                if (intf != null && !ShouldIgnoreImplementedInterface(intf))
                {
                    // The trailing "." joins the interface name to the member name in the template
                    // output.
                    replacement = IviNetNameFormatter.GetDefault().GetName(intf) + @".";
                }
            }

            source.Replace(@"<% INTERFACE-QUALIFIER %>", replacement);
        }

        /// <summary>
        /// True only for the single interface whose namespace-qualified name equals
        /// MagicStrings.SystemRuntimeInteropServicesNamespace joined with ._AssemblyBuilder.
        /// Members implementing that interface get no qualifier.
        /// </summary>
        protected Boolean ShouldIgnoreImplementedInterface(IviNetInterface intf)
        {
            return intf.NamespaceQualifiedName == MagicStrings.SystemRuntimeInteropServicesNamespace + "._AssemblyBuilder";
        }

        #endregion
    }
}
