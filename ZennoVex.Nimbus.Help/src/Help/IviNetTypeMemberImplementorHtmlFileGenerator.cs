/*
 * Adds constructor listings to the member-container generator. The constructors that
 * GetMethodEntries filters out are gathered here from the same member set, sorted by name,
 * collapsed so each overloaded constructor name appears once, and rendered through a template the
 * subclass supplies. The two-argument node method forwards with design set to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvneVex.Utility;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviNetTypeMemberImplementorHtmlFileGenerator<T> : IviNetTypeMemberContainerHtmlFileGenerator<T> where T : IviNetTypeMemberContainer
    {
        #region Abstract Methods

        public abstract string GetConstructorsNodeFileContent(T type, DriverBase driver, bool design);

        protected abstract string GetConstructorEntryTemplate();

        #endregion

        #region Constructors

        protected IviNetTypeMemberImplementorHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {

        }

        #endregion

        #region Protected Methods

        public string GetConstructorsNodeFileContent(T type, DriverBase driver)
        {
            return GetConstructorsNodeFileContent(type, driver, false);
        }

        /// <summary>
        /// Unlike GetMethodEntries, the duplicate key here is the formatter's name for the
        /// constructor with the last flag false. There is no interface ordering and no
        /// own/inherited split, so every constructor returned by GetAllMethods(true) is rendered
        /// with the same template.
        /// </summary>
        protected string GetConstructorEntries(T type)
        {
            StringBuilder sb = new StringBuilder();

            IOrderedEnumerable<IviNetMethod> orderedMethods = type.GetAllMethods(true)
                .Where(m => m.IsConstructor)
                .OrderBy(m => m.NameWithGenericArguments);

            List<String> processedMethodNames = new List<String>();

            foreach (IviNetMethod m in orderedMethods)
            {
                Boolean isOverloaded = m.IsOverloaded;

                if (isOverloaded)
                {
                    // Check if we've already processed a method with the same name
                    String processedName = IviNetNameFormatter.GetDefault().GetName(m, false, false);

                    if (processedMethodNames.Contains(processedName))
                        continue;

                    processedMethodNames.Add(processedName);
                }

                sb.AppendLine(GetConstructorEntry(m, isOverloaded));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Mirrors GetMethodEntry but uses the constructor template and the constructor overload
        /// text, and never resolves INTERFACE-QUALIFIER, so such a marker in this template would
        /// stay in the output.
        /// </summary>
        protected string GetConstructorEntry(IviNetMethod meth, Boolean isOverloaded)
        {
            StringBuilder sb = new StringBuilder(GetConstructorEntryTemplate());

            String ctorName;
            String description;

            if (isOverloaded)
            {
                ctorName = IviNetNameFormatter.GetDefault().GetName(meth, false, false);
                description = Resources.OverloadedConstructorDescription;
            }
            else
            {
                ctorName = IviNetNameFormatter.GetDefault().GetName(meth, false, true);

                description = meth.HelpSummary;
            }

            sb.Replace(@"<% NAME %>", ctorName);
            sb.Replace(@"<% SUMMARY %>", StringUtility.TextToHtmlAttribute(description));
            sb.Replace(@"<% LINK %>", GetLink(meth, true));

            return sb.ToString();
        }

        #endregion
    }
}
