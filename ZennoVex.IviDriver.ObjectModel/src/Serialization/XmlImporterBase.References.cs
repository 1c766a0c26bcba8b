namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    using System;
    using System.Xml;
    using System.Globalization;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    using ZennoVex.IviDriver.ObjectModel.IviCom;
    using ZennoVex.IviDriver.ObjectModel.IviNet;



    #region class XmlImportBase

    /// <summary>
    /// A class that represents a Xml importer that parses <i>xml</i> data into
    /// an IviDriverObjectModel given a certain specification of the impor process.
    /// </summary>
    /// <remarks>
    /// This class implements most functionality of a fully generic IviDriver
    /// <i>xml</i> importer component. In fact, there are no requirements on
    /// this class to be a complete implementation specification of an impor
    /// process, since no information on the transfer syntax is contained here.
    /// This class is abstract since can't be instantiated directly according
    /// to the specification it implements, but uses the <see cref="XmlReader"/>
    /// to read the <i>xml</i> document. The re-parsing of the <i>xml</i>
    /// document is performed by the subclasses derived from this class.
    /// </remarks>
    public abstract partial class XmlImporterBase
    {
        /// <summary>
        /// Lookup and import an IVI-COM method or property based on its name as specified in this property
        /// of the <see cref="IviComMethodAndPropertyBase"/> object.
        /// </summary>
        /// <returns>The IVI-COM method or property that matches the name attached to this object.</returns>
        protected virtual IviComMethodAndPropertyBase ResolveIviComMethodOrPropertyReference(string fullName)
        {
            // Validate is marked Conditional("DEBUG"), so release builds drop this call entirely.
            // A null Driver then surfaces as a NullReferenceException on the first Driver access
            // instead of an ArgumentNullException.
            Validate(Driver);

            // Stays null when the library, interface or member is missing. This method raises no
            // XmlImportUnresolvedReferenceException itself; callers must handle a null result.
            IviComMethodAndPropertyBase iviComMethodOrProperty = null;
            string typeLibName, typeName, memberName;
            // A malformed name (no ';', or no '.' after the ';') comes back as three empty
            // strings. The lookups below then run with empty keys.
            ParseIviComFullTypeMemberName(fullName, out typeLibName, out typeName, out memberName);

            IviComTypeLibrary iviComTypeLibrary = Driver.IviComTypeCache[typeLibName];
            if (iviComTypeLibrary != null)
            {
                IviComInterface iviComInterface = iviComTypeLibrary.Interfaces[typeName];
                if (iviComInterface != null)
                {
                    // Properties are searched before methods, so a property wins when both share a
                    // member name.
                    iviComMethodOrProperty = iviComInterface.Properties[memberName];
                    if (null == iviComMethodOrProperty)
                        iviComMethodOrProperty = iviComInterface.Methods[memberName];
                }
            }

            return iviComMethodOrProperty;
        }



        /// <summary>
        /// Lookup and import an IVI-COM type by name.
        /// </summary>
        /// <returns>The imported IVI-COM type, if any.</returns>
        /// <exception cref="XmlImportUnresolvedReferenceException">Referenced object can't be resolved by this import process.</exception>
        protected virtual IviComType ResolveIviComTypeReference(IviComType unresolvedType)
        {
            Validate(Driver);

            IviComType resolvedType = null;
            // A null reference or a driver without an IVI-COM part returns null without throwing;
            // only a failed lookup throws.
            if (unresolvedType != null && Driver.IviCom != null)
            {
                string typeLibName, typeName;
                ParseIviComFullTypeName(unresolvedType.Name, out typeLibName, out typeName);
                // An empty type part, as in "Lib;", skips both lookups and ends in the
                // unresolved-reference exception below.
                if (typeName.Length > 0)
                {
                    if (typeLibName.Length > 0)
                    {
                        IviComTypeLibrary iviComTypeLibrary = Driver.IviComTypeCache[typeLibName];
                        if (iviComTypeLibrary != null)
                            resolvedType = iviComTypeLibrary.FindType(typeName);
                    }
                    else
                    {
                        // A name without a library part is only looked up among primitive types.
                        // User-defined types must always carry the "Lib;" prefix.
                        resolvedType = IviComPrimitiveType.LookupByName(unresolvedType.Name);
                    }
                }
                // An unknown library, an unknown type and an empty type name all produce the same
                // exception, reported with the original unparsed name.
                if (null == resolvedType)
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(CultureInfo.CurrentCulture, Resources.XmlImportReferenceToUndefinedIviComType, unresolvedType.Name));
            }
            return resolvedType;
        }



        /// <summary>
        /// Finds a <b>partially defined</b> or <b>previously resolved</b> interface matching a specified interface reference.
        /// </summary>
        /// <param name="unresolvedIntf">Indicates the interface reference to match.</param>
        /// <returns>A matching <b>partially defined</b> or <b>previously resolved</b> interface, or <b>null</b> if no
        /// match really found.</returns>
        /// <remarks>
        /// This method is used to resolve additional references after the match between an interface reference
        /// and a complete interface definition has been established. The called can use this method to simply
        /// don't bother about updating <u>all</u> references. 
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        protected virtual IviComInterface ResolveIviComInterfaceReference(IviComInterface unresolvedIntf)
        {
            Validate(Driver);

            IviComInterface resolvedIntf = null;
            // A null reference or a driver without an IVI-COM part returns null rather than
            // throwing.
            if (unresolvedIntf != null && Driver.IviCom != null)
            {
                string typeLibName, typeName;
                ParseIviComFullTypeName(unresolvedIntf.Name, out typeLibName, out typeName);
                // Unlike types, interfaces have no primitive fallback. Both parts are required, so
                // a name without ';' always throws here.
                if (typeLibName.Length > 0 && typeName.Length > 0)
                {
                    IviComTypeLibrary iviComTypeLibrary = Driver.IviComTypeCache[typeLibName];
                    if (iviComTypeLibrary != null)
                        resolvedIntf = iviComTypeLibrary.Interfaces[typeName];
                }
                if (null == resolvedIntf)
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(CultureInfo.CurrentCulture, Resources.XmlImportReferenceToUndefinedIviComInterface, unresolvedIntf.Name));
            }
            return resolvedIntf;
        }



        /// <summary>
        /// Check if the specified IVI-.NET assembly is contained in this driver's assembly references.
        /// </summary>
        /// <param name="name">Indicates the name of the IVI-.NET assembly to check.</param>
        /// <returns>The found IVI-.NET assembly.</returns>
        protected virtual IviNetAssembly FindIviNetAssembly(string name)
        {
            Validate(Driver);

            IviNetAssembly iviNetAssembly;

            // Assumes Driver.IviNet and its Assembly are set. The driver's own assembly is matched
            // first with an ordinal, case-sensitive comparison; only then are its referenced
            // assemblies searched.
            if (Driver.IviNet.Assembly.Name == name)
                iviNetAssembly = Driver.IviNet.Assembly;
            else
                iviNetAssembly = Driver.IviNet.Assembly.FindReferencedAssembly(name);

            return iviNetAssembly;
        }



        /// <summary>
        /// Parse a string formatted as valid IVI-COM type name (includes the type library name)
        /// and decompose it in the individual components.
        /// </summary>
        protected virtual void ParseIviComFullTypeName(string fullName, out string typeLibName, out string typeName)
        {
            if (null == fullName)
                throw new ArgumentNullException("fullName");

            // Splits at the first ';' only, e.g. "Lib;IType" gives "Lib" and "IType", while
            // "A;B;C" gives "A" and "B;C".
            int delimiterPos = fullName.IndexOf(';');
            if (delimiterPos >= 0)
            {
                typeLibName = fullName.Substring(0, delimiterPos);
                typeName = fullName.Substring(delimiterPos + 1);
            }
            else
            {
                // Without ';' the whole input is the type name and the library is empty. The
                // resolvers above rely on that empty library to tell the cases apart.
                typeLibName = string.Empty;
                typeName = fullName;
            }
        }



        /// <summary>
        /// Parse a string formatted as valid qualified IVI-COM method or property name
        /// (includes type library name, type name and member name) and decompose it in
        /// the individual components.
        /// </summary>
        protected virtual void ParseIviComFullTypeMemberName(string fullName, out string typeLibName, out string typeName, out string memberName)
        {
            if (null == fullName)
                throw new ArgumentNullException("fullName");

            // All three parts stay empty unless both delimiters are present, so a partial input
            // never yields a partial result.
            typeLibName = string.Empty;
            typeName = string.Empty;
            memberName = string.Empty;
            int delimiterPos = fullName.IndexOf(';');
            if (delimiterPos >= 0)
            {
                // The '.' is searched only after the ';', so dots inside the library name are
                // kept. For example, "A.B;IFoo.Bar" gives library "A.B".
                int delimiter2Pos = fullName.IndexOf('.', delimiterPos + 1);
                if (delimiter2Pos >= 0)
                {
                    typeLibName = fullName.Substring(0, delimiterPos);
                    // The length counts the characters strictly between the two delimiters. For
                    // "Lib;IFoo.Bar", ';' is at 3 and '.' at 8, so this takes Substring(4, 4),
                    // which is "IFoo".
                    typeName = fullName.Substring(delimiterPos + 1, delimiter2Pos-delimiterPos-1);
                    // Everything after the first '.' becomes the member, e.g. "Lib;IFoo.Bar.Baz"
                    // gives member "Bar.Baz".
                    memberName = fullName.Substring(delimiter2Pos + 1);
                }
            }
        }



        /// <summary>
        /// Parse a string formatted as <c>type.member</c> and decompose it in the individual components.
        /// </summary>
        protected virtual void ParseIviCFullEnumMemberName(string fullName, out string typeName, out string memberName)
        {
            if (null == fullName)
                throw new ArgumentNullException("fullName");

            typeName = string.Empty;
            memberName = string.Empty;
            // Splits at the first '.', so "A.B.C" gives type "A" and member "B.C". Without a '.'
            // both outputs stay empty.
            int delimiterPos = fullName.IndexOf('.');
            if (delimiterPos >= 0)
            {
                typeName = fullName.Substring(0, delimiterPos);
                memberName = fullName.Substring(delimiterPos + 1);
            }
        }



        /// <summary>
        /// Validate arguments that is handed over from to the public methods on this class.
        /// </summary>
        [Conditional("DEBUG")]
        protected virtual void Validate(DriverBase driver)
        {
            // Because of the Conditional attribute, this check and every call to it exist only in
            // DEBUG builds. An override cannot make the check run in release builds.
            if (null == driver)
                throw new ArgumentNullException("driver");
        }
    
        #endregion



        #region protected class IviNetAssemblyReference

        /// <summary>
        /// Reference class that represents a reference to an IVI-.NET assembly in an IVI-.NET
        /// assembly.
        /// </summary>
        protected class IviNetAssemblyReference : IviNetAssembly
        {
            private string reference;
            private bool isImported;

            /// <summary>
            /// Initializes a new instance of the <see cref="IviNetAssemblyReference"/> class.
            /// </summary>
            /// <param name="reference">Indicates how this assembly is identified.</param>
            /// <param name="isImported"><b>true</b> if this assembly reference is from an imported assembly,
            /// <b>false</b> otherwise.</param>
            /// <param name="typeCache">Indicates the type cache used by this assembly.</param>
            public IviNetAssemblyReference(string reference, bool isImported, IviNetTypeCache typeCache)
                : base(typeCache)
            {
                // The reference starts unresolved. Reference keeps the identifying string used to
                // match it later in the import.
                this.Reference = reference;
                this.IsImported = isImported;
                this.IsResolved = false;
            }



            /// <summary>
            /// Gets how this assembly reference is identified. This name is used to resolve
            /// the reference during the import process.
            /// </summary>
            public string Reference
            {
                get { return this.reference; }
                private set { this.reference = value; }
            }

            /// <summary>
            /// Gets whether this assembly reference is from an imported assembly.
            /// </summary>
            public bool IsImported
            {
                get { return this.isImported; }
                private set { this.isImported = value; }
            }
        }


        #endregion

        #region protected class IviNetTypeReference

        /// <summary>
        /// Reference class that represents a reference to an IVI-.NET type in an IVI-.NET
        /// assembly.
        /// </summary>
        protected class IviNetTypeReference : IviNetType, IIviNetTypeReference
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="IviNetTypeReference"/> class.
            /// </summary>
            /// <param name="reference">Indicates the name of the type referenced.</param>
            public IviNetTypeReference(string reference)
                : base((Type)null)
            {
                // The base is built without a CLR Type (the cast selects the Type overload). Until
                // resolution, the name stored in BaseName is the only thing identifying the
                // target.
                this.IsResolved = false;
                this.BaseName = reference;
            }

            #region Overrides of base class IviNetType

            /// <summary>
            /// Gets the kind of type that this object represents.
            /// </summary>
            public override EntityType EntityType
            {
                get { return EntityType.IviNetTypeReference; }
            }



            /// <summary>
            /// Gets the reference to the type. 
            /// </summary>
            /// <remarks>
            /// This name can be any valid name. The <see cref="IviNetTypeReference"/>
            /// class itself doesn't check for a certain naming style.
            /// </remarks>
            public string Reference
            {
                // Reference and BaseName share one storage, so changing BaseName also changes what
                // this reference points to.
                get { return this.BaseName; }
            }

            /// <summary>
            /// Gets a string corresponding to the declaration keyword in C#.
            /// </summary>
            /// <remarks>
            /// This method returns an empty string because the referenced type has
            /// to be imported first.
            /// </remarks>
            public override string CSharpDeclarationKeyword
            {
                // Empty until the referenced type has been imported and its kind is known; code
                // emitting declarations must not rely on a keyword here.
                get { return string.Empty; }
            }

            #endregion
        }

        #endregion
    
        #region protected class IviNetClassReference

        /// <summary>
        /// Type reference class that represents a reference to an IVI-.NET class
        /// that isn't complete yet.
        /// </summary>
        protected class IviNetClassReference : IviNetClass, IIviNetTypeReference
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="IviNetClassReference"/> class.
            /// </summary>
            /// <param name="reference">Indicates the name of the class that is referenced.</param>
            public IviNetClassReference(string reference)
                : base(new string[0])
            {
                // An empty name array is passed to the base. The placeholder is identified only
                // through BaseName, which Reference reads back.
                this.IsResolved = false;
                this.BaseName = reference;
            }



            #region Implementation of IIviNetTypeReference

            /// <summary>
            /// Gets the reference to the class.
            /// </summary>
            /// <remarks>
            /// This name can be any valid name, the <see cref="IviNetClassReference"/> class itself
            /// doesn't check for a certain naming style.
            /// </remarks>
            public string Reference
            {
                get { return this.BaseName; }
            }

            #endregion
        }

        #endregion

        #region protected class IviNetDelegateReference

        /// <summary>
        /// Type reference class that represents a reference to an IVI-.NET delegate
        /// that isn't complete yet.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
        protected class IviNetDelegateReference : IviNetDelegate, IIviNetTypeReference
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="IviNetDelegateReference"/> class.
            /// </summary>
            /// <param name="reference">Indicates the name of the delegate that is referenced.</param>
            public IviNetDelegateReference(string reference)
                : base(new string[0])
            {
                // Same pattern as the class placeholder: an empty base name array, unresolved,
                // identified only through BaseName.
                this.IsResolved = false;
                this.BaseName = reference;
            }



            #region Implementation of IIviNetTypeReference

            /// <summary>
            /// Gets the reference to the delegate.
            /// </summary>
            /// <remarks>
            /// This name can be any valid name, the <see cref="IviNetDelegateReference"/> class itself
            /// doesn't check for a certain naming style.
            /// </remarks>
            public string Reference
            {
                get { return this.BaseName; }
            }

            #endregion
        }

        #endregion

        #region protected class IviNetInterfaceReference

        /// <summary>
        /// Type reference class that represents a reference to an IVI-.NET interface
        /// that isn't complete yet.
        /// </summary>
        protected class IviNetInterfaceReference : IviNetInterface, IIviNetTypeReference
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="IviNetInterfaceReference"/> class.
            /// </summary>
            /// <param name="reference">Indicates the name of the type referenced.</param>
            public IviNetInterfaceReference(string reference)
                : base(new string[0])
            {
                // Same pattern as the class placeholder: an empty base name array, unresolved,
                // identified only through BaseName.
                this.IsResolved = false;
                this.BaseName = reference;
            }



            #region Implementation of IIviNetTypeReference

            /// <summary>
            /// Gets the reference to the interface.
            /// </summary>
            /// <remarks>
            /// This name can be any valid name, the <see cref="IviNetInterfaceReference"/> class itself
            /// doesn't check for a certain naming style.
            /// </remarks>
            public string Reference
            {
                get { return this.BaseName; }
            }

            #endregion
        }

        #endregion

        #region protected class IviComUnresolvedTypeLibrary

        /// <summary>
        /// IVI-COM type library instance that declares unresolved
        /// type declaration entities.
        /// </summary>
        /// <remarks>
        /// This class is only used to keep unresolved references from
        /// declaring types under serious types. Resolved type references
        /// are always saved in the declaring type library.
        /// </remarks>
        protected class IviComUnresolvedTypeLibrary : IviComTypeLibrary
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="IviComUnresolvedTypeLibrary"/> class.
            /// </summary>
            public IviComUnresolvedTypeLibrary()
            {
            }
        }

        #endregion
    }
}
