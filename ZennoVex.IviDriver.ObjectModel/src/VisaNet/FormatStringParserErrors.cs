/*
 * Gives typed access to localized error texts for the format string parser. Each static property
 * looks up its own key through one shared, lazily created ResourceManager, using the culture held
 * in Culture.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters;
using System.Text;

namespace ZennoVex.IviDriver.ObjectModel.VisaNet
{
    [DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class FormatStringParserErrors
    {

        /// <summary>
        /// Created on the first access to ResourceManager and reused for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until assigned; with a null culture, each lookup uses the current thread's UI
        /// culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Keeps the constructor internal so that code outside the assembly cannot create an
        /// instance; the class has no instance members anyway.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "The compiler currently introduces an uncalled default constructor here so this needs to be private.")]

        internal FormatStringParserErrors()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {

            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    // The base name must match the embedded resource's full name, namespace
                    // included; if it does not, the first GetString call throws
                    // MissingManifestResourceException.
                    System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoVex.IviDriver.ObjectModel.VisaNet.FormatStringParserErrors", typeof(FormatStringParserErrors).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {

            get
            {
                return resourceCulture;
            }

            // The field is static, so setting it changes the language of every message below for
            // all callers at once.
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ErrorAbstractUnknownValue
        {

            get
            {
                // Each getter passes its own property name as the key; GetString returns null if
                // no searched culture contains that key.
                return ResourceManager.GetString("ErrorAbstractUnknownValue", resourceCulture);
            }
        }

        internal static string ErrorAbstractInvalidValue
        {

            get
            {
                return ResourceManager.GetString("ErrorAbstractInvalidValue", resourceCulture);
            }
        }

        internal static string ErrorLiteralNoEscapeSequence
        {

            get
            {
                return ResourceManager.GetString("ErrorLiteralNoEscapeSequence", resourceCulture);
            }
        }

        internal static string ErrorUnknownTypeCode
        {

            get
            {
                return ResourceManager.GetString("ErrorUnknownTypeCode", resourceCulture);
            }
        }

        internal static string ErrorUnknownParameterType
        {

            get
            {
                return ResourceManager.GetString("ErrorUnknownParameterType", resourceCulture);
            }
        }
    }
}
