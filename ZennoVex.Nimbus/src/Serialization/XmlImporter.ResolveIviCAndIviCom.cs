using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Utility;


namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Utility class for importing XML files and resolving references.  Derive from this to create specialized
    /// importers for XML files that represent some kind of Nimbus object or container of objects.
    /// </summary>
    public abstract partial class XmlImporter
    {
    
        /// <summary>
        /// Resolves a type that was only partly resolved when first read, by its kind. (XmlImporter.ResolveIviNet.cs
        /// holds ResolveIviNetType, the first step that each kind's resolver takes.)
        /// </summary>
        private void ResolveIviNetTypeFully( IviNetType unresolvedType )
        {
            // Returning early for types that are already resolved stops repeated work and stops
            // recursion when types refer to each other.
            if ( unresolvedType.IsResolved ) { return; }
        
            IviNetInterface tInterface = unresolvedType as IviNetInterface;
            if ( tInterface != null ) { ResolveIviNetInterface( tInterface ); return; }
        
            IviNetStruct tStruct = unresolvedType as IviNetStruct;
            if ( tStruct != null ) { ResolveIviNetStruct( tStruct ); return; }
        
            IviNetDelegate tDelegate = unresolvedType as IviNetDelegate;
            if ( tDelegate != null ) { ResolveIviNetDelegate( tDelegate ); return; }
        
            IviNetException tException = unresolvedType as IviNetException;
            if ( tException != null ) { ResolveIviNetException( tException ); return; }
        
            IviNetClass tClass = unresolvedType as IviNetClass;
            if ( tClass != null ) { ResolveIviNetClass( tClass ); return; }
        
            IviNetEnum tEnum = unresolvedType as IviNetEnum;
            if ( tEnum != null ) { ResolveIviNetEnum( tEnum ); return; }
        
            // Only the six kinds above can be resolved. Any other IviNetType subclass is reported
            // as not found.
            throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviNetTypeNotFound, unresolvedType.Name ) );
        }

        
        //
        //	Functions below are available for deriving classes to override as needed.
        //
    
        /// <summary>
        /// Looks up a generic parameter (a.k.a., a type parameter) for <paramref name="declaringType"/> or 
        /// <paramref name="declaringMethod"/>.  Declared type parameters are referred to in type references
        /// as "( * name )".  Instead, method parameters are referred to as "( ** name )".
        /// </summary>
        /// <param name="name">The name of a generic parameter; for method parameters, the specific name of the type is 
        /// used, and is not tagged with a prefix as in the case of declared type parameters.  In other words, "TResult"
        /// rather than "( ** TResult )".</param>
        /// <param name="declaringType">The type that declares <paramref name="declaringMethod"/>, or a type that 
        /// defines type parameters.</param>
        /// <param name="declaringMethod">The method that declares the type parameter <paramref name="name"/>.</param>
        /// <returns>A generic parameter based on <paramref name="name"/>; <c>null</c> if nothing could be found.</returns>
        /// <see cref="IviNetType.GenericArguments"/>
        protected virtual IviNetType LookupIviNetGenericParameter( string name, IviNetType declaringType, IviNetMethod declaringMethod )
        {
            if ( name == null )
            {
                throw new ArgumentNullException( "name" );
            }
            if ( declaringType == null )
            {
                throw new ArgumentNullException( "declaringType" );
            }
        
            IviNetType returnType = null;
            if ( declaringMethod != null )
            {
                // A method's own generic parameters are looked up before the declaring type's, so
                // a method parameter hides a type parameter with the same name. SingleOrDefault
                // throws if two parameters share a name.
                returnType = declaringMethod.GenericArguments.SingleOrDefault( g => g.Name == name );
            }
        
            if ( returnType == null )
            {
                returnType = declaringType.GenericArguments.SingleOrDefault( g => g.Name == name );
            }
        
            return returnType;
        }
        
        /// <summary>
        /// Creates an IviNetArrayType based on a string reference (e.g., string[]).
        /// </summary>
        /// <param name="reference">The string reference to find or create a type for.</param>
        /// <param name="declaringType">The type that declares <paramref name="declaringMethod"/>, or a type that 
        /// defines type parameters.</param>
        /// <param name="declaringMethod">The method that declares the type argument <paramref name="name"/>.</param>
        /// <returns>A type based on <paramref name="reference"/>.</returns>
        protected virtual IviNetType MakeIviNetArrayType( string reference, IviNetType declaringType, IviNetMethod declaringMethod )
        {
            if ( reference == null )
            {
                throw new ArgumentNullException( "reference" );
            }
        
            // With no '[' the text cannot be an array reference, so it fails here before any
            // resolution happens.
            int firstOpenBracket = reference.LastIndexOf( '[' );
            if ( firstOpenBracket < 0 )
            {
                throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportUnresolvedArrayTypeReference, reference ) );
            }
            string baseReference = reference.Substring( 0, firstOpenBracket );
        
            IviNetType baseArgument = ResolveIviNetTypeReference( baseReference, declaringType, declaringMethod );
        
            // The base type is resolved before the cache is checked because resolving it can
            // itself register this composite reference. The later lookup then returns that
            // instance instead of creating a second one.
            IviNetType returnType = Driver.IviNetTypeCache.LookupType( reference, declaringType, declaringMethod );
            if ( returnType != null )
            {
                return returnType;
            }
        
            // The dimension count is the number of commas after the last '[' plus one, so
            // "Int32[,]" gives base "Int32" and 2 dimensions. Because the split is at the last
            // '[', "Int32[][,]" gives base "Int32[]", which resolves recursively as a
            // one-dimensional array, and then 2 dimensions on top of that.
            int arrayDimensions = reference.Substring( firstOpenBracket + 1 ).Count( ch => ( ch == ',' ) ) + 1;
            returnType = baseArgument.MakeArrayType( Driver.IviNetTypeCache, arrayDimensions );
        
            return returnType;
        }
        
        /// <summary>
        /// Creates an IviNetPointerType based on a string reference (e.g., string*).
        /// </summary>
        /// <param name="reference">The string reference to find or create a type for.</param>
        /// <param name="declaringType">The type that declares <paramref name="declaringMethod"/>, or a type that 
        /// defines type parameters.</param>
        /// <param name="declaringMethod">The method that declares the type argument <paramref name="name"/>.</param>
        /// <returns>A type based on <paramref name="reference"/>.</returns>
        protected virtual IviNetType MakeIviNetPointerType( string reference, IviNetType declaringType, IviNetMethod declaringMethod )
        {
            if ( reference == null )
            {
                throw new ArgumentNullException( "reference" );
            }
        
            // Only the final character ('*') is removed, so "Int32*" gives base "Int32". A
            // reference shorter than one character makes Substring throw.
            string baseReference = reference.Substring( 0, ( reference.Length - 1 ) );
            IviNetType baseArgument = ResolveIviNetTypeReference( baseReference, declaringType, declaringMethod );
        
            IviNetType returnType = Driver.IviNetTypeCache.LookupType( reference, declaringType, declaringMethod );
            if ( returnType != null )
            {
                return returnType;
            }
        
            returnType = baseArgument.MakePointerType( Driver.IviNetTypeCache );
            return returnType;
        }
        
        /// <summary>
        /// Creates an IviNetByRefType based on a string reference (e.g., string&amp;).
        /// </summary>
        /// <param name="reference">The string reference to find or create a type for.</param>
        /// <param name="declaringType">The type that declares <paramref name="declaringMethod"/>, or a type that 
        /// defines type parameters.</param>
        /// <param name="declaringMethod">The method that declares the type argument <paramref name="name"/>.</param>
        /// <returns>A type based on <paramref name="reference"/>.</returns>
        protected virtual IviNetType MakeIviNetByRefType( string reference, IviNetType declaringType, IviNetMethod declaringMethod )
        {
            if ( reference == null )
            {
                throw new ArgumentNullException( "reference" );
            }
        
            // Only the final character ('&') is removed, so "Int32&" gives base "Int32". The base
            // is resolved before the cache lookup for the same reason as in the array case.
            string baseReference = reference.Substring( 0, ( reference.Length - 1 ) );
            IviNetType baseArgument = ResolveIviNetTypeReference( baseReference, declaringType, declaringMethod );
        
            IviNetType returnType = Driver.IviNetTypeCache.LookupType( reference, declaringType, declaringMethod );
            if ( returnType != null )
            {
                return returnType;
            }
        
            returnType = baseArgument.MakeByRefType( Driver.IviNetTypeCache );
            return returnType;
        }
        
        /// <summary>
        /// Creates an IviNetGenericType based on a string reference.
        /// </summary>
        /// <param name="reference">The string reference to find or create a generic type for.</param>
        /// <param name="declaringType">The type that declares <paramref name="declaringMethod"/>, or a type that 
        /// defines type parameters.</param>
        /// <param name="declaringMethod">The method that declares the type argument <paramref name="name"/>.</param>
        /// <returns>A generic type based on <paramref name="reference"/>.</returns>
        protected virtual IviNetType MakeIviNetGenericType( string reference, IviNetType declaringType, IviNetMethod declaringMethod )
        {
            if ( reference == null )
            {
                throw new ArgumentNullException( "reference" );
            }
            if ( declaringType == null )
            {
                throw new ArgumentNullException( "declaringType" );
            }
        
            ClrTypeReference clrTypeReference = null;
            // A reference that cannot be parsed as a CLR type reference is reported as unresolved
            // rather than passed on.
            if ( !ClrTypeReference.TryParse( reference, out clrTypeReference ) )
            {
                throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportUnresolvedArrayTypeReference, reference ) );
            }
            // The unbound definition is resolved by its assembly-qualified name without arguments.
            // It has to exist before any binding is tried.
            IviNetType unboundGenericTypeDefinition = ResolveIviNetTypeReference( clrTypeReference.AssemblyQualifiedName, declaringType, declaringMethod );
            if ( unboundGenericTypeDefinition == null )
            {
                throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviNetTypeNotFound, clrTypeReference.AssemblyQualifiedName ) );
            }
        
            IviNetType returnType = Driver.IviNetTypeCache.LookupType( reference, declaringType, declaringMethod );
            if ( returnType != null )
            {
                return returnType;
            }
        
            var typeArguments = new List<IviNetType >();
            foreach ( ClrTypeReference genericArg in clrTypeReference.GenericArguments )
            {
                // A type argument is first matched as a generic parameter of the method or the
                // declaring type. Only when no parameter has that name is it treated as a full
                // type reference.
                IviNetType typeArgument = LookupIviNetGenericParameter( genericArg.Name, declaringType, declaringMethod );
                if ( typeArgument == null )
                {
                    typeArgument = ResolveIviNetTypeReference( genericArg.AssemblyQualifiedNameWithGenericArguments, declaringType, declaringMethod );
                }
                typeArguments.Add( typeArgument );
            }
        
            // The cache is checked again because resolving the type arguments can recursively
            // build this same generic reference. Returning that instance keeps one object per
            // reference string.
            returnType = Driver.IviNetTypeCache.LookupType( reference, declaringType, declaringMethod );
            if ( returnType != null )
            {
                return returnType;
            }
        
            returnType = unboundGenericTypeDefinition.MakeGenericType( Driver.IviNetTypeCache, typeArguments );
            // A type made from the generic definition is marked unresolved and then resolved
            // immediately, so its members are bound against the concrete type arguments before
            // callers see it.
            returnType.IsResolved = false;
            ResolveIviNetType( returnType );
        
            return returnType;
        }
        
        /// <summary>
        /// Resolves all references within XML-imported Repeated Capabilities.  This is a post-processing
        /// step, and it is not necessary to call this method when using a default <see cref="XmlImporter" />.
        /// </summary>
        /// <seealso cref="RepeatedCapability"/>
        protected virtual void ResolveRepeatedCapabilityReferences()
        {
            // Resolve parents.
            foreach ( RepeatedCapability repeatedCapability in Driver.RepeatedCapabilities )
            {
                // A repeated capability's parent is replaced by the resolved instance.
                repeatedCapability.Parent = ResolveRepeatedCapabilityReference( repeatedCapability.Parent );
            }
        }
        
        
        /// <summary>
        /// Resolves references within an IviCom type library (and the IviC library).  This implementation resolves in 
        /// this order: Referenced type libraries, IVI-C error and warning codes enum, classes, enums, interfaces, 
        /// methods and properties in the interfaces.
        /// </summary>
        /// <param name="typeLib">The type library to have its references resolved.</param>
        protected virtual void ResolveIviComTypeLibraryReferences( IviComTypeLibrary typeLib )
        {
            if ( typeLib == null )
            {
                throw new ArgumentNullException( "typeLib" );
            }
        
            // An index loop is used because each entry is replaced in place by its resolved
            // library, which a foreach would not allow.
            for ( int i = 0; i < typeLib.ReferencedTypeLibraries.Count; i++ )
            {
                typeLib.ReferencedTypeLibraries[i] = ResolveIviComTypeLibraryReference( typeLib.ReferencedTypeLibraries[i] );
            }
        
            // The error and warning codes enum is resolved before the other enums. It is optional
            // and is skipped when null.
            if ( typeLib.ErrorAndWarningCodesEnum != null )
            {
                ResolveIviComEnum( typeLib.ErrorAndWarningCodesEnum );
            }
        
            foreach ( IviComClass theClass in typeLib.Classes )
            {
                ResolveIviComClass( theClass );
            }
        
            foreach ( IviComEnum theEnum in typeLib.Enums )
            {
                ResolveIviComEnum( theEnum );
            }
        
            foreach ( IviComInterface theInterface in typeLib.Interfaces )
            {
                ResolveIviComInterface( theInterface );
            }
            // Generic types are resolved last so that every class, enum and interface they might
            // use is already linked.
            Driver.IviComTypeCache.ResolveGenericTypes( typeLib );
        }
        
        /// <summary>
        /// Finds a type library by an unresolved type library reference.  If the unresolved type library is marked as 
        /// <see cref="IviComUnresolvedTypeLibrary.IsImported"/>, then the type library reference will be imported.  Otherwise, either 
        /// a type library is looked up in <see cref="Driver.IviComTypeCache"/>, or the existing type library references 
        /// are resolved.
        /// </summary>
        /// <param name="refTypeLib">The referenced type library to look up.</param>
        /// <returns>The assembly <c>refTypeLib</c> refers to, or <c>null</c> if not found.</returns>
        protected virtual IviComTypeLibrary ResolveIviComTypeLibraryReference( IviComTypeLibrary refTypeLib )
        {
            if ( refTypeLib == null )
            {
                throw new ArgumentNullException( "refTypeLib" );
            }
        
            IviComUnresolvedTypeLibrary unresolvedTypeLib = refTypeLib as IviComUnresolvedTypeLibrary;
            if ( unresolvedTypeLib == null )
            {
                return refTypeLib;
            }
        
            IviComTypeLibrary returnTypeLib = null;
            if ( unresolvedTypeLib.IsImported )
            {
                // Imported libraries are loaded by UUID and version, marked as imported, and added
                // to the cache with their generic types resolved. This makes later references find
                // them in the cache.
                returnTypeLib = IviComTypeLibraryImporter.Import( refTypeLib.LibraryUuid, refTypeLib.VersionMajor, refTypeLib.VersionMinor );
                returnTypeLib.IsImported = true;
                Driver.IviComTypeCache.AddTypeLibrary( returnTypeLib );
                Driver.IviComTypeCache.ResolveGenericTypes( returnTypeLib );
            }
            else
            {
                returnTypeLib = Driver.IviComTypeCache.TryGetTypeLibrary( refTypeLib.Name );
                // A library found in the cache is resolved only once. The IsAlreadyResolved check
                // stops endless recursion when type libraries reference each other.
                if ( returnTypeLib != null && !Driver.IviComTypeCache.IsAlreadyResolved( returnTypeLib ) )
                {
                    ResolveIviComTypeLibraryReferences( returnTypeLib );
                }
            }
        
            return returnTypeLib;
        }
        
        /// <summary>
        /// Resolves all references within an IviCom class.
        /// </summary>
        /// <param name="cls">The class to have its references resolved.</param>
        protected virtual void ResolveIviComClass( IviComClass cls )
        {
            if ( cls == null )
            {
                throw new ArgumentNullException( "cls" );
            }
        
            for ( int i = 0; i < cls.BaseInterfaces.Count; i++ )
            {
                cls.BaseInterfaces[i] = ResolveIviComInterfaceReference( cls.BaseInterfaces[i] );
            }
        
            // The default interface is resolved after the base interfaces. Both are replaced in
            // place with their resolved instances.
            cls.DefaultInterface = ResolveIviComInterfaceReference( cls.DefaultInterface );
        }
        
        /// <summary>
        /// Resolves all references within an IviCom enum.
        /// </summary>
        /// <param name="enm">The enum to have its references resolved.</param>
        protected virtual void ResolveIviComEnum( IviComEnum enm )
        {
            if ( enm == null )
            {
                throw new ArgumentNullException( "enm" );
            }
        
            // The C enum must be set before the members are resolved, because each member resolves
            // against member.ParentEnum.IviCEnum.
            enm.IviCEnum = ResolveIviCEnumReference( enm.IviCEnum );
            if ( enm.IviCEnum != null )
            {
                // This sets the back-link so the C enum and the COM enum each point at the other.
                enm.IviCEnum.IviComEnum = enm;
            }
        
            foreach ( IviComEnumMember member in enm.Members )
            {
                ResolveIviComEnumMember( member );
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviCom enum member.
        /// </summary>
        /// <param name="member">The enum member to have its references resolved.</param>
        protected virtual void ResolveIviComEnumMember( IviComEnumMember member )
        {
            if ( member == null )
            {
                throw new ArgumentNullException( "member" );
            }
        
            // If the parent enum has no C enum while a member names a C member and a C library
            // exists, the lookup throws ArgumentNullException.
            member.IviCEnumMember = ResolveIviCEnumMemberReference( member.IviCEnumMember, member.ParentEnum.IviCEnum );
            if ( member.IviCEnumMember != null )
            {
                member.IviCEnumMember.IviComEnumMember = member;
            }
        
            // One COM enum member can link to a C enum member, a C error and a C warning at once.
            // Each link that is found gets a back-link.
            member.IviCError = ResolveIviCErrorReference( member.IviCError );
            if ( member.IviCError != null )
            {
                member.IviCError.IviComEnumMember = member;
            }
        
            member.IviCWarning = ResolveIviCWarningReference( member.IviCWarning );
            if ( member.IviCWarning != null )
            {
                member.IviCWarning.IviComEnumMember = member;
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviCom interface.
        /// </summary>
        /// <param name="intf">The interface to have its references resolved.</param>
        protected virtual void ResolveIviComInterface( IviComInterface intf )
        {
            if ( intf == null )
            {
                throw new ArgumentNullException( "intf" );
            }
        
            // A null base or replaced interface stays null, because reference resolvers return
            // null for null input.
            intf.BaseInterface = ResolveIviComInterfaceReference( intf.BaseInterface );
            intf.ReplacedInterface = ResolveIviComInterfaceReference( intf.ReplacedInterface );
            ResolveIviComMethods( intf.Methods );
            ResolveIviComProperties( intf.Properties );
        }
        
        /// <summary>
        /// Resolves references within an IviCLibrary.  This implementation resolves any existing unresolved references 
        /// in this oder: Its root node (which recursively resolves all tree nodes, attributes and functions), enums, 
        /// errors and warnings.
        /// </summary>
        /// <param name="library">The library to have its references resolved.</param>
        /// <param name="typeLib">Optional type library parent if this library was created from an IviCom type library.
        /// <c>null</c> if this library comes from an IviC runtime.  This is used when resolving error and warning codes.</param>
        protected virtual void ResolveIviCLibraryReferences( IviCLibrary library, IviComTypeLibrary typeLib )
        {
            if ( library == null )
            {
                throw new ArgumentNullException( "library" );
            }
        
            // The root node is resolved first. It recursively covers every branch, attribute and
            // function before enums, errors and warnings.
            ResolveIviCBranch( library.RootNode );
        
            foreach ( IviCEnum enm in library.Enums )
            {
                ResolveIviCEnum( enm );
            }
        
            // typeLib is passed through so that overrides can rebuild error hierarchies. This
            // implementation only resolves the specification.
            foreach ( IviCError err in library.Errors )
            {
                ResolveIviCError( err, typeLib );
            }
        
            foreach ( IviCWarning warn in library.Warnings )
            {
                ResolveIviCWarning( warn, typeLib );
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviCEnum.
        /// </summary>
        /// <param name="enm">The enum to have its references resolved.</param>
        protected virtual void ResolveIviCEnum( IviCEnum enm )
        {
            if ( enm == null )
            {
                throw new ArgumentNullException( "enm" );
            }
        
            enm.IviSpecification = ResolveIviSpecificationReference( enm.IviSpecification );
        
            foreach ( IviCEnumMember member in enm.Members )
            {
                ResolveIviCEnumMember( member, enm );
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviC enum member.
        /// </summary>
        /// <param name="member">The enum member to have its references resolved.</param>
        /// <param name="parentEnum">The parent enum of <c>member</c>.</param>
        protected virtual void ResolveIviCEnumMember( IviCEnumMember member, IviCEnum parentEnum )
        {
            if ( member == null )
            {
                throw new ArgumentNullException( "member" );
            }
            if ( parentEnum == null )
            {
                throw new ArgumentNullException( "parentEnum" );
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviC error.
        /// </summary>
        /// <param name="err">The error to have its references resolved.</param>
        /// <param name="typeLib">Optional type library parent if this error was created from an IviCom type library.
        /// <c>null</c> if this error comes from an IviC runtime.  This is used when resolving parent-child 
        /// relationships between errors, since in the IviCom type library, everything is listed in one big bucket,
        /// but in the IviC runtime, children are actually children of their natural parents.</param>
        protected virtual void ResolveIviCError( IviCError err, IviComTypeLibrary typeLib )
        {
            if ( err == null )
            {
                throw new ArgumentNullException( "err" );
            }
        
            err.IviSpecification = ResolveIviSpecificationReference( err.IviSpecification );
        }
        
        /// <summary>
        /// Resolves all references within an IviC warning.
        /// </summary>
        /// <param name="warn">The warning to have its references resolved.</param>
        /// <param name="typeLib">Optional type library parent if this warning was created from an IviCom type library.
        /// <c>null</c> if this warning comes from an IviC runtime.  This is used when resolving parent-child 
        /// relationships between errors, since in the IviCom type library, everything is listed in one big bucket,
        /// but in the IviC runtime, children are actually children of their natural parents.</param>
        protected virtual void ResolveIviCWarning( IviCWarning warn, IviComTypeLibrary typeLib )
        {
            if ( warn == null )
            {
                throw new ArgumentNullException( "warn" );
            }
        
            warn.IviSpecification = ResolveIviSpecificationReference( warn.IviSpecification );
        }
        
        /// <summary>
        /// Resolves all references within an IviC branch.
        /// </summary>
        /// <param name="branch">The branch to resolve references for.</param>
        protected virtual void ResolveIviCBranch( IviCBranchNode branch )
        {
            if ( branch == null )
            {
                throw new ArgumentNullException( "branch" );
            }
        
            branch.IviSpecification = ResolveIviSpecificationReference( branch.IviSpecification );
        
            // Child branches are resolved depth-first before this branch's attributes and
            // functions.
            foreach ( IviCBranchNode childBranch in branch.Branches )
            {
                ResolveIviCBranch( childBranch );
            }
        
            foreach ( IviCAttribute attr in branch.Attributes )
            {
                ResolveIviCAttribute( attr );
            }
        
            foreach ( IviCFunction func in branch.Functions )
            {
                ResolveIviCFunction( func );
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviC attribute.
        /// </summary>
        /// <param name="attr">The attribute to have its references resolved.</param>
        protected virtual void ResolveIviCAttribute( IviCAttribute attr )
        {
            if ( attr == null )
            {
                throw new ArgumentNullException( "attr" );
            }
        
            attr.Type = ResolveIviCTypeReference( attr.Type );
            attr.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference( attr.AssociatedRepeatedCapability );
            // The type, repeated capability, specification and capability group are each replaced
            // with their resolved counterparts.
            attr.IviSpecification = ResolveIviSpecificationReference( attr.IviSpecification );
            attr.CapabilityGroup = ResolveCapabilityGroupReference( attr.CapabilityGroup );
        }
        
        /// <summary>
        /// Resolves all references within an IviC function.
        /// </summary>
        /// <param name="func">The function to resolve references for.</param>
        protected virtual void ResolveIviCFunction( IviCFunction func )
        {
            if ( func == null )
            {
                throw new ArgumentNullException( "func" );
            }
        
            // The function's own references are resolved before its parameters. The parameters are
            // then resolved within this function.
            func.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference( func.AssociatedRepeatedCapability );
            func.IviSpecification = ResolveIviSpecificationReference( func.IviSpecification );
            func.CapabilityGroup = ResolveCapabilityGroupReference( func.CapabilityGroup );
        
            foreach ( IviCFunctionParameter param in func.Parameters )
            {
                ResolveIviCFunctionParameter( func, param );
            }
        }
        
        /// <summary>
        /// Resolves all references within an IviC function parameter.
        /// </summary>
        /// <param name="func">The parent function of the parameter.</param>
        /// <param name="param">The function parameter to resolve references for.</param>
        protected virtual void ResolveIviCFunctionParameter( IviCFunction func, IviCFunctionParameter param )
        {
            if ( func == null )
            {
                throw new ArgumentNullException( "func" );
            }
            if ( param == null )
            {
                throw new ArgumentNullException( "param" );
            }
        
            param.Type = ResolveIviCTypeReference( param.Type );
            // Buffer-size and actual-size parameters are looked up by name among the parameters of
            // the same function.
            param.BufferSizeParameter = ResolveIviCFunctionParameterReference( param.BufferSizeParameter, func );
            param.ActualSizeParameter = ResolveIviCFunctionParameterReference( param.ActualSizeParameter, func );
        }
        
        /// <summary>
        /// Resolves all references within IviComMethods.
        /// </summary>
        /// <param name="methods">The methods to have their references resolved.</param>
        protected virtual void ResolveIviComMethods( NamedItemCollection<IviComMethod> methods )
        {
            if ( methods == null )
            {
                throw new ArgumentNullException( "methods" );
            }
        
            foreach ( IviComMethod method in methods )
            {
                ResolveIviComMethod( method );
            }
        }
        
        /// <summary>
        /// Resolves all references within a single <see cref="IviComMethod"/>, and its child parameters.
        /// </summary>
        /// <param name="meth">The method to have its references resolved.</param>
        protected virtual void ResolveIviComMethod( IviComMethod meth )
        {
            if ( meth == null )
            {
                throw new ArgumentNullException( "meth" );
            }
        
            meth.ReturnValueType = ResolveIviComTypeReference( meth.ReturnValueType );
            meth.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference( meth.AssociatedRepeatedCapability );
            meth.CapabilityGroup = ResolveCapabilityGroupReference( meth.CapabilityGroup );
            // The C function must be resolved before the parameters and the return-value
            // parameter, because both resolve against meth.IviCFunction.
            meth.IviCFunction = ResolveIviCFunctionReference( meth.IviCFunction );
            if ( meth.IviCFunction != null )
            {
                meth.IviCFunction.IviComMethodOrProperty = meth;
            }
            foreach ( IviComParameter param in meth.Parameters )
            {
                ResolveIviComParameter( meth, param );
            }
        
            // The return-value parameter is resolved last, inside the C function resolved above.
            meth.ReturnValueIviCParameter = ResolveIviCFunctionParameterReference( meth.ReturnValueIviCParameter, meth.IviCFunction );
        }
        
        /// <summary>
        /// Resolves all references within a single <see cref="IviComParameter"/>.
        /// </summary>
        /// <param name="meth">The method the parameter belongs to.</param>
        /// <param name="param">The parameter to have its references resolved.</param>
        protected virtual void ResolveIviComParameter( IviComMethod meth, IviComParameter param )
        {
            if ( meth == null )
            {
                throw new ArgumentNullException( "meth" );
            }
            if ( param == null )
            {
                throw new ArgumentNullException( "param" );
            }
        
            param.Type = ResolveIviComTypeReference( param.Type );
            param.IviCParameter = ResolveIviCFunctionParameterReference( param.IviCParameter, meth.IviCFunction );
            if ( param.IviCParameter != null )
            {
                param.IviCParameter.IviComParameter = param;
            }
        }
        
        /// <summary>
        /// Resolves all references within IviComProperties.
        /// </summary>
        /// <param name="properties">The properties to have their references resolved.</param>
        protected virtual void ResolveIviComProperties( NamedItemCollection<IviComProperty> properties )
        {
            if ( properties == null )
            {
                throw new ArgumentNullException( "properties" );
            }
        
            foreach ( IviComProperty prop in properties )
            {
                ResolveIviComProperty( prop );
            }
        }
        
        /// <summary>
        /// Resolves all references within a single <see cref="IviComProperty"/>, and its child parameters.
        /// </summary>
        /// <param name="prop">The property to have its references resolved.</param>
        protected virtual void ResolveIviComProperty( IviComProperty prop )
        {
            if ( prop == null )
            {
                throw new ArgumentNullException( "prop" );
            }
        
            prop.Type = ResolveIviComTypeReference( prop.Type );
            prop.AssociatedRepeatedCapability = ResolveRepeatedCapabilityReference( prop.AssociatedRepeatedCapability );
            prop.IviCAttribute = ResolveIviCAttributeReference( prop.IviCAttribute );
            if ( prop.IviCAttribute != null )
            {
                prop.IviCAttribute.IviComProperty = prop;
            }
            // Getter and setter functions are resolved before their parameters and before the
            // property's own parameters, which look them up.
            prop.IviCGetterFunction = ResolveIviCFunctionReference( prop.IviCGetterFunction );
            if ( prop.IviCGetterFunction != null )
            {
                prop.IviCGetterFunction.IviComMethodOrProperty = prop;
            }
            prop.IviCSetterFunction = ResolveIviCFunctionReference( prop.IviCSetterFunction );
            if ( prop.IviCSetterFunction != null )
            {
                prop.IviCSetterFunction.IviComMethodOrProperty = prop;
            }
            // If a getter or setter parameter is named while its function is null and a C library
            // exists, ResolveIviCFunctionParameterReference throws ArgumentNullException.
            prop.IviCGetterParameter = ResolveIviCFunctionParameterReference( prop.IviCGetterParameter, prop.IviCGetterFunction );
            prop.IviCSetterParameter = ResolveIviCFunctionParameterReference( prop.IviCSetterParameter, prop.IviCSetterFunction );
        
            foreach ( IviComParameter param in prop.Parameters )
            {
                ResolveIviComParameter( prop, param );
            }
            // Cache invalidators are replaced in place with resolved methods or properties. Each
            // entry must be an IviComMethodAndPropertyBase, or the cast throws.
            for ( int i = 0; i < prop.Cache.Invalidators.Count; i++ )
            {
                prop.Cache.Invalidators[i] = (IStateCacheInvalidator)ResolveIviComMethodOrPropertyReference( (IviComMethodAndPropertyBase)prop.Cache.Invalidators[i] );
            }
        }
        
        /// <summary>
        /// Resolves all references within a single <see cref="IviComParameter"/>.
        /// </summary>
        /// <param name="prop">The property the parameter belongs to.</param>
        /// <param name="param">The parameter to have its references resolved.</param>
        protected virtual void ResolveIviComParameter( IviComProperty prop, IviComParameter param )
        {
            if ( prop == null )
            {
                throw new ArgumentNullException( "prop" );
            }
            if ( param == null )
            {
                throw new ArgumentNullException( "param" );
            }
        
            param.Type = ResolveIviComTypeReference( param.Type );
            // A parameter that belongs to a property maps separately onto the getter's and the
            // setter's C parameters. Each match gets a back-link.
            param.IviCGetterParameter = ResolveIviCFunctionParameterReference( param.IviCGetterParameter, prop.IviCGetterFunction );
            if ( param.IviCGetterParameter != null )
            {
                param.IviCGetterParameter.IviComParameter = param;
            }
            param.IviCSetterParameter = ResolveIviCFunctionParameterReference( param.IviCSetterParameter, prop.IviCSetterFunction );
            if ( param.IviCSetterParameter != null )
            {
                param.IviCSetterParameter.IviComParameter = param;
            }
        }
        
        
        /// <summary>
        /// Splits a member reference into its child member reference and parent member reference strings.
        /// </summary>
        /// <param name="childReference">The reference to the child member.</param>
        /// <param name="parent">The parent member, if found.</param>
        /// <param name="childReferenceString">A string reference to the child member.</param>
        private void ConvertMemberReference( string childReference, out IviNetTypeMemberContainer parent, out string childReferenceString )
        {
            parent = null;
            childReferenceString = null;
        
            // A reference needs a '.' after its first character. "Ns.IFoo.Bar" splits into parent
            // "Ns.IFoo" and child "Bar", while "Bar" or ".Bar" throws.
            int lastPunct = childReference.LastIndexOf( '.' );
            if ( lastPunct <= 0 )
            {
                throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportInvalidMemberReference, childReference ) );
            }
        
            string parentTypeReference = childReference.Substring( 0, lastPunct );
            childReferenceString = childReference.Substring( ( lastPunct + 1 ) );
        
            // The parent must be found in the .NET type cache as an interface. If it is missing,
            // the whole child reference is reported.
            parent = (IviNetInterface)Driver.IviNetTypeCache.LookupType( parentTypeReference );
            if ( parent == null )
            {
                throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviNetTypeNotFound, childReference ) );
            }
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviCFunctionParameter"/> reference.
        /// </summary>
        /// <param name="unresolvedParameter">A function parameter, possibly unresolved, referring into <c>func.Parameters</c> or the 
        /// resolved function parameter already within <c>func.Parameters</c>.</param>
        /// <param name="func">The <see cref="IviCFunction"/> <c>unresolvedParameter</c> belongs to (may be <c>null</c>).</param>
        /// <returns>A parameter already within <c>func.Parameters</c>.  If no such parameter exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviCFunctionParameter ResolveIviCFunctionParameterReference( IviCFunctionParameter unresolvedParameter, IviCFunction func )
        {
            IviCFunctionParameter returnType = null;
            // When no C view is loaded, or the parameter is null, the result is null and nothing
            // is looked up.
            if ( unresolvedParameter != null && Driver.IviC != null )
            {
                if ( func == null )
                {
                    throw new ArgumentNullException( "func" );
                }
                // A name that is not found returns null from the collection, which turns into an
                // import exception below.
                returnType = func.Parameters[unresolvedParameter.Name];
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviCFunctionParameterNotFound, unresolvedParameter.Name, func.Name ) );
                }
            }
            return returnType;
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviComMethodAndPropertyBase"/> reference.
        /// </summary>
        /// <param name="unresolvedMethOrProp">A method or property, possibly unresolved, referring into the methods and properties of a library or the resolved 
        /// method or property already within the library.</param>
        /// <returns>A method or property already within a library.  If no corresponding method or property exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviComMethodAndPropertyBase ResolveIviComMethodOrPropertyReference( IviComMethodAndPropertyBase unresolvedMethOrProp )
        {
            IviComMethodAndPropertyBase returnType = null;
            // When no COM view is loaded, every method or property reference becomes null.
            if ( unresolvedMethOrProp != null && Driver.IviCom != null )
            {
                // The lookup is by name only, through the string overload.
                returnType = ResolveIviComMethodOrPropertyReference( unresolvedMethOrProp.Name );
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviComMethodOrPropertyNotFound, unresolvedMethOrProp.Name ) );
                }
            }
            return returnType;
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviCType"/> reference.
        /// </summary>
        /// <param name="unresolvedType">An enum, possibly unresolved, referring into the enums of a library or the resolved 
        /// enum already within the library.</param>
        /// <returns>An enum already within a library.  If no such enum exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviCType ResolveIviCTypeReference( IviCType unresolvedType )
        {
            IviCType returnType = null;
            if ( unresolvedType != null && Driver.IviC != null )
            {
                // Primitive C types take precedence over library enums that have the same name.
                returnType = IviCPrimitiveType.LookupByName( unresolvedType.Name );
                if ( returnType == null )
                {
                    // Only primitives and enums are valid C types here. Anything else throws
                    // below.
                    returnType = Driver.IviC.Library.Enums[unresolvedType.Name];
                }
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviCTypeNotFound, unresolvedType.Name ) );
                }
            }
            return returnType;
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviCEnum"/> reference.
        /// </summary>
        /// <param name="unresolvedEnum">An enum, possibly unresolved, referring into the enums of a library or the resolved 
        /// enum already within the library.</param>
        /// <returns>An enum already within a library.  If no such enum exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviCEnum ResolveIviCEnumReference( IviCEnum unresolvedEnum )
        {
            IviCEnum returnType = null;
            // Each of the resolvers below returns null for null input or when no C view is loaded,
            // and throws for a name that is not found.
            if ( unresolvedEnum != null && Driver.IviC != null )
            {
                returnType = Driver.IviC.Library.Enums[unresolvedEnum.Name];
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviCEnumNotFound, unresolvedEnum.Name ) );
                }
            }
            return returnType;
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviCEnumMember"/> reference.
        /// </summary>
        /// <param name="unresolvedMember">An enum member, possibly unresolved, referring into the members of a library or the resolved 
        /// member already within the library.</param>
        /// <param name="parentEnum">The enum the member belongs to.</param>
        /// <returns>An enum member already within a library.  If no such member exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviCEnumMember ResolveIviCEnumMemberReference( IviCEnumMember unresolvedMember, IviCEnum parentEnum )
        {
            IviCEnumMember returnType = null;
            if ( unresolvedMember != null && Driver.IviC != null )
            {
                // The parent enum is required only when there is something to look up.
                if ( parentEnum == null )
                {
                    throw new ArgumentNullException( "parentEnum" );
                }
                returnType = parentEnum.Members[unresolvedMember.Name];
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviCEnumMemberNotFound, unresolvedMember.Name ) );
                }
            }
            return returnType;
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviCError"/> reference.
        /// </summary>
        /// <param name="unresolvedError">An error, possibly unresolved, referring into the errors of a library or the resolved 
        /// error already within the library.</param>
        /// <returns>An error already within a library.  If no such error exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviCError ResolveIviCErrorReference( IviCError unresolvedError )
        {
            IviCError returnType = null;
            if ( unresolvedError != null && Driver.IviC != null )
            {
                returnType = Driver.IviC.Library.Errors[unresolvedError.Name];
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviCErrorNotFound, unresolvedError.Name ) );
                }
            }
            return returnType;
        }
        
        /// <summary>
        /// Returns a new or existing <see cref="IviCWarning"/> reference.
        /// </summary>
        /// <param name="unresolvedWarning">A warning, possibly unresolved, referring into the warnings of a library or the resolved 
        /// warning already within the library.</param>
        /// <returns>A warning already within a library.  If no such warning exists, then an
        /// exception will be thrown.</returns>
        protected virtual IviCWarning ResolveIviCWarningReference( IviCWarning unresolvedWarning )
        {
            IviCWarning returnType = null;
            if ( unresolvedWarning != null && Driver.IviC != null )
            {
                returnType = Driver.IviC.Library.Warnings[unresolvedWarning.Name];
                if ( returnType == null )
                {
                    throw new XmlImportUnresolvedReferenceException( string.Format( CultureInfo.CurrentCulture, Resources.XmlImportIviCWarningNotFound, unresolvedWarning.Name ) );
                }
            }
            return returnType;
        }
    }
}
