namespace ZennoVex.Utility
{
    /// <summary>
    /// Strongly-typed and parameterized string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class KeyUtilityErrors
    {
        /// <summary>
        /// Created on first use and then cached; without a lock, two threads may each build one,
        /// and either result is equivalent.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor exists only to satisfy the generator; every member is static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal KeyUtilityErrors()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The lookup is lazy so that the resources are not loaded until an error message
                // is actually needed.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the embedded resource name in the assembly, or
                    // every lookup returns null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoVex.Utility.KeyUtilityErrors", typeof(KeyUtilityErrors).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                // Null means the current thread's CurrentUICulture is used for lookups.
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to A non-empty file path must be supplied..
        /// </summary>
        internal static string FilePathMissing
        {
            get
            {
                // Passes the overridden culture, which may be null, so the thread's UI culture
                // picks the localized text.
                return ResourceManager.GetString("FilePathMissing", resourceCulture);
            }
        }
    }
}
