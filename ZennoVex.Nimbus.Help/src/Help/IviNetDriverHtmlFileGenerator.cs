using System;
using System.Text;
using System.Linq;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Abstract base class for IVI.NET HTML file writers. A<see cref="IviNetDriverHtmlFileGenerator"/> performs
    /// substitutions on <see cref="IviNetDriverHtmlTemplate"/> objects to generate complete IVI.NET HTML files.
    /// </summary>
    public abstract class IviNetDriverHtmlFileGenerator : HtmlFileGenerator
    {
        #region Construction

        /// <summary>
        /// Construct an <see cref="IviNetDriverHtmlFileGenerator"/> from an <see cref="IviNetDriverHtmlTemplate"/>.
        /// </summary>
        /// <param name="template">
        /// An <see cref="IviNetDriverHtmlTemplate"/> containing correctly populated output generation properties.
        /// </param>
        protected IviNetDriverHtmlFileGenerator(IviNetDriverHtmlTemplate template) : base(template)
        {
        }

        #endregion // Construction

        #region Properties

        /// <summary>
        /// Gets a non-modifiable copy of the current IVI.NET HTML template being used in output generation.
        /// </summary>
        public new IviNetDriverHtmlTemplate Template
        {
            // This cast always succeeds, because the only constructor accepts an
            // IviNetDriverHtmlTemplate and passes it to the base.
            get { return (IviNetDriverHtmlTemplate)base.Template; }
        }

        #endregion // Properties

        #region Methods

        /// <inheritdoc/>
        protected override string GetDriverKindText(DriverBase driver)
        {
            return "IVI.NET";
        }

        /// <summary>
        /// Determines if <paramref name="type"/> indicates a type we can link to.
        /// </summary>
        /// <param name="type">Type to test.</param>
        /// <returns><see langword="true"/> if <paramref name="type"/> indicates a type we can link to.</returns>
        protected static bool ShouldLinkType(IviNetType type)
        {
            // Arrays, pointers and similar types are judged by their root element type, so an
            // array of an imported type is not linked.
            if (type.HasElementType && type.RootElementType != null)
            {
                type = type.RootElementType;
            }

            // Generic parameters such as T have no page of their own, so they are never linked.
            return !IsImportedType(type) && !type.IsGenericParameter;
        }

        /// <summary>
        /// Determines if <paramref name="type"/> indicates a type that is imported from a reference assembly
        /// and determines indirectly if it indicates a type that is imported from a reference assembly (since
        /// its generic type definition is imported).
        /// </summary>
        /// <param name="type">Type to test.</param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="type"/> is imported form a reference assembly.
        /// </returns>
        private static bool IsImportedType(IviNetType type)
        {
            // A constructed generic type counts as imported when its generic definition is
            // imported, even if the constructed type itself is not marked imported.
            return type.IsImported ||
                   (type.GenericTypeDefinition != null && type.GenericTypeDefinition.IsImported);
        }

        /// <summary>
        /// Determines if <paramref name="item"/> indicates an item that has a link to it.
        /// </summary>
        /// <param name="item">Item to test.</param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="item"/> indicates a item that we can link to; otherwise
        /// <see langword="false"/>.
        /// </returns>
        public static bool CanLinkToItem(object item)
        {
            var asm = item as IviNetAssembly;
            if (asm != null)
            {
                return !asm.IsImported;
            }

            // A method, property or event is linkable exactly when its parent type is; the first
            // matching cast decides.
            var typeItem = item as IviNetType;
            if (typeItem == null)
            {
                typeItem = (item as IviNetMethod)?.ParentType;
            }

            if (typeItem == null)
            {
                typeItem = (item as IviNetProperty)?.ParentType;
            }

            if (typeItem == null)
            {
                typeItem = (item as IviNetEvent)?.ParentType;
            }

            // Any other kind of object, or a member with no parent type, is not linkable.
            return typeItem != null && !IsImportedType(typeItem);
        }

        /// <summary>
        /// Returns a reference for the document structure for a given
        /// <see cref="T:IviNetAssembly"/>, <see cref="T:IviNetType"/>,
        /// <see cref="T:IviNetEvent"/>, <see cref="T:IviNetMethod"/>, or
        /// <see cref="IviNetProperty"/>.
        /// </summary>
        /// <param name="item">
        /// The item we wish to link to
        /// (must be acceptable to <see cref="CanLinkToItem"/>).
        /// </param>
        public static string GetLink(object item)
        {
            // Items that fail CanLinkToItem return null, which callers can use to render plain
            // text instead of a link.
            if (!CanLinkToItem(item))
            {
                return null;
            }

            var asm = item as IviNetAssembly;
            if (asm != null)
            {
                return GetLink(asm);
            }

            var t = item as IviNetType;
            if (t != null)
            {
                return GetLink(t);
            }

            var evt = item as IviNetEvent;
            if (evt != null)
            {
                return GetLink(evt);
            }

            var meth = item as IviNetMethod;
            if (meth != null)
            {
                // Methods passed in as object always link to the method page itself, never to an
                // overload list.
                return GetLink(meth, false);
            }

            var prop = item as IviNetProperty;
            if (prop != null)
            {
                return GetLink(prop);
            }

            return null;
        }

        /// <summary>
        /// Returns a relative URI for the document structure for a given
        /// <see cref="T:IviNetAssembly"/>.
        /// </summary>
        /// <param name="asm">The item we wish to link to.</param>
        public static string GetLink(IviNetAssembly asm)
        {
            // Imported assemblies get an empty string rather than null from this overload.
            if (!asm.IsImported)
            {
                return Identifiers.GetIviNetHtmlFileName(asm);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns a relative URI for the document structure for a given
        /// <see cref="T:IviNetType"/>.
        /// </summary>
        /// <param name="type">The type we wish to link to.</param>
        public static string GetLink(IviNetType type)
        {
            // A constructed generic type links to its generic definition's page, since pages exist
            // only for definitions; this check comes first, so an array of a constructed generic
            // type still links through its root element type.
            if ((type.GenericTypeDefinition != null) && (type != type.GenericTypeDefinition))
            {
                type = type.GenericTypeDefinition;
            }
            else if (type.HasElementType && (type.RootElementType != null))
            {
                type = type.RootElementType;
            }

            return Identifiers.GetIviNetHtmlFileName(type);
        }

        /// <summary>
        /// Returns a relative URI for the document structure for a given
        /// <see cref="T:IviNetEvent"/>.
        /// </summary>
        /// <param name="evt">The type we wish to link to.</param>
        public static string GetLink(IviNetEvent evt)
        {
            if (evt.ParentType.GenericTypeDefinition != null
                && evt.ParentType != evt.ParentType.GenericTypeDefinition)
            {
                // The event is matched by name only on the generic definition; if none is found
                // the constructed type's event is used as is.
                var correspondingEvent = evt.ParentType.GenericTypeDefinition.Events.Where(e => e.Name == evt.Name).FirstOrDefault();
                if (correspondingEvent != null)
                {
                    evt = correspondingEvent;
                }
            }

            return Identifiers.GetIviNetHtmlFileName(evt);
        }

        /// <summary>
        /// Find the method in <paramref name="collection"/> that has a matching signature to <paramref name="meth"/>.
        /// </summary>
        /// <param name="collection">Collection to search.</param>
        /// <param name="meth">Reference method having properties to match.</param>
        /// <returns>
        /// <see langword="null"/> if there is no method in <paramref name="collection"/> that has properties that
        /// matches <paramref name="meth"/>; otherwise the first match.
        /// </returns>
        private static IviNetMethod MatchSignatureOrNull(IviNetMethodCollection collection, IviNetMethod meth)
        {
            // Signatures are compared as displayed C# text, so a member of a constructed type
            // matches the definition's member only if both format to the same string.
            FormatOptions formatOptions = IviNetSignatureFormat.DisplayableOptions;
            string referenceMethodSignature = meth.GetCSharpSignature(formatOptions);

            return collection.FirstOrDefault(method => (method.GetCSharpSignature(formatOptions) == referenceMethodSignature));
        }

        /// <summary>
        /// Returns a relative URI for the document structure for a given
        /// <see cref="T:IviNetMethod"/>.
        /// </summary>
        /// <param name="meth">The type we wish to link to.</param>
        /// <param name="returnLinkToOverloadPageIfMethodIsOverloaded">
        /// <para>if <see langword="true"/> return a link to the method page
        /// if the method isn't overloaded, or a link
        /// to the page containing the method's overload list
        /// if the method is overloaded;</para>
        /// <para>if <see langword="false"/> returns a link to the method page regardless.</para></param>
        public static string GetLink(IviNetMethod meth, bool returnLinkToOverloadPageIfMethodIsOverloaded = false)
        {
            // Members of constructed generic types are redirected to the matching member of the
            // generic definition, whose page exists.
            if (meth.ParentType.GenericTypeDefinition != null && meth.ParentType != meth.ParentType.GenericTypeDefinition)
            {
                var correspondingMethod = MatchSignatureOrNull(meth.ParentType.GenericTypeDefinition.Methods, meth);
                if (correspondingMethod != null)
                {
                    meth = correspondingMethod;
                }
            }

            // The non-short-circuit "&" evaluates IsOverloaded even when the flag is false; the
            // cast to IviNetTypeMember picks the member-page overload of GetFileName instead of
            // the overload-list one.
            return returnLinkToOverloadPageIfMethodIsOverloaded & meth.IsOverloaded
                ? Identifiers.GetIviNetHtmlFileName(meth)
                : Identifiers.GetIviNetHtmlFileName((IviNetTypeMember)meth);
        }

        /// <summary>
        /// Returns a relative URI for the document structure for a given
        /// <see cref="T:IviNetProperty"/>.
        /// </summary>
        /// <param name="prop">The type we wish to link to.</param>
        public static string GetLink(IviNetProperty prop)
        {
            if (prop.ParentType.GenericTypeDefinition != null
                && prop.ParentType != prop.ParentType.GenericTypeDefinition)
            {
                var correspondingProperty = MatchSignatureOrNull(prop.ParentType.GenericTypeDefinition.Properties, prop);
                if (correspondingProperty != null)
                {
                    prop = correspondingProperty;
                }
            }

            return Identifiers.GetIviNetHtmlFileName(prop);
        }

        /// <summary>
        /// Find the property in <paramref name="collection"/> that has matching properties to <paramref name="prop"/>.
        /// </summary>
        /// <param name="collection">Collection to search.</param>
        /// <param name="prop">Reference property having properties to match.</param>
        /// <returns>
        /// <see langword="null"/> if there is no property in <paramref name="collection"/> that has properties that
        /// matches <paramref name="prop"/>; otherwise the first match.
        /// </returns>
        private static IviNetProperty MatchSignatureOrNull(NamedItemCollection<IviNetProperty> collection, IviNetProperty prop)
        {
            FormatOptions formatOptions = IviNetSignatureFormat.DisplayableOptions;
            string referencePropertySignature = prop.GetCSharpSignature(formatOptions);

            return collection.FirstOrDefault(property => (property.GetCSharpSignature(formatOptions) == referencePropertySignature));
        }

        /// <summary>
        /// Returns the kind of type of the parent type of <paramref name="member"/> as it would appear in content.
        /// </summary>
        /// <param name="member">Object to get parent type kind from.</param>
        /// <returns>Name of parent type kind of <paramref name="member"/>.</returns>
        protected string GetParentTypeKind(IviNetTypeMember member)
        {
            if (member.ParentType is IviNetClass)
            {
                return "class";
            }
            if (member.ParentType is IviNetStruct)
            {
                return "structure";
            }
            if (member.ParentType is IviNetInterface)
            {
                return "interface";
            }
            // Parent types other than class, structure or interface, for example delegates or
            // enums, give an empty kind.
            return string.Empty;
        }

        /// <inheritdoc/>
        protected override string ExpandHrefAttribute(DriverBase driver, string hrefAttrValue)
        {
            // IVI.NET output leaves href values unchanged, so custom-field links must already be
            // written as final relative URIs.
            return hrefAttrValue;
        }

        /// <summary>
        /// Replaces the Type Parameter placeholder tags in <paramref name="source"/> with Type Parameter output.
        /// </summary>
        /// <param name="driver">Driver used to format content from supplementary XML documentation.</param>
        /// <param name="source"><see cref="StringBuilder"/> containing the string to perform replacement on.</param>
        /// <param name="type">The IviNetType containing the Type Parameters</param>
        protected void ReplaceTypeParameters(DriverBase driver, StringBuilder source, IviNetType type)
        {
            // Only generic type definitions receive a type-parameter section; any other type has
            // the placeholder cleared.
            if (type.IsGenericTypeDefinition)
            {
                var typeParameters = new StringBuilder();
                foreach (var typeParameter in type.GenericArguments)
                {
                    // A fresh row is built from the template for each parameter, because Replace
                    // would otherwise change the shared text for all rows.
                    var typeParameterContent = new StringBuilder(this.GetTypeParameterDescription(type));
                    typeParameterContent.Replace("@@-Type_Parameter_Name-@@", typeParameter.Name);
                    typeParameterContent.Replace("@@-Type_Parameter_Description-@@", typeParameter.HelpSummary);
                    typeParameters.AppendLine(typeParameterContent.ToString());
                }

                // The rows are joined by line breaks and then placed into the container template.
                var typeParameterOutput = new StringBuilder(this.GetTypeParametersContainer(type));
                typeParameterOutput.Replace("@@-Type_Parameter_Descriptions-@@", typeParameters.ToString());

                source.Replace("@@-CPH_Type_Parameters-@@", typeParameterOutput.ToString());
            }
            else
            {
                source.Replace("@@-CPH_Type_Parameters-@@", String.Empty);
            }
        }

        /// <summary>
        /// Returns the content that should outline a table of type descriptions for each type parameter.
        /// </summary>
        /// <param name="type">Type to produce type description table for.</param>
        private string GetTypeParametersContainer(IviNetType type)
        {
            // Every supported kind maps to the same common template; other generic type kinds
            // throw rather than produce output.
            if (type is IviNetClass
                || type is IviNetStruct
                || type is IviNetInterface
                || type is IviNetDelegate)
            {
                return this.Template.CommonTypeParameterDescriptions;
            }

            throw new ArgumentException(
                string.Format("{0} is not a class, struct, interface, or delegate type", type.GetType().Name),
                "type");
        }

        /// <summary>
        /// Returns the content that should fill out each cell of a type description table row for each type
        /// parameter.
        /// </summary>
        /// <param name="type">Type to produce type description table row for.</param>
        private string GetTypeParameterDescription(IviNetType type)
        {
            if (type is IviNetClass
                || type is IviNetStruct
                || type is IviNetInterface
                || type is IviNetDelegate)
            {
                return this.Template.CommonTypeParameterDescription;
            }

            throw new ArgumentException(
                string.Format("{0} is not a class, struct, interface, or delegate type", type.GetType().Name),
                "type");
        }
        #endregion // Methods
    }
}
