namespace ZennoVex.Nimbus.Serialization
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Globalization;
	using System.Xml.Linq;
	using System.Xml.XPath;
	using System.Reflection;
	using System.Collections.ObjectModel;
	using ZennoVex.Nimbus.IviCom;
	using ZennoVex.Nimbus.IviNet;

	/// <summary>
	/// Imports an object model instance from an external resource (stream, file, etc.) as an XML document.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class provides a base class for importing an object model instance from XML. The actual populating of the
	/// object model instance is handled by deriving from the <see cref="Mode{TSelf}">Mode</see> class.
	/// </para>
	/// <para>
	/// All XML inputs are considered incomplete, and will require some type resolution at more or less every level of
	/// the object model. Therefore, this class handles the basic chore of resolving type references against type
	/// definitions common to all driver instances, such as Nimbus internal types, IviNet built-in types, repeated
	/// capabilities, and IviC enum types and IviC functions.
	/// </para>
	/// <para>
	/// This class is only useful for importing an object model instance. To export an object model instance to XML,
	/// use the <see cref="XmlExporter">XmlExporter</see> class. To simply load an XML driver project, use the
	/// <see cref="DriverProjectLoader">DriverProjectLoader</see> class.
	/// </para>
	/// </remarks>
	/// <seealso cref="DriverProjectLoader" />
	/// <seealso cref="XmlExporter" />
	public abstract partial class XmlImporter
	{
		/// <summary>
		/// Resolves all cross-references in API elements that have been imported, ensuring that cross-references
		/// can be made in arbitrary order and still succeed.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This method ensures that API element cross-references are resolved properly such that they can be made in
		/// arbitrary order and with forward references. Since all cross-references are indirect and therefore
		/// effected by name rather than by reference, it is necessary to ensure that all such references are resolved
		/// as part of the import process.
		/// </para>
		/// <para>
		/// Note that this process generates resolutions for all type references, including built-in CLI types. This
		/// is relevant because the type referenced by a type reference in an object model may not be the same type
		/// object that would be found as a result of declaring the type reference in a program otherwise linked to it.
		/// The type is identified uniquely by its assembly, including the version and culture, and its name. This is
		/// true even for built-in foundation types. For example, if the core assembly is version 4.0.0.0 and the
		/// interop assembly is version 3.1.0.0, and the object model instance references type Int32 in the core
		/// assembly, it will resolve to version 4.0.0.0 of the core assembly, even if the declarations compiled
		/// against the interop assembly of version 3.1.0.0 might have directly referenced version 3.1.0.0.
		/// </para>
		/// </remarks>
		protected virtual void ResolveReferences()
		{
			// Components that perform importing from XML MUST call this method at the point in the import at which
			// all forward-referential types and members have been imported (usually at the end of the document-level
			// export); this method ensures that forward-references are properly resolved.

			this.ResolveRepeatedCapabilityReferences();

			// IviNet
			if (this.Driver.IviNet != null)
				ResolveIviNetAssemblyReferences(this.Driver.IviNet.Assembly);

			// IviCom
			if (this.Driver.IviCom != null)
			{
				// The class is replaced by its resolved specification object; the cast throws if
				// the name leads to something other than an instrument class.
				if (this.Driver.IviCom.MatlabPrimaryInstrumentClass != null)
					this.Driver.IviCom.MatlabPrimaryInstrumentClass = (InstrumentClassInfo) ResolveIviSpecificationReference(this.Driver.IviCom.MatlabPrimaryInstrumentClass);
				// The type library is resolved before the C library, which receives it for lookups
				// across both models.
				this.ResolveIviComTypeLibraryReferences(this.Driver.IviCom.TypeLib);
			}

			// IviC
			if (this.Driver.IviC != null)
				ResolveIviCLibraryReferences(this.Driver.IviC.Library, (this.Driver.IviCom == null) ? null : this.Driver.IviCom.TypeLib);

			// LXI
			if (this.Driver.Lxi.IviLxiSync != null)
				ResolveSpecificationReferences(this.Driver.Lxi.IviLxiSync);

			// Class and extension specifications
			foreach (var instClass in this.Driver.IviInstrumentClasses)
				ResolveSpecificationReferences(instClass);
		}

		/// <summary>
		/// Resolves the API element cross-references of the specified specification.
		/// </summary>
		/// <param name="spec">Specification that could contain unresolved API element cross-references.</param>
		/// <exception cref="XmlImportUnresolvedReferenceException">An API element cross-reference could not be resolved.</exception>
		private void ResolveSpecificationReferences(SpecificationInfo spec)
		{
			// A specification root interface is its own declaring type, so a reference to it by
			// its own name resolves to itself.
			if (spec.IviNet != null)
				spec.IviNet.RootInterface = (IviNetInterface) ResolveIviNetTypeReference(spec.IviNet.RootInterface, spec.IviNet.RootInterface, null);
			if (spec.IviCom != null)
				spec.IviCom.RootInterface = this.ResolveIviComInterfaceReference(spec.IviCom.RootInterface);
		}

		#region IviNet resolve methods

		/// <summary>
		/// Resolves the references in the specified file-level .NET assembly.
		/// </summary>
		/// <returns>
		/// Specifies the resolved assembly, if <paramref name="asm" /> is a file-level reference. Otherwise, specifies
		/// <paramref name="asm" />.
		/// </returns>
		/// <param name="asm">Assembly reference.</param>
		/// <exception cref="XmlImportUnresolvedReferenceException">A type reference in the assembly could not be resolved.</exception>
		/// <exception cref="FileNotFoundException">
		/// The file for a file-level assembly reference could not be found.
		/// </exception>
		/// <exception cref="BadImageFormatException">
		/// The file for a file-level assembly reference was not a valid .NET assembly.
		/// </exception>
		/// <exception cref="ArgumentNullException"><paramref name="asm" /> is an null reference.</exception>
		protected void ResolveIviNetAssemblyReferences(IviNetAssembly asm)
		{
			if (asm == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓊᓜᓖ"));
			// The assembly is marked resolved before its contents are walked, so an assembly
			// reached again through its own referenced assemblies is not resolved a second time.
			asm.IsResolved = true;

			// Resolve all assembly references that are declared as strings
			for (int i = 0; i < asm.ReferencedAssemblies.Count; ++i)
			{
				// Entries are replaced in place, keeping the order of the referenced assemblies.
				asm.ReferencedAssemblies[i] = this.ResolveIviNetAssemblyReference(asm.ReferencedAssemblies[i]);
			}

			// Resolve the type references in the auxiliary types in the assembly
			if (asm.RootInterface != null)
				asm.RootInterface = (IviNetInterface) this.ResolveIviNetTypeReference(asm.RootInterface, asm.RootInterface, null);
			if (asm.RootClass != null)
				asm.RootClass = (IviNetClass) this.ResolveIviNetTypeReference(asm.RootClass, asm.RootClass, null);

			// Resolve the type references in the concrete types in the assembly
			var concreteTypes = asm.GetTypes().Where(type => type.IsTypeDefinition).ToArray();
			// Delegates and exceptions are classes as well; the IsConcreteClass filter and the
			// IsResolved checks in their own methods keep each one from being walked twice.
			foreach (var cls in concreteTypes.OfType<IviNetClass>().Where(type => type.IsConcreteClass))
				this.ResolveIviNetClass(cls);
			foreach (var intf in concreteTypes.OfType<IviNetInterface>())
				this.ResolveIviNetInterface(intf);
			foreach (var st in concreteTypes.OfType<IviNetStruct>())
				this.ResolveIviNetStruct(st);
			foreach (var enm in concreteTypes.OfType<IviNetEnum>())
				this.ResolveIviNetEnum(enm);
			foreach (var del in concreteTypes.OfType<IviNetDelegate>())
				this.ResolveIviNetDelegate(del);
			foreach (var ex in concreteTypes.OfType<IviNetException>())
				this.ResolveIviNetException(ex);
		}

		/// <summary>
		/// Finds the specified file-level assembly reference.
		/// </summary>
		/// <returns>
		/// Specifies the resolved assembly, if <paramref name="refAsm" /> is a file-level reference. Otherwise,
		/// specifies <paramref name="refAsm" />.
		/// </returns>
		/// <param name="refAsm">Assembly reference.</param>
		/// <exception cref="ArgumentNullException"><paramref name="refAsm" /> is an null reference.</exception>
		/// <exception cref="FileNotFoundException">
		/// The file for a file-level assembly reference could not be found.
		/// </exception>
		/// <exception cref="BadImageFormatException">
		/// The file for a file-level assembly reference was not a valid .NET assembly.
		/// </exception>
		/// <remarks>
		/// This method checks whether <paramref name="refAsm" /> indicates a file-level reference. If so, it loads
		/// the referenced assembly and imports it. Otherwise, it assumes that assemblies outside of Nimbus are
		/// well-formed and resolved; see the remarks on the <see cref="ResolveReferences" /> method that discuss
		/// built-in types. Therefore, this method will only attempt to resolve Nimbus-related assemblies.
		/// </remarks>
		protected virtual IviNetAssembly ResolveIviNetAssemblyReference(IviNetAssembly refAsm)
		{
			if (refAsm == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓏᒪᓜᓖ"));

			var extRef = refAsm as IviNetAssemblyReference;
			if (extRef == null)
				return refAsm;

			// This stays null when a published module is missing from the type cache, and null is
			// then stored as the referenced assembly.
			IviNetAssembly asm = null;
			if (extRef.IsImported)
			{
				// The external reference is an imported assembly.
				var file = Assembly.Load(extRef.Reference);
				// An imported assembly is loaded through the runtime by its display name and
				// converted into the object model each time this runs; the result is not cached
				// here.
				asm = IviNetAssemblyImporter.ImportAssembly(file, false);
			}
			else
			{
				// The external reference is a published module, and has been preloaded into the IviNetTypeCache
				var name = new AssemblyName(extRef.Reference);

				// A published module is looked up by name and version only, so two cached
				// assemblies that differ only in culture or key cannot be told apart here.
				asm = this.Driver.IviNetTypeCache.GetAssembly(name.Name, name.Version);
				// Cached assemblies are resolved on first use only; the IsResolved flag keeps
				// mutually referencing assemblies from looping.
				if (asm != null && !asm.IsResolved)
					this.ResolveIviNetAssemblyReferences(asm);
			}
			return asm;
		}

		/// <summary>
		/// Resolves the references in the specified .NET class.
		/// </summary>
		/// <param name="cls">Class that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="cls" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetClass(IviNetClass cls)
		{
			if (cls == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓌᓕᓜ"));
			// Returning early on an already resolved class also guards against a class that
			// reaches itself through its base class chain.
			if (cls.IsResolved)
				return;

			// Resolve the base type
			this.ResolveIviNetType(cls);
			cls.BaseClass = (IviNetClass) this.ResolveIviNetTypeReference(cls.BaseClass, cls, null);
			// Base class members are made to exist before interface members are matched, since an
			// interface member may be implemented by a member found through the base class.
			if (cls.BaseClass != null)
				cls.BaseClass.EnsureTypeMembersExist(this.Driver.IviNetTypeCache);

			// Resolve the base interfaces
			ResolveIviNetBaseInterfaces(cls);

			// Resolve the type references that are members of the class
			this.ResolveIviNetMethods(cls.Methods);
			this.ResolveIviNetProperties(cls.Properties);
			this.ResolveIviNetEvents(cls.Events);
		}

		/// <summary>
		/// Resolves the references in the specified .NET interface.
		/// </summary>
		/// <param name="type">Type that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetTypeMemberContainer(IviNetTypeMemberContainer type)
		{
			if (type == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓝᓢᓙᓎ"));

			// Resolve the base interfaces
			this.ResolveIviNetType(type);
			this.ResolveIviNetBaseInterfaces(type);

			// Resolve the type references that are members of the interface
			this.ResolveIviNetMethods(type.Methods);
			this.ResolveIviNetProperties(type.Properties);
			this.ResolveIviNetEvents(type.Events);
		}

		/// <summary>
		/// Resolves the references in the specified collection of .NET methods.
		/// </summary>
		/// <param name="methods">Collection of methods that contain references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="methods" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetMethods(IviNetMethodCollection methods)
		{
			if (methods == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓝᓑᓘᓍᓜ"));

			// Resolve the type references that are members of the collection
			foreach (IviNetMethod meth in methods)
				this.ResolveIviNetMethod(meth);
		}

		/// <summary>
		/// Resolves the references in the specified .NET method.
		/// </summary>
		/// <param name="meth">Method that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="meth" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetMethod(IviNetMethod meth)
		{
			if (meth == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓝᓑ"));

			// Resolve the IviCFunction in the type
			meth.IviCFunction = this.ResolveIviCFunctionReference(meth.IviCFunction);
			// The back link is set only after the C function has been resolved, so the link is
			// made on the resolved object and not on a placeholder.
			if (meth.IviCFunction != null)
				meth.IviCFunction.IviNetMethod = meth;

			// Resolve the IviC parameters that correspond to the .NET return value
			meth.ReturnValueIviCParameter = this.ResolveIviCFunctionParameterReference(meth.ReturnValueIviCParameter, meth.IviCFunction);

			// Resolve the method's internal references
			this.ResolveIviNetMethodAndPropertyBase(meth);

			// Resolve the return value type of the method
			meth.ReturnValueType = this.ResolveIviNetTypeReference(meth.ReturnValueType, meth.ParentType, meth);

			// Resolve the references to interface members that are implemented by the member
			for (int i = 0; i < meth.ImplementedInterfaceMembers.Count; ++i)
			{
				IviNetInterface intf;
				string intfMemberName;
				this.ParseInterfaceMemberName(meth.ImplementedInterfaceMembers[i].Name, meth.ParentType, out intf, out intfMemberName);

				// Methods are tried first, then properties, because a method may implement a
				// property accessor of the interface.
				meth.ImplementedInterfaceMembers[i] = FindInterfaceMemberMatch(intf.Methods, meth, intfMemberName);
				if (meth.ImplementedInterfaceMembers[i] == null)
				{
					meth.ImplementedInterfaceMembers[i] = FindInterfaceMemberMatch(intf.Properties, meth, intfMemberName);
					if (meth.ImplementedInterfaceMembers[i] == null)
						throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.UnresolvedInterfaceMethod(), intf.NamespaceQualifiedNameWithGenericArguments, meth.NameWithGenericArgumentsAndParameters));
				}
			}
		}

		/// <summary>
		/// Parses a reference to an interface member by separating the interface expected to contain the member from
		/// the member name.
		/// </summary>
		/// <param name="memberName">Interface-qualified member name.</param>
		/// <param name="typeMemberContainer">The other type in the reference, that contains the interfaces.</param>
		/// <param name="intf">Returns a reference to the interface containing the member.</param>
		/// <param name="intfMemberName">Returns the member name only, without the interface name qualifier.</param>
		/// <exception cref="XmlImportUnresolvedReferenceException">
		/// The interface containing the member could not be examined because it has not been fully resolved.
		/// </exception>
		private void ParseInterfaceMemberName(string memberName, IviNetTypeMemberContainer typeMemberContainer, out IviNetInterface intf, out string intfMemberName)
		{
			// Initialize
			intf = null;
			intfMemberName = null;

			// Extract the interface/member name and member name
			int lastDotIndex = memberName.LastIndexOf('.');
			// A dot at index zero or no dot at all leaves no interface name, so the reference is
			// rejected. For "IFoo.Bar" the interface name is "IFoo" and the member name is "Bar";
			// for "A.IFoo.Bar" the interface name is "A.IFoo".
			if (lastDotIndex <= 0)
				throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.InvalidInterfaceMemberName(), memberName));
			string intfName = memberName.Substring(0, lastDotIndex);
			intfMemberName = memberName.Substring(lastDotIndex + 1);

			// Lookup the interface in the two caches if this is a standard library interface
			intf = (IviNetInterface) this.Driver.IviNetTypeCache.LookupClosedConstructedType(intfName);
			if (intf == null)
			{
				intf = (IviNetInterface) IviNetTypeCache.GetImportedType(intfName);
				if (intf == null)
				{
					// Lookup the const XML project interface
					intf = typeMemberContainer.GetAllBaseInterfaces().SingleOrDefault(i => i.NamespaceQualifiedNameWithGenericArguments == intfName);
					if (intf == null)
					{
						// Perhaps the interface is an interface on a base class (which isn't in the GetAllBaseInterfaces collection)
						var cls = typeMemberContainer as IviNetClass;
						if (cls != null)
							intf = cls.GetAllBaseClasses().SelectMany(c => c.GetAllBaseInterfaces()).SingleOrDefault(i => i.IsResolved && (i.NamespaceQualifiedNameWithGenericArguments == intfName));

						// We have not resolved a reference for the interface name
						if (intf == null)
							throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.UnresolvedInterface(), memberName));
					}
				}
			}
		}

		/// <summary>
		/// Finds a member in the interface that acts as an exact match to the implementing member.
		/// </summary>
		/// <returns>Matching interface member.</returns>
		/// <param name="intfMembers">Interface members to consider as matches.</param>
		/// <param name="localMember">Local method or property to locate as a match in <paramref name="intfMembers" />.
		/// </param>
		/// <param name="intfMemberName">Interface member name, in namespace-qualified name with generic arguments and
		/// parameters form.</param>
		private static IviNetMethodAndPropertyBase FindInterfaceMemberMatch(IEnumerable<IviNetMethodAndPropertyBase> intfMembers, IviNetMethodAndPropertyBase localMember, string intfMemberName)
		{
			// Attempt to match the member using typical algorithm of matching name and parameter types
			var match = MatchInterfaceMethod(intfMembers, localMember, intfMemberName, false);
			if (match == null)
			{
				// However, this will fail in some cases where a property accessor method is implemented explicitly as a
				// source method and the .NET method naming convention is used (get_X/set_X) instead of the OOP
				// convention (X/set_X).
				if (localMember.Name.StartsWith(StringDecoder.Decode("ᓜᓎᓝᓈ"), StringComparison.Ordinal) && localMember.Parameters.Count >= 1)
					match = MatchInterfaceMethod(intfMembers, localMember, intfMemberName, true);
			}

			return match;
		}

		private static IviNetMethodAndPropertyBase MatchInterfaceMethod(IEnumerable<IviNetMethodAndPropertyBase> intfMembers, IviNetMethodAndPropertyBase localMember, string intfMemberName, bool removeLastParamFromMemberName)
		{
			// Extract method type names from the references, used to compare the types of all the parameters to the member
			int targetParamCount = localMember.Parameters.Count;
			if (removeLastParamFromMemberName)
				--targetParamCount;

			var matchingByName = intfMembers.Where(intfMember => (intfMember.Name == intfMemberName) && (intfMember.Parameters.Count == targetParamCount));
			foreach (var match in matchingByName)
			{
				bool allParamsMatch = true;
				// Parameters are compared by position over the interface member's count; with the
				// trailing value dropped, the local extra parameter is never examined.
				for (int paramIndex = 0; paramIndex < match.Parameters.Count; ++paramIndex)
				{
					var localParamTypeRef = localMember.Parameters[paramIndex].Type as IIviNetTypeReference;
					// Parameter types are compared by their reference text or by their qualified
					// name, so two types match only when these strings are equal, not by object
					// identity.
					string localParamTypeName = (localParamTypeRef != null) ? localParamTypeRef.Reference : localMember.Parameters[paramIndex].Type.NamespaceQualifiedNameWithGenericArguments;
					var matchParamTypeRef = match.Parameters[paramIndex].Type as IIviNetTypeReference;
					string matchParamTypeName = (matchParamTypeRef != null) ? matchParamTypeRef.Reference : match.Parameters[paramIndex].Type.NamespaceQualifiedNameWithGenericArguments;

					if (localParamTypeName != matchParamTypeName)
					{
						allParamsMatch = false;
						break;
					}
				}
				if (allParamsMatch)
					return match;
			}
			return null;
		}

		/// <summary>
		/// Resolves an parameter that is a member of a .NET method or property.
		/// </summary>
		/// <param name="methOrProp">Method or property associated with the parameter.</param>
		/// <param name="param">Parameter that resides inside <paramref name="methOrProp" />.</param>
		/// <exception cref="ArgumentNullException"><paramref name="methOrProp" /> is an null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="param" /> is an null reference.</exception>
		protected virtual void ResolveIviNetParameter(IviNetMethodAndPropertyBase methOrProp, IviNetParameter param)
		{
			if (methOrProp == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓝᓑᒸᓛᒹᓛᓘᓙ"));
			if (param == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓙᓊᓛᓊᓖ"));

			var meth = methOrProp as IviNetMethod;

			// Resolve the parameter's type
			param.Type = this.ResolveIviNetTypeReference(param.Type, methOrProp.ParentType, meth);

			// Only method parameters have C function parameters; parameters of properties keep
			// their C link untouched.
			if (meth != null)
			{
				// Resolve the IviC parameter and associated functions
				param.IviCParameter = this.ResolveIviCFunctionParameterReference(param.IviCParameter, meth.IviCFunction);
				if (param.IviCParameter != null)
					param.IviCParameter.IviNetParameter = param;
			}
		}

		/// <summary>
		/// Resolves the references in the specified .NET method or property.
		/// </summary>
		/// <param name="methOrProp">Method or property that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="methOrProp" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetMethodAndPropertyBase(IviNetMethodAndPropertyBase methOrProp)
		{
			if (methOrProp == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓝᓑᒸᓛᒹᓛᓘᓙ"));

			// Resolve the associated repeated capability
			methOrProp.AssociatedRepeatedCapability = this.ResolveRepeatedCapabilityReference(methOrProp.AssociatedRepeatedCapability);

			// Resolve the capability group container
			methOrProp.CapabilityGroup = this.ResolveCapabilityGroupReference(methOrProp.CapabilityGroup);

			// Resolve for each parameter in the method or property
			foreach (IviNetParameter param in methOrProp.Parameters)
				this.ResolveIviNetParameter(methOrProp, param);
		}

		/// <summary>
		/// Resolves the references in the specified .NET class member.
		/// </summary>
		/// <param name="member">Class member that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="member" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetTypeMember(IviNetTypeMember member)
		{
			if (member == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓖᓋᓎᓛ"));

			// Resolve the capability group container
			member.CapabilityGroup = this.ResolveCapabilityGroupReference(member.CapabilityGroup);
		}

		/// <summary>
		/// Resolves the references in the specified collection of .NET properties.
		/// </summary>
		/// <param name="properties">Collection of properties that contain references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="properties" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetProperties(NamedItemCollection<IviNetProperty> properties)
		{
			if (properties == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓙᓛᓘᓙᓎᓛᓝᓒᓎᓜ"));

			// Resolve the type references that are members of the collection
			foreach (IviNetProperty prop in properties)
				this.ResolveIviNetProperty(prop);
		}

		/// <summary>
		/// Resolves the references in the specified .NET property.
		/// </summary>
		/// <param name="prop">Property that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="prop" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetProperty(IviNetProperty prop)
		{
			if (prop == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓙᓛᓘᓙ"));

			// Resolve the IviCAttribute associated with the property
			prop.IviCAttribute = this.ResolveIviCAttributeReference(prop.IviCAttribute);
			if (prop.IviCAttribute != null)
				prop.IviCAttribute.IviNetProperty = prop;

			// Resolve the method's internal references
			this.ResolveIviNetMethodAndPropertyBase(prop);

			// Resolve the property's type
			prop.Type = this.ResolveIviNetTypeReference(prop.Type, prop.ParentType, null);

			// Resolve the associated repeated capability
			prop.AssociatedRepeatedCapability = this.ResolveRepeatedCapabilityReference(prop.AssociatedRepeatedCapability);

			// Resolve the references to interface members that are implemented by the member
			for (int i = 0; i < prop.ImplementedInterfaceMembers.Count; ++i)
			{
				IviNetInterface intf;
				string intfMemberName;
				this.ParseInterfaceMemberName(prop.ImplementedInterfaceMembers[i].Name, prop.ParentType, out intf, out intfMemberName);

				prop.ImplementedInterfaceMembers[i] = FindInterfaceMemberMatch(intf.Properties, prop, intfMemberName);
				if (prop.ImplementedInterfaceMembers[i] == null)
					throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.UnresolvedInterfaceProperty(), intf.NamespaceQualifiedNameWithGenericArguments, prop.Name));
			}
		}

		/// <summary>
		/// Resolves the references in the specified collection of .NET events.
		/// </summary>
		/// <param name="events">Collection of events that contain references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="events" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetEvents(NamedItemCollection<IviNetEvent> events)
		{
			if (events == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓎᓟᓎᓗᓝᓜ"));

			// Resolve the type references that are members of the collection
			foreach (IviNetEvent evt in events)
				this.ResolveIviNetEvent(evt);
		}

		/// <summary>
		/// Resolves the references in the specified .NET event.
		/// </summary>
		/// <param name="evt">Event that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="evt" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetEvent(IviNetEvent evt)
		{
			if (evt == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓎᓟᓝ"));

			// Resolve the base type
			this.ResolveIviNetTypeMember(evt);

			// Resolve the type reference that is the event's delegate
			evt.Delegate = (IviNetDelegate) this.ResolveIviNetTypeReference(evt.Delegate, evt.ParentType, null);

			// Resolve the references to interface members that are implemented by the member
			for (int i = 0; i < evt.ImplementedInterfaceMembers.Count; ++i)
			{
				IviNetInterface intf;
				string intfMemberName;
				this.ParseInterfaceMemberName(evt.ImplementedInterfaceMembers[i].Name, evt.ParentType, out intf, out intfMemberName);

				// Events are matched by name only, since they take no parameters; SingleOrDefault
				// throws when the interface has two events of that name.
				evt.ImplementedInterfaceMembers[i] = intf.Events.SingleOrDefault(interfaceEvent => interfaceEvent.Name == intfMemberName);
				if (evt.ImplementedInterfaceMembers[i] == null)
					throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.UnresolvedInterfaceEvent(), intf.NamespaceQualifiedNameWithGenericArguments, evt.Name));
			}
		}

		/// <summary>
		/// Resolves the references in the specified .NET type.
		/// </summary>
		/// <param name="type">Type that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetType(IviNetType type)
		{
			if (type == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓝᓢᓙᓎ"));

			// The flag is set before the parent is resolved, so a parent or nested type that
			// refers back to this type stops at the IsResolved check instead of recursing without
			// end.
			type.IsResolved = true;

			// Resolve the parent
			if (!type.IsGenericConstructedType)
			{
				type.ParentType = this.ResolveIviNetTypeReference(type.ParentType, type, null);

				// Update the nested types of the parent if this type has one, now that we've resolved the parent
				// When using a directive in the top-level file for a type that has a parent that isn't specified, the
				// parent isn't added to the nested types collection, since no refs are added to the type cache. This
				// is why we need to manually add still.
				if (type.ParentType != null)
					type.ParentType.NestedTypes.Add(type);
			}
		}

		/// <summary>
		/// Resolves the base interface references in the specified .NET type.
		/// </summary>
		/// <param name="type">Type that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="type" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetBaseInterfaces(IviNetTypeMemberContainer type)
		{
			if (type == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓝᓢᓙᓎ"));

			// Resolve the type references that are members of the collection
			for (int i = 0; i < type.BaseInterfaces.Count; ++i)
			{
				type.BaseInterfaces[i] = (IviNetInterface) this.ResolveIviNetTypeReference(type.BaseInterfaces[i], type, null);
				// Interface members are made to exist right after each base interface is resolved,
				// because the member loops that follow look up implemented members on these
				// interfaces by name.
				type.BaseInterfaces[i].EnsureTypeMembersExist(this.Driver.IviNetTypeCache);
			}
		}

		/// <summary>
		/// Resolves the references in the specified .NET interface.
		/// </summary>
		/// <param name="intf">Interface that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="intf" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetInterface(IviNetInterface intf)
		{
			if (intf == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓒᓗᓝᓏ"));

			if (intf.IsResolved)
				return;

			this.ResolveIviNetTypeMemberContainer(intf);

			// Resolve the associated repeated capability
			intf.AssociatedRepeatedCapability = this.ResolveRepeatedCapabilityReference(intf.AssociatedRepeatedCapability);
			if (intf.AssociatedRepeatedCapability != null)
			{
				// The first resolved base interface that carries a repeated capability has its
				// properties all moved to this interface's capability.
				var derivedFrom = intf.GetAllBaseInterfaces().FirstOrDefault(baseInterface => baseInterface.IsResolved && (baseInterface.AssociatedRepeatedCapability != null));
				if (derivedFrom != null)
					foreach (var prop in derivedFrom.Properties)
						prop.AssociatedRepeatedCapability = intf.AssociatedRepeatedCapability;
			}
		}

		/// <summary>
		/// Resolves the references in the specified .NET structure.
		/// </summary>
		/// <param name="st">Structure that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="st" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetStruct(IviNetStruct st)
		{
			if (st == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓜᓝ"));

			if (st.IsResolved)
				return;

			this.ResolveIviNetTypeMemberContainer(st);
		}

		/// <summary>
		/// Resolves the references in the specified .NET enumeration type.
		/// </summary>
		/// <param name="enm">Enumeration type that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="enm" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetEnum(IviNetEnum enm)
		{
			if (enm == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓎᓗᓖ"));

			if (enm.IsResolved)
				return;

			this.ResolveIviNetType(enm);

			// Resolve the type reference that is the enumeration's underlying type
			enm.UnderlyingType = this.ResolveIviNetTypeReference(enm.UnderlyingType, enm, null);

			// Resolve the IviCEnum associated with this enumeration
			enm.IviCEnum = this.ResolveIviCEnumReference(enm.IviCEnum);
			// The back link is set only when the C enum resolved, so an enum without a C
			// counterpart keeps a null link.
			if (enm.IviCEnum != null)
				enm.IviCEnum.IviNetEnum = enm;

			// Resolve the members of the enum, if there are any
			foreach (IviNetEnumMember member in enm.Members)
				this.ResolveIviNetEnumMember(member);
		}

		/// <summary>
		/// Resolves the references in the specified .NET enumeration member.
		/// </summary>
		/// <param name="member">Enumeration member that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="member" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetEnumMember(IviNetEnumMember member)
		{
			if (member == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓖᓎᓖᓋᓎᓛ"));

			// Resolve the IviCEnumMembers corresponding to the member
			member.IviCEnumMember = this.ResolveIviCEnumMemberReference(member.IviCEnumMember, member.ParentEnum.IviCEnum);
			if (member.IviCEnumMember != null)
				member.IviCEnumMember.IviNetEnumMember = member;
		}

		/// <summary>
		/// Resolves the references in the specified .NET delegate.
		/// </summary>
		/// <param name="del">Delegate that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="del" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetDelegate(IviNetDelegate del)
		{
			if (del == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓍᓎᓕ"));

			if (del.IsResolved)
				return;

			this.ResolveIviNetClass(del);
		}

		/// <summary>
		/// Resolves the references in the specified .NET exception.
		/// </summary>
		/// <param name="ex">Exception that contains references to resolve.</param>
		/// <exception cref="ArgumentNullException"><paramref name="ex" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">A reference could not be resolved.</exception>
		protected virtual void ResolveIviNetException(IviNetException ex)
		{
			if (ex == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓎᓡ"));

			if (ex.IsResolved)
				return;

			this.ResolveIviNetClass(ex);
		}

		/// <summary>
		/// Finds the specified type reference in the global .NET type resolution cache.
		/// </summary>
		/// <returns>
		/// Specifies the resolved type, if <paramref name="type" /> is an .NET type reference. Otherwise, specifies
		/// <paramref name="type" />.
		/// </returns>
		/// <param name="type">Type that is to be resolved.</param>
		/// <param name="declaringType">The type declaring <paramref name="type" />.</param>
		/// <param name="declaringMethod">
		/// The method declaring <paramref name="type" />. This parameter is optional and may be null if the type is
		/// not declared inside a method.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="declaringType" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">The type reference could not be resolved.</exception>
		protected virtual IviNetType ResolveIviNetTypeReference(IviNetType type, IviNetType declaringType, IviNetMethod declaringMethod)
		{
			// A type already marked resolved, or one that is not a name-based reference, is
			// returned as is; only reference placeholders are replaced.
			if ((type == null) || type.IsResolved)
				return type;

			var typeRef = type as IIviNetTypeReference;
			if (typeRef == null)
				return type;

			return this.ResolveIviNetTypeReference(typeRef.Reference, declaringType, declaringMethod);
		}

		/// <summary>
		/// Finds the specified type reference in the global .NET type resolution cache.
		/// </summary>
		/// <returns>
		/// Specifies the resolved type referenced by <paramref name="reference" />.
		/// </returns>
		/// <param name="reference">Reference to the type that is to be resolved.</param>
		/// <param name="declaringType">The type declaring <paramref name="reference" />.</param>
		/// <param name="declaringMethod">
		/// The method declaring <paramref name="reference" />. This parameter is optional and may be null if the type
		/// is not declared inside a method.
		/// </param>
		/// <exception cref="ArgumentNullException"><paramref name="reference" /> is an null reference.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="declaringType" /> is an null reference.</exception>
		/// <exception cref="XmlImportUnresolvedReferenceException">The type reference could not be resolved.</exception>
		protected virtual IviNetType ResolveIviNetTypeReference(string reference, IviNetType declaringType, IviNetMethod declaringMethod)
		{
			if (reference == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓛᓎᓏᓎᓛᓎᓗᓌᓎ"));
			if (declaringType == null)
				throw new ArgumentNullException(StringDecoder.Decode("ᓍᓎᓌᓕᓊᓛᓒᓗᓐᒽᓢᓙᓎ"));

			// Attempt to lookup the .NET type in the global cache
			IviNetType type = this.Driver.IviNetTypeCache.LookupClosedConstructedType(reference);
			if (type != null)
			{
				// The type was resolved only partially the first time around, it needs to be resolved fully here.
				if (!type.IsResolved)
					this.ResolveIviNetTypeFully(type);
			}
			else
			{
				// The driver cache is searched first, then the global cache, then generic
				// parameters of the declaring method and type, then project provisions; the first
				// hit wins, so a driver type shadows a global type with the same name.
				type = IviNetTypeCache.GetImportedType(reference);
				if (type == null)
				{
					type = LookupIviNetGenericParameter(reference, declaringType, declaringMethod);
					if (type == null)
					{
						// Attempt to lookup project-specfic provisions
						type =
							this.Driver.IviNetTypeCache.LookupSolutionGenericParameterType(reference, declaringType, declaringMethod);

						if (type == null)
						{
							// Array, pointer and by-ref suffixes are tested before the
							// self-reference and generic checks, so a reference such as an array
							// of the declaring type is built from its element type rather than
							// matched to the declaring type itself.
							if (reference.EndsWith(StringDecoder.Decode("ᓄᓆ"), StringComparison.OrdinalIgnoreCase) || reference.EndsWith(StringDecoder.Decode("ᒕᓆ"), StringComparison.OrdinalIgnoreCase))
								type = MakeIviNetArrayType(reference, declaringType, declaringMethod);
							else if (reference.EndsWith(StringDecoder.Decode("ᒓ"), StringComparison.OrdinalIgnoreCase))
								type = MakeIviNetPointerType(reference, declaringType, declaringMethod);
							else if (reference.EndsWith(StringDecoder.Decode("ᒏ"), StringComparison.OrdinalIgnoreCase))
								type = MakeIviNetByRefType(reference, declaringType, declaringMethod);
							else
							{
								if (reference == declaringType.NamespaceQualifiedNameWithGenericArguments)
									return declaringType;

								// Only a name with a backtick can be a constructed generic type;
								// any other name that reached this point has no source left and is
								// reported as unresolved.
								if (!reference.Contains('`'))
									throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.UnresolvedTypeReference(), reference));

								type = MakeIviNetGenericType(reference, declaringType, declaringMethod);
							}
						}
					}
				}
			}

			// We cannot continue resolution if we did not search for the type
			if (type == null)
				throw new XmlImportUnresolvedReferenceException(string.Format(CultureInfo.CurrentCulture, Resources.UnresolvedTypeReference(), reference));
			return type;
		}
		#endregion
	}
}
