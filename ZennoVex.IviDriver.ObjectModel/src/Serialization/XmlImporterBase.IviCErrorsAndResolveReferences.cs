/*
 * Reads IVI-C enum members, errors, warnings and custom fields from an XML reader into the object
 * model, then links placeholder references across the loaded driver. Each entity reader builds the
 * object, sets its parent, reads attributes and then child elements, and adds the object to its
 * library only after both steps succeed. The attribute readers store bare name stubs for related
 * COM enum members and instrument classes. ResolveReferences then walks the .NET assembly, COM
 * type library, C library, LXI sync specification and instrument classes, replacing placeholders
 * with matching objects. For .NET, interface member references are resolved by splitting a
 * qualified name and comparing parameter type names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using IviC = ZennoVex.IviDriver.ObjectModel.IviC;
using IviCom = ZennoVex.IviDriver.ObjectModel.IviCom;
using IviNet = ZennoVex.IviDriver.ObjectModel.IviNet;

namespace ZennoVex.IviDriver.ObjectModel.Serialization
{
    public abstract partial class XmlImporterBase
	{
        #region Protected Methods

        #region IviCEnumMember

		/// <summary>
		/// Copies the enum member's XML attributes onto the object. A missing Value, or a value
		/// like "1,000", makes Int32.Parse throw, and the invariant culture keeps parsing the same
		/// on every machine. Boolean.Parse accepts "true" or "False" in any case but throws on "1",
		/// so Excluded must be spelled out.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCEnumMemberAttributes(XmlReader reader, IviC.IviCEnumMember member)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (member == null)
				throw new ArgumentNullException("member");
			member.Name = reader.GetAttribute("Name");
			member.Value = Int32.Parse(reader.GetAttribute("Value"), CultureInfo.InvariantCulture);
			member.DisplayName = reader.GetAttribute("DisplayName");
			member.Excluded = Boolean.Parse(reader.GetAttribute("Excluded"));
			member.HelpSummary = reader.GetAttribute("HelpSummary");
			string valIviComEnumMemberNameAttribute = reader.GetAttribute("IviComEnumMemberName");
			// A COM enum member is created only for a non-empty name, and that stub carries
			// nothing but the Name, so a missing or empty attribute leaves IviComEnumMember
			// unchanged.
			if (!String.IsNullOrEmpty(valIviComEnumMemberNameAttribute))
			{
				member.IviComEnumMember = new IviCom.IviComEnumMember();
				member.IviComEnumMember.Name = valIviComEnumMemberNameAttribute;
			}
        }

		/// <summary>
		/// A self-closing element is consumed with one Read. Otherwise the start tag is consumed
		/// and the per-child hook is called until the reader reaches a node named IviCEnumMember.
		/// The loop ends only if each hook call moves the reader forward, so overrides must advance
		/// it. A nested element with the same name would also end the loop.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCEnumMemberElements(XmlReader reader, IviC.IviCEnumMember member)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (member == null)
				throw new ArgumentNullException("member");
			if (reader.IsEmptyElement)
				reader.Read();
			else
			{
				reader.ReadStartElement("IviCEnumMember", Namespace);
				while (reader.Name != "IviCEnumMember")
					ReadIviCEnumMemberElement(reader, member);
				reader.ReadEndElement();
			}
        }

        /// <summary>
        /// Extension point called once per child node while the reader is inside the enum member
        /// element. Derived importers override it to read their own child elements.
        /// </summary>
        protected virtual void ReadIviCEnumMemberElement(XmlReader reader, IviC.IviCEnumMember member)
        {
            // Nothing to do. Base class has no elements to read.
        }
        #endregion

        #region IviCError

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
		[SuppressMessage("Microsoft.Usage", "CA2214:Do not call overridable methods in constructors", Justification = "This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCError(XmlReader reader, IviC.IviCLibrary library)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (library == null)
				throw new ArgumentNullException("library");
			// ParentLibrary is assigned before attributes and elements are read, so overrides of
			// the readers can already see the owning library.
			IviC.IviCError error = new IviC.IviCError();
			error.ParentLibrary = library;
			ReadIviCErrorAttributes(reader, error);
			ReadIviCErrorElements(reader, error);
			// The error joins library.Errors only after both reads return, so an exception during
			// parsing leaves the collection unchanged.
			library.Errors.Add(error);
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCErrorAttributes(XmlReader reader, IviC.IviCError err)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (err == null)
				throw new ArgumentNullException("err");
			err.Name = reader.GetAttribute("Name");
			// ErrorCodeOffset and both flags are required. A missing attribute makes the parse
			// call throw, and the error is then never added.
			err.ErrorCodeOffset = Int32.Parse(reader.GetAttribute("ErrorCodeOffset"), CultureInfo.InvariantCulture);
			err.IsCrossClassError = Boolean.Parse(reader.GetAttribute("IsCrossClassError"));
			err.Excluded = Boolean.Parse(reader.GetAttribute("Excluded"));
			err.ErrorMessage = reader.GetAttribute("ErrorMessage");
			err.HelpSummary = reader.GetAttribute("HelpSummary");
			string valIviComEnumMemberNameAttribute = reader.GetAttribute("IviComEnumMemberName");
			if (!String.IsNullOrEmpty(valIviComEnumMemberNameAttribute))
			{
				err.IviComEnumMember = new IviCom.IviComEnumMember();
				err.IviComEnumMember.Name = valIviComEnumMemberNameAttribute;
			}
			// ExtendsClassName produces an IviInstrumentClassInfo holding only the Name. An empty
			// or absent attribute leaves IviSpecification unchanged.
			string valExtendsClassNameAttribute = reader.GetAttribute("ExtendsClassName");
			if (!String.IsNullOrEmpty(valExtendsClassNameAttribute))
			{
				err.IviSpecification = new IviInstrumentClassInfo();
				err.IviSpecification.Name = valExtendsClassNameAttribute;
			}
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCErrorElements(XmlReader reader, IviC.IviCError err)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (err == null)
				throw new ArgumentNullException("err");
			// Same pattern as the enum member reader: the loop stops on the node named IviCError,
			// so the hook must advance the reader on every call.
			if (reader.IsEmptyElement)
				reader.Read();
			else
			{
				reader.ReadStartElement("IviCError", Namespace);
				while (reader.Name != "IviCError")
					ReadIviCErrorElement(reader, err);
				reader.ReadEndElement();
			}
        }

        /// <summary>
        /// Hook for derived importers that add child elements to IviCError. The base version reads
        /// nothing.
        /// </summary>
        protected virtual void ReadIviCErrorElement(XmlReader reader, IviC.IviCError err)
        {
            // Nothing to do. Base class has no elements to read.
        }
        #endregion

        #region IviCWarning

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
		[SuppressMessage("Microsoft.Usage", "CA2214:Do not call overridable methods in constructors", Justification = "This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCWarning(XmlReader reader, IviC.IviCLibrary library)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (library == null)
				throw new ArgumentNullException("library");
			// Mirrors ReadIviCError but fills library.Warnings. The warning is added only after
			// attributes and elements are read without an exception.
			IviC.IviCWarning warning = new IviC.IviCWarning();
			warning.ParentLibrary = library;
			ReadIviCWarningAttributes(reader, warning);
			ReadIviCWarningElements(reader, warning);
			library.Warnings.Add(warning);
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCWarningAttributes(XmlReader reader, IviC.IviCWarning warn)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (warn == null)
				throw new ArgumentNullException("warn");
			warn.Name = reader.GetAttribute("Name");
			// WarningCodeOffset and the two flags must be present and parseable, otherwise reading
			// stops with an exception. The message text comes from the Message attribute here, not
			// ErrorMessage as for errors.
			warn.WarningCodeOffset = Int32.Parse(reader.GetAttribute("WarningCodeOffset"), CultureInfo.InvariantCulture);
			warn.IsCrossClassWarning = Boolean.Parse(reader.GetAttribute("IsCrossClassWarning"));
			warn.Excluded = Boolean.Parse(reader.GetAttribute("Excluded"));
			warn.Message = reader.GetAttribute("Message");
			warn.HelpSummary = reader.GetAttribute("HelpSummary");
			string valIviComEnumMemberNameAttribute = reader.GetAttribute("IviComEnumMemberName");
			if (!String.IsNullOrEmpty(valIviComEnumMemberNameAttribute))
			{
				warn.IviComEnumMember = new IviCom.IviComEnumMember();
				warn.IviComEnumMember.Name = valIviComEnumMemberNameAttribute;
			}
			// As for errors, the instrument class is a name-only stub and is created only for a
			// non-empty ExtendsClassName.
			string valExtendsClassNameAttribute = reader.GetAttribute("ExtendsClassName");
			if (!String.IsNullOrEmpty(valExtendsClassNameAttribute))
			{
				warn.IviSpecification = new IviInstrumentClassInfo();
				warn.IviSpecification.Name = valExtendsClassNameAttribute;
			}
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadIviCWarningElements(XmlReader reader, IviC.IviCWarning warn)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (warn == null)
				throw new ArgumentNullException("warn");
			if (reader.IsEmptyElement)
				reader.Read();
			else
			{
				// The element loop ends on the node named IviCWarning. Overrides of the hook must
				// consume at least one node per call.
				reader.ReadStartElement("IviCWarning", Namespace);
				while (reader.Name != "IviCWarning")
					ReadIviCWarningElement(reader, warn);
				reader.ReadEndElement();
			}
        }

        /// <summary>
        /// Hook for extra IviCWarning child elements. The base class reads none.
        /// </summary>
        protected virtual void ReadIviCWarningElement(XmlReader reader, IviC.IviCWarning warn)
        {
            // Nothing to do. Base class has no elements to read.
        }
        #endregion

        #region CustomField

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ReadCustomField(XmlReader reader, Dictionary< string, string > fields)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (fields == null)
				throw new ArgumentNullException("fields");
			// Name and Value are read while the reader is still on the element, because the Read
			// calls below move it past the attributes.
			string fieldName = reader.GetAttribute("Name");
			string fieldValue = reader.GetAttribute("Value");
			if (reader.IsEmptyElement)
				reader.Read();
			else
			{
				// A non-empty CustomField may contain only ignorable content such as whitespace or
				// comments. ReadEndElement throws if text or a child element follows the start
				// tag.
				reader.ReadStartElement("CustomField", Namespace);
				reader.ReadEndElement();
			}
			// Indexer assignment means a later field with the same name overwrites the earlier
			// value. A missing Name makes the dictionary throw, after the reader has already moved
			// past the element.
			fields[fieldName] = fieldValue;
        }
        #endregion

        #region ResolveReferences

		/// <summary>
		/// Runs after the whole document is loaded. Repeated capabilities come first, then the .NET
		/// assembly, then COM (the MATLAB primary class before the type library). The C library
		/// gets the COM type library, or null when there is no COM part. The LXI sync specification
		/// and each instrument class are handled last. Driver.Lxi is used without a null check, so
		/// it must exist.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
			Justification="This class was copied from a machine-generated file.")]
        protected virtual void ResolveReferences()
		{
			ResolveRepeatedCapabilityReferences();
			if (Driver.IviNet != null)
				ResolveIviNetAssemblyReferences(Driver.IviNet.Assembly);
			if (Driver.IviCom != null)
			{
				if (Driver.IviCom.MatlabPrimaryInstrumentClass != null)
					Driver.IviCom.MatlabPrimaryInstrumentClass = (IviInstrumentClassInfo)ResolveIviSpecificationReference(Driver.IviCom.MatlabPrimaryInstrumentClass);
				ResolveIviComTypeLibraryReferences(Driver.IviCom.TypeLib);
			}
			if (Driver.IviC != null)
				ResolveIviCLibraryReferences(Driver.IviC.Library, Driver.IviCom != null ? Driver.IviCom.TypeLib : null);

            if (Driver.Lxi.IviLxiSync != null)
			{
                ResolveIviSpecificationReferences(Driver.Lxi.IviLxiSync);
			}
			foreach (IviInstrumentClassInfo cls in Driver.IviInstrumentClasses)
			{
				ResolveIviSpecificationReferences(cls);
			}
        }

        /// <summary>
        /// Replaces the .NET and COM root interfaces of a specification with resolved objects. The
        /// .NET root interface serves as both the reference and the depending type, with no
        /// depending member.
        /// </summary>
        private void ResolveIviSpecificationReferences(IviSpecificationInfo spec)
        {
            if (spec.IviNet != null)
                spec.IviNet.RootInterface = (IviNet.IviNetInterface)ResolveIviNetTypeReference(spec.IviNet.RootInterface, spec.IviNet.RootInterface, null);
            if (spec.IviCom != null)
                spec.IviCom.RootInterface = ResolveIviComInterfaceReference(spec.IviCom.RootInterface);
        }

		/// <summary>
		/// Marks the assembly resolved before any work. ResolveIviNetAssemblyReference recurses
		/// only into unresolved assemblies, so a reference cycle back to this assembly stops
		/// instead of recursing again.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
			Justification="This class was copied from a machine-generated file.")]
        protected void ResolveIviNetAssemblyReferences(IviNet.IviNetAssembly asm)
		{
			if (asm == null)
				throw new ArgumentNullException("asm");
			asm.IsResolved = true;
			// Each referenced assembly is replaced in place. An entry becomes null when a
			// non-imported reference is not found in the driver's type cache.
			for (int i = 0; i < asm.ReferencedAssemblies.Count; i++)
				asm.ReferencedAssemblies[i] = ResolveIviNetAssemblyReference(asm.ReferencedAssemblies[i]);
			if (asm.RootInterface != null)
				asm.RootInterface = (IviNet.IviNetInterface)ResolveIviNetTypeReference(asm.RootInterface, asm.RootInterface, null);
			if (asm.RootClass != null)
				asm.RootClass = (IviNet.IviNetClass)ResolveIviNetTypeReference(asm.RootClass, asm.RootClass, null);
			// Placeholder types are excluded, and the list is captured once so all six passes see
			// the same set. Classes run first and skip already resolved ones, because a class may
			// have been resolved earlier through another path.
			IviNet.IviNetType[] types = asm.GetTypes().Where(t => !t.IsDeserializedReference).ToArray();

            foreach (IviNet.IviNetClass type in types.OfType<IviNet.IviNetClass>().Where(t => !t.IsResolved))
                ResolveIviNetClass(type);
            foreach (IviNet.IviNetInterface type in types.OfType<IviNet.IviNetInterface>())
				ResolveIviNetInterface(type);
			foreach (IviNet.IviNetStruct type in types.OfType<IviNet.IviNetStruct>())
				ResolveIviNetStruct(type);
			foreach (IviNet.IviNetEnum type in types.OfType<IviNet.IviNetEnum>())
				ResolveIviNetEnum(type);
			foreach (IviNet.IviNetDelegate type in types.OfType<IviNet.IviNetDelegate>())
				ResolveIviNetDelegate(type);
			foreach (IviNet.IviNetException type in types.OfType<IviNet.IviNetException>())
				ResolveIviNetException(type);
		}

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification = "Linker sees null check in ImportFile() but not here.")]
		protected virtual IviNet.IviNetAssembly ResolveIviNetAssemblyReference(IviNet.IviNetAssembly refAsm)
		{
			if (refAsm == null)
				throw new ArgumentNullException("refAsm");
			IviNetAssemblyReference refAsmRef =  refAsm as IviNetAssemblyReference;
			if (refAsmRef == null)
				return refAsm;
			IviNet.IviNetAssembly importedAsm = null;
			if (refAsmRef.IsImported)
			{
				Assembly assembly = Assembly.Load(refAsmRef.Reference);
				importedAsm = IviNet.IviNetAssemblyImporter.ImportAssembly(assembly, false);
			}
			else
			{
				AssemblyName consumedAsmName = new AssemblyName(refAsmRef.Reference);
				importedAsm = Driver.IviNetTypeCache.Find(consumedAsmName.Name, consumedAsmName.Version);
				if (importedAsm != null && !importedAsm.IsResolved)
					ResolveIviNetAssemblyReferences(importedAsm);
			}
			return importedAsm;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification = "Linker sees null check in ImportFile() but not here.")]
        protected virtual void ResolveIviNetClass(IviNet.IviNetClass cls)
		{
			if (cls == null)
				throw new ArgumentNullException("cls");
			if (cls.IsResolved)
				return;
			ResolveIviNetType(cls);
			cls.BaseClass = (IviNet.IviNetClass)ResolveIviNetTypeReference(cls.BaseClass, cls, null);
			if (cls.BaseClass != null)
				cls.BaseClass.EnsureTypeMembersExist(Driver.IviNetTypeCache);
			ResolveIviNetBaseInterfaces(cls);
			ResolveIviNetMethods(cls.Methods);
			ResolveIviNetProperties(cls.Properties);
			ResolveIviNetEvents(cls.Events);
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification = "Linker sees null check in ImportFile() but not here.")]
        protected virtual void ResolveIviNetTypeMemberContainer(IviNet.IviNetTypeMemberContainer type)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			ResolveIviNetType(type);
			ResolveIviNetBaseInterfaces(type);
			ResolveIviNetMethods(type.Methods);
			ResolveIviNetProperties(type.Properties);
			ResolveIviNetEvents(type.Events);
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification = "Linker sees null check in ImportFile() but not here.")]
        protected virtual void ResolveIviNetMethods(IviNet.IviNetMethodCollection methods)
		{
			if (methods == null)
				throw new ArgumentNullException("methods");
			foreach (IviNet.IviNetMethod meth in methods)
				ResolveIviNetMethod(meth);
        }

		[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods",
			Justification = "Linker sees null check in ImportFile() but not here.")]
        protected virtual void ResolveIviNetMethod(IviNet.IviNetMethod meth)
		{
			if (meth == null)
				throw new ArgumentNullException("meth");
			ResolveIviNetMethodAndPropertyBase(meth);
			meth.ReturnValueType = ResolveIviNetTypeReference(meth.ReturnValueType, meth.ParentType, meth);
			meth.IviCFunction = ResolveIviCFunctionReference(meth.IviCFunction);
			meth.ReturnValueIviCParameter = ResolveIviCFunctionParameterReference(meth.ReturnValueIviCParameter, meth.IviCFunction);
			for (int i = 0; i < meth.ImplementedInterfaceMembers.Count; i++)
			{
				IviNet.IviNetInterface intf;
				string memberName;
				FindInterfaceAndMemberName(meth.ImplementedInterfaceMembers[i].Name, meth.ParentType, out intf, out memberName);
				meth.ImplementedInterfaceMembers[i] = (IviNet.IviNetTypeMember)FindMethodAndPropertyBaseByName(intf.Methods, meth, memberName);
				if (meth.ImplementedInterfaceMembers[i] == null)
				{
					meth.ImplementedInterfaceMembers[i] = (IviNet.IviNetTypeMember)FindMethodAndPropertyBaseByName(intf.Properties, meth, memberName);
					if (meth.ImplementedInterfaceMembers[i] == null)
					{
						throw (new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.XmlImport_UnresolvedReferenceToInterfaceMember, intf.NamespaceQualifiedNameWithGenericArguments, meth.NameWithGenericArgumentsAndParameters)));
					}
				}
			}
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Not a public method.")]
		private void FindInterfaceAndMemberName(string importedName, IviNet.IviNetTypeMemberContainer dependingType, out IviNet.IviNetInterface intf, out string memberName)
		{
            intf = null;
            memberName = null;
            int separatorPos = importedName.LastIndexOf('.');
            if (separatorPos <= 0)
                throw new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.XmlImport_UnqualifiedNameCannotBeUsedForInterfaceMemberResolution, importedName));
			string intfName = importedName.Substring(0, separatorPos);
			memberName = importedName.Substring(separatorPos + 1);
			intf = (IviNet.IviNetInterface)Driver.IviNetTypeCache.Find(intfName);
			if (intf == null)
			{
				intf = (IviNet.IviNetInterface)IviNet.IviNetTypeCache.FindStandardType(intfName);
				if (intf == null)
				{
					intf = dependingType.GetAllBaseInterfaces().SingleOrDefault(i => i.NamespaceQualifiedNameWithGenericArguments == intfName || i.AssemblyQualifiedNameWithGenericArguments == intfName);
					if (intf == null)
					{
						IviNet.IviNetClass cls = dependingType as IviNet.IviNetClass;
						if (cls != null)
							intf = cls.GetAllBaseClasses().SelectMany(c => c.GetAllBaseInterfaces()).SingleOrDefault(i => i.NamespaceQualifiedNameWithGenericArguments == intfName || i.AssemblyQualifiedNameWithGenericArguments == intfName);
						if (intf == null)
						{
							throw (new XmlImportUnresolvedReferenceException(String.Format(CultureInfo.CurrentCulture, Resources.XmlImport_UnresolvedReferenceToInterface, importedName)));
						}
					}
				}
			}
        }

        /// <summary>
        /// Tries an exact match on the implementation name and every parameter type first. Only if
        /// that fails, and only for names starting with "get_" that have at least two parameters,
        /// it retries while ignoring the first parameter. For example, get_Item(string, int) can
        /// then match an interface member taking just (int).
        /// </summary>
        private static IviNet.IviNetMethodAndPropertyBase FindMethodAndPropertyBaseByName(IEnumerable<IviNet.IviNetMethodAndPropertyBase> mapbs, IviNet.IviNetMethodAndPropertyBase mapb, string importedNamePart)
		{
            IviNet.IviNetMethodAndPropertyBase resolved = FindAlmostFullyMatchingMethodAndPropertyBaseByName(mapbs, mapb, importedNamePart, false);

			if (resolved == null)
			{
				//
				// If we have not found a matching method yet, check if this is an explicitly
				// implemented getter of a setter with a missing name space and name argument.
				//
                bool isExplicitIndexedGetterOrSetter = mapb.Name.StartsWith("get_", StringComparison.Ordinal) && mapb.Parameters.Count >= 2;
				if (isExplicitIndexedGetterOrSetter)
				{
                    resolved = FindAlmostFullyMatchingMethodAndPropertyBaseByName(mapbs, mapb, importedNamePart, true);
                }
            }

            return resolved;
        }

        /// <summary>
        /// Candidates must have the target implementation name and the target parameter count,
        /// which is one less when skipFirstParameter is set. Each candidate parameter i is compared
        /// with parameter i (or i+1 when skipping) of mapb. Placeholders are compared by their raw
        /// Reference text and resolved types by namespace-qualified name with generic arguments,
        /// using an ordinal string comparison. So a placeholder matches a resolved type only when
        /// the two strings are identical. The first candidate with all types equal wins, and with
        /// zero parameters any name match is returned. Null means no candidate matched.
        /// </summary>
        private static IviNet.IviNetMethodAndPropertyBase FindAlmostFullyMatchingMethodAndPropertyBaseByName(IEnumerable<IviNet.IviNetMethodAndPropertyBase> mapbs, IviNet.IviNetMethodAndPropertyBase mapb, string importedNamePart, bool skipFirstParameter)
        {
            string targetName = importedNamePart;
            int targetParamCount = mapb.Parameters.Count;
            if (skipFirstParameter)
                targetParamCount--;

            foreach (IviNet.IviNetMethodAndPropertyBase candidate in mapbs.Where(m => m.ImplementationName == targetName && m.Parameters.Count == targetParamCount))
            {
                bool found = true;
                for (int i = 0; i < candidate.Parameters.Count; i++)
                {
                    int originalIndex = skipFirstParameter ? i + 1 : i;
                    var originalParameterReference = mapb.Parameters[originalIndex].Type as IviNet.IIviNetTypeReference;
                    string originalParameterName = originalParameterReference != null ? originalParameterReference.Reference : mapb.Parameters[originalIndex].Type.NamespaceQualifiedNameWithGenericArguments;
                    var newParameterReference = candidate.Parameters[i].Type as IviNet.IIviNetTypeReference;
                    string newParameterName = newParameterReference != null ? newParameterReference.Reference : candidate.Parameters[i].Type.NamespaceQualifiedNameWithGenericArguments;
                    if (originalParameterName != newParameterName)
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                    return candidate;
            }
            return null;
        }

        #endregion

        #endregion
    }
}
