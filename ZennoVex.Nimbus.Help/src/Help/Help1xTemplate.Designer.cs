namespace ZennoVex.Nimbus.Help {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Help1xTemplate {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Help1xTemplate() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZennoVex.Nimbus.Help.Help1xTemplate", typeof(Help1xTemplate).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string GetContentsTemplate() {
            return ResourceManager.GetString("GetContentsTemplate", resourceCulture);
        }
        
        internal static string GetCompilerTemplate() {
            return ResourceManager.GetString("GetCompilerTemplate", resourceCulture);
        }
        
        internal static string GetIndexTemplate() {
            return ResourceManager.GetString("GetIndexTemplate", resourceCulture);
        }
        
        internal static string GetContextMapTemplate() {
            return ResourceManager.GetString("GetContextMapTemplate", resourceCulture);
        }
        
        internal static string GetInnerNodeTemplate() {
            return ResourceManager.GetString("GetInnerNodeTemplate", resourceCulture);
        }
        
        internal static string GetLeafNodeTemplate() {
            return ResourceManager.GetString("GetLeafNodeTemplate", resourceCulture);
        }
        
        internal static string GetCompilerFilesTemplate() {
            return ResourceManager.GetString("GetCompilerFilesTemplate", resourceCulture);
        }
        
        internal static string GetNodeTemplate() {
            return ResourceManager.GetString("GetNodeTemplate", resourceCulture);
        }
        
        internal static string GetTopicTemplate() {
            return ResourceManager.GetString("GetTopicTemplate", resourceCulture);
        }
        
        internal static string GetContextAliasTemplate() {
            return ResourceManager.GetString("GetContextAliasTemplate", resourceCulture);
        }
    }
}
