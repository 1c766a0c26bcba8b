#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.IviNet {
	/// <summary>
	/// Represents an assembly.
	/// </summary>
	[DebuggerDisplay(@"\{Name = {Name} Version = {Version}}")]
	public class IviNetAssembly : IviNetEntity {
		#region Public constants.

		/// <summary>
		/// The name of the Ivi.Driver assembly.
		/// </summary>
		public const string IviDriverAssemblyName = "Ivi.Driver";

		/// <summary>
		/// The name of the Ivi.Visa assembly.
		/// </summary>
		public const string IviVisaAssemblyName = "Ivi.Visa";

		/// <summary>
		/// The name of the ZennoVex.Visa assembly.
		/// </summary>
		public const string ZennoVexVisaAssemblyName = "ZennoVex.Visa";

		#endregion

		#region Private member variables.

		private string defaultNamespace; // Prefix (ending in '.') to add to the start of all type names defined in non-imported assemblies.
		private string name; // Name of this assembly, without filename extension.
		private System.Version version; // Version of this assembly.
		private string fileName; // File name of the actual assembly file, including extension.  For imported assemblies, this is only used for matching the target .NET framework version for exception types.
		private IviNetTypeCache typeCache;
		private bool isResolved;
		private IviNetTypeCollection<IviNetClass> classes;
		private IviNetTypeCollection<IviNetInterface> interfaces;
		private IviNetTypeCollection<IviNetDelegate> delegates;
		private IviNetTypeCollection<IviNetStruct> structs;
		private IviNetTypeCollection<IviNetException> exceptions;
		private IviNetTypeCollection<IviNetEnum> enums;

		private IEnumerable<string> namespaces;

		// The following are only valid if the assembly is imported
		private Assembly importedAssembly;

		// The following are only valid if the assembly is not imported
		private IviNetAssemblyCollection referencedAssemblies;
		private IviNetClass rootClass;
		private IviNetInterface rootInterface;

		#endregion

		#region Constructors.

		/// <summary>
		/// Creates a new object representing a user assembly or project.
		/// </summary>
		/// <param name="typeCache">Type cache to use.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="typeCache"/> is <c>null</c>.</exception>
		public IviNetAssembly(IviNetTypeCache typeCache) {
			if (typeCache == null) throw new System.ArgumentNullException("typeCache");

			this.TypeCache = typeCache;

			// A user assembly is marked resolved from the start, because it never loads lazily.
			// That lets member type references be resolved while the assembly is loaded or built.
			this.IsResolved = true; // non-imported assemblies are always resolved (there is no lazy initialization for non-imported assemblies), so we can resolve the member type references at loading or construction

			this.name = string.Empty;
			this.fileName = string.Empty;
			this.Version = new System.Version("1.0.0.0");
			this.DefaultNamespace = string.Empty;
			this.Classes = new IviNetTypeCollection<IviNetClass>(typeCache);
			this.Interfaces = new IviNetTypeCollection<IviNetInterface>(typeCache);
			this.Delegates = new IviNetTypeCollection<IviNetDelegate>(typeCache);
			this.Structs = new IviNetTypeCollection<IviNetStruct>(typeCache);
			this.Exceptions = new IviNetTypeCollection<IviNetException>(typeCache);
			this.Enums = new IviNetTypeCollection<IviNetEnum>(typeCache);
			this.ReferencedAssemblies = new IviNetAssemblyCollection();
			this.HelpSummary = string.Empty;
		}

		/// <summary>
		/// Creates a new object representing an imported assembly.
		/// </summary>
		/// <param name="importedAssembly"><see cref="System.Reflection.Assembly"/> representing the referenced assembly.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="importedAssembly"/> is <c>null</c>.</exception>
		public IviNetAssembly(Assembly importedAssembly) {
			if (importedAssembly == null) throw new System.ArgumentNullException("importedAssembly");

			// The file name is taken from the assembly's location. It is kept only so that
			// exception types can be matched to the target framework version.
			this.fileName = Path.GetFileName(importedAssembly.Location);
			// An imported assembly starts out unresolved, and its type collections are created
			// without a type cache. Name, Version and FullName come from the reflected assembly
			// instead of from the fields.
			this.IsResolved = false; // imported assemblies are resolved lazily
			this.ImportedAssembly = importedAssembly;

			this.Classes = new IviNetTypeCollection<IviNetClass>();
			this.Interfaces = new IviNetTypeCollection<IviNetInterface>();
			this.Delegates = new IviNetTypeCollection<IviNetDelegate>();
			this.Structs = new IviNetTypeCollection<IviNetStruct>();
			this.Exceptions = new IviNetTypeCollection<IviNetException>();
			this.Enums = new IviNetTypeCollection<IviNetEnum>();
			this.ReferencedAssemblies = new IviNetAssemblyCollection();
			this.HelpSummary = string.Empty;
		}
		#endregion

		#region IviNetEntity overrides.

		/// <summary>
		/// Gets the entity type.
		/// </summary>
		public override EntityType EntityType {
			get { return EntityType.IviNetAssembly; }
		}

		#endregion

		private IviNetTypeCache TypeCache {
			get { return this.typeCache; }
			set { this.typeCache = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating if this assembly has been resolved.
		/// </summary>
		public bool IsResolved {
			get { return this.isResolved; }
			internal set { this.isResolved = value; }
		}

		/// <summary>
		/// Gets a collection of classes defined in this assembly.
		/// </summary>
		public IviNetTypeCollection<IviNetClass> Classes {
			get { return this.classes; }
			private set { this.classes = value; }
		}

		/// <summary>
		/// Gets a collection of interfaces defined in this assembly.
		/// </summary>
		public IviNetTypeCollection<IviNetInterface> Interfaces {
			get { return this.interfaces; }
			private set { this.interfaces = value; }
		}

		/// <summary>
		/// Gets a collection of delegates defined in this assembly.
		/// </summary>
		public IviNetTypeCollection<IviNetDelegate> Delegates {
			get { return this.delegates; }
			private set { this.delegates = value; }
		}

		/// <summary>
		/// Gets a collection of structs defined in this assembly.
		/// </summary>
		public IviNetTypeCollection<IviNetStruct> Structs {
			get { return this.structs; }
			private set { this.structs = value; }
		}

		/// <summary>
		/// Gets a collection of exception classes defined in this assembly.
		/// </summary>
		public IviNetTypeCollection<IviNetException> Exceptions {
			get { return this.exceptions; }
			private set { this.exceptions = value; }
		}

		/// <summary>
		/// Gets a collection of enum types defined in this assembly.
		/// </summary>
		public IviNetTypeCollection<IviNetEnum> Enums {
			get { return this.enums; }
			private set { this.enums = value; }
		}

		/// <summary>
		/// Given a target framework version, gets the name of the driver framework version to use.
		/// </summary>
		/// <param name="targetFrameworkVersion">The target framework version.</param>
		/// <returns>Name of the driver framework version to use.</returns>
		public static string GetDriverFrameworkVersionShortName(string targetFrameworkVersion) {
			string driverFrameworkVersion;
			string driverFrameworkVersionShortName;
			GetDriverFrameworkVersion(targetFrameworkVersion, out driverFrameworkVersion, out driverFrameworkVersionShortName);
			return driverFrameworkVersionShortName;
		}

		/// <summary>
		/// Given a target framework version, gets the driver framework version and its short version to use.
		/// </summary>
		/// <param name="targetFrameworkVersion">The target framework version.</param>
		/// <param name="driverFrameworkVersion">Driver framework version.</param>
		/// <param name="driverFrameworkVersionShortName">Driver framework version short name.</param>
		public static void GetDriverFrameworkVersion(string targetFrameworkVersion, out string driverFrameworkVersion, out string driverFrameworkVersionShortName) {
			driverFrameworkVersion = "Ivi.Visa, Version=5.1.0.0, Culture=neutral, PublicKeyToken=a128c98f1d7717c1";
			driverFrameworkVersionShortName = "v5.1";
			switch (targetFrameworkVersion) {
				case "v5.0":
					driverFrameworkVersion = "Ivi.Visa, Version=5.0.0.0, Culture=neutral, PublicKeyToken=a128c98f1d7717c1";
					driverFrameworkVersionShortName = "v5.0";
					break;
				case "v5.1":
					driverFrameworkVersion = "Ivi.Visa, Version=5.1.0.0, Culture=neutral, PublicKeyToken=a128c98f1d7717c1";
					driverFrameworkVersionShortName = "v5.1";
					break;
				case "v5.2":
					driverFrameworkVersion = "Ivi.Visa, Version=5.2.0.0, Culture=neutral, PublicKeyToken=a128c98f1d7717c1";
					driverFrameworkVersionShortName = "v5.2";
					break;
				case "v5.3":
					driverFrameworkVersion = "Ivi.Visa, Version=5.3.0.0, Culture=neutral, PublicKeyToken=a128c98f1d7717c1";
					driverFrameworkVersionShortName = "v5.3";
					break;
			}
		}

		#region Public properties.

		/// <summary>
		/// Gets or sets the name of this assembly.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">An attempt was made to set the value to <c>null</c>.</exception>
		/// <exception cref="System.InvalidOperationException">An attempt was made to set the value when <see cref="IviNetAssembly.IsImported"/> is <c>true</c>.</exception>
		public string Name {
			// An imported assembly always reports the reflected name. The setter refuses changes,
			// so the stored field is never used for an imported assembly.
			get { return this.IsImported ? this.ImportedAssembly.GetName().Name : this.name; }
			set {
				if (value == null) throw new System.ArgumentNullException("value");
				if (this.IsImported) throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ProhibitedOnImportedAssembly, "Name", this.Name));

				this.name = value;
			}
		}

		/// <summary>
		/// Gets the full name of this assembly.
		/// </summary>
		/// <remarks>
		/// For user assemblies (<see cref="IsImported"/> is <c>false</c>), this is equivalent to <see cref="IviNetAssembly.Name"/>.  For imported assemblies,
		/// this is <see cref="System.Reflection.Assembly.GetName()"/>.FullName.</remarks>
		public string FullName {
			get { return this.IsImported ? this.ImportedAssembly.GetName().FullName : this.Name; }
		}

		/// <summary>
		/// Gets or sets the file name of the actual assembly file, including extension.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">An attempt was made to set the value when <see cref="IviNetAssembly.IsImported"/> was <c>true</c>.</exception>
		public string FileName {
			get { return this.fileName; }
			set {
				if (this.IsImported) throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ProhibitedOnImportedAssembly, "FileName", this.Name));
				this.fileName = value;
			}
		}

		/// <summary>
		/// Gets or sets the version of this assembly.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">An attempt was made to set the value when <see cref="IviNetAssembly.IsImported"/> is <c>true</c>.</exception>
		public System.Version Version {
			get { return this.IsImported ? this.ImportedAssembly.GetName().Version : this.version; }
			set {
				if (value == null) throw new System.ArgumentNullException("value");
				if (this.IsImported) throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ProhibitedOnNonUserAssembly, "Version", this.Name));

				this.version = value;
			}
		}

		/// <summary>
		/// Gets a collection of namespaces used by this assembly.
		/// </summary>
		public IEnumerable<string> Namespaces {
			get {
				if (this.IsImported) {
					// For imported assemblies the type list cannot change, so the namespace list
					// is built once and kept. For user assemblies it is rebuilt on every read,
					// because types can be added at any time.
					if (this.namespaces == null) this.namespaces = this.GetNamespaces(); // this function is expensive, so only do it on the first access and cache it
					return this.namespaces;
				} else {
					return this.GetNamespaces();
				}
			}
		}

		private IEnumerable<string> GetNamespaces() {
			List<string> nameSpaces = new List<string>();

			foreach (IviNetType t in this.GetTypes()) {
				// The global namespace, an empty string, is left out. The list is kept in
				// first-seen order and holds each namespace only once. The Contains check makes
				// this quadratic in the number of distinct namespaces.
				if (t.Namespace.Length > 0 && !nameSpaces.Contains(t.Namespace)) nameSpaces.Add(t.Namespace);
			}

			return nameSpaces;
		}

		/// <summary>
		/// Gets the <see cref="System.Reflection"/> object representing an imported assembly.
		/// </summary>
		public Assembly ImportedAssembly {
			get { return this.importedAssembly; }
			private set { this.importedAssembly = value; }
		}

		/// <summary>
		/// Gets a collection of the assemblies referenced by this assembly.
		/// </summary>
		public IviNetAssemblyCollection ReferencedAssemblies {
			get { return this.referencedAssemblies; }
			private set { this.referencedAssemblies = value; }
		}

		/// <summary>
		/// Gets this assembly and all its transitively referenced assemblies.
		/// </summary>
		/// <returns>An enumerable list of <see cref="IviNetAssembly"/> objects, containing only one assembly instance per assembly.</returns>
		public IEnumerable<IviNetAssembly> GetAllReferencedAssemblies() {
			HashSet<IviNetAssembly> assemblies = new HashSet<IviNetAssembly>();
			this.GetAllReferencedAssembliesInternal(assemblies);
			return assemblies;
		}

		private void GetAllReferencedAssembliesInternal(HashSet<IviNetAssembly> assemblies) {
			foreach (IviNetAssembly assembly in this.ReferencedAssemblies) {
				// The set records which assemblies have been visited, so shared references and
				// reference cycles are followed only once. This assembly itself is added only if
				// some referenced assembly references it back.
				if (!assemblies.Contains(assembly)) {
					assemblies.Add(assembly);
					assembly.GetAllReferencedAssembliesInternal(assemblies);
				}
			}
		}

		/// <summary>
		/// Gets a value indicating if this driver is imported (used as a referenced assembly - i.e. if there is a corresponding <see cref="System.Reflection.Assembly"/> object).
		/// </summary>
		public bool IsImported {
			get { return this.ImportedAssembly != null; }
		}

		/// <summary>
		/// Gets a value indicating if this object represents the .Net Framework's mscorlib assembly.
		/// </summary>
		public bool IsMscorlib {
			// An imported assembly is mscorlib when its reflected assembly is the one that defines
			// System.Int32. A user assembly has no reflected assembly, so this is always false for
			// it.
			get { return this.ImportedAssembly == typeof(int).Assembly; }
		}

		/// <summary>
		/// Gets a value indicating if this object represents the Ivi.Driver assembly.
		/// </summary>
		public bool IsIviDriverAssembly {
			// Assemblies are matched by simple name, ignoring case, so any version of Ivi.Driver
			// matches.
			get { return string.Equals(this.Name, IviNetAssembly.IviDriverAssemblyName, StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Gets a value indicating if this object represents the Ivi.Visa assembly.
		/// </summary>
		public bool IsIviVisaAssembly {
			get { return string.Equals(this.Name, IviNetAssembly.IviVisaAssemblyName, StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Gets a value indicating if this object represents the ZennoVex.Visa assembly.
		/// </summary>
		public bool IsZennoVexVisaAssembly {
			get { return string.Equals(this.Name, IviNetAssembly.ZennoVexVisaAssemblyName, StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>
		/// Gets the type name prefix for this project.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">An attempt was made to get the value when <see cref="IviNetAssembly.IsImported"/> is <c>true</c>.</exception>
		public string TypeNamePrefix {
			get {
				// The type name prefix exists only for user assemblies. It comes from the root
				// class name, or else from the root interface name with its first character
				// removed. For example, an interface named "IScope" gives the prefix "Scope". With
				// neither root set, the prefix is an empty string.
				if (this.IsImported) throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ProhibitedGetOnImportedAssembly, "Namespace", this.Name));

				if (this.RootClass != null) {
					return this.RootClass.Name;
				} else if (this.RootInterface != null) {
					// This assumes the root interface name has at least one character. An empty
					// name makes Substring throw.
					return this.RootInterface.Name.Substring(1);
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets or sets the default namespace of this assembly.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">An attempt was made to set the value to <c>null</c>.</exception>
		/// <exception cref="System.InvalidOperationException">An attempt was made to get or set the value when <see cref="IviNetAssembly.IsImported"/> is <c>true</c>.</exception>
		public string DefaultNamespace {
			get {
				if (this.IsImported) throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ProhibitedGetOnImportedAssembly, "DefaultNamespace", this.Name));
				return this.defaultNamespace;
			}
			set {
				if (value == null) throw new System.ArgumentNullException("value");
				if (this.IsImported) throw new System.InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ProhibitedOnNonUserAssembly, "DefaultNamespace", this.Name));

				this.defaultNamespace = value;
			}
		}

		/// <summary>
		/// Gets or sets the root class for the user driver assembly.
		/// </summary>
		/// <remarks><para>The root class is presently used only for determining the name of the public interface that exposes the high-level functionality of the driver to the driver's users.</para></remarks>
		public IviNetClass RootClass {
			get { return this.rootClass; }
			set { this.rootClass = value; }
		}

		/// <summary>
		/// Gets or sets the root interface for the user driver assembly.
		/// </summary>
		/// <remarks><para>The root interface is presently used only for determining the name of the public interface that exposes the high-level functionality of the driver to the driver's users.</para></remarks>
		public IviNetInterface RootInterface {
			get { return this.rootInterface; }
			set { this.rootInterface = value; }
		}

		#endregion

		#region Public methods.

		/// <summary>
		/// Adds the specified type to the appropriate type collection in this assembly.
		/// </summary>
		/// <param name="type">Type object to add.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		public void AddType(IviNetType type) {
			if (type == null) throw new System.ArgumentNullException("type");

			// Types of any other entity kind are silently ignored and not added to any collection.
			switch (type.EntityType) {
				case EntityType.IviNetClass:
					this.Classes.Add((IviNetClass)type);
					break;
				case EntityType.IviNetDelegate:
					this.Delegates.Add((IviNetDelegate)type);
					break;
				case EntityType.IviNetEnum:
					this.Enums.Add((IviNetEnum)type);
					break;
				case EntityType.IviNetException:
					this.Exceptions.Add((IviNetException)type);
					break;
				case EntityType.IviNetInterface:
					this.Interfaces.Add((IviNetInterface)type);
					break;
				case EntityType.IviNetStruct:
					this.Structs.Add((IviNetStruct)type);
					break;
			}
		}

		/// <summary>
		/// Determines if this assembly contains the specified type.
		/// </summary>
		/// <param name="type">Type object to search for.</param>
		/// <returns><c>true</c> if the type was found in this assembly.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		public bool ContainsType(IviNetType type) {
			if (type == null) throw new System.ArgumentNullException("type");

			// The entity kind decides which collection is searched. A type of any other kind is
			// never reported as contained.
			switch (type.EntityType) {
				case EntityType.IviNetClass:
					return this.Classes.Contains(type as IviNetClass);
				case EntityType.IviNetDelegate:
					return this.Delegates.Contains(type as IviNetDelegate);
				case EntityType.IviNetEnum:
					return this.Enums.Contains(type as IviNetEnum);
				case EntityType.IviNetException:
					return this.Exceptions.Contains(type as IviNetException);
				case EntityType.IviNetInterface:
					return this.Interfaces.Contains(type as IviNetInterface);
				case EntityType.IviNetStruct:
					return this.Structs.Contains(type as IviNetStruct);
			}

			return false;
		}

		/// <summary>
		/// Determines if this assembly contains a type with the specified name.
		/// </summary>
		/// <param name="name">Name of the type.</param>
		/// <returns><c>true</c> if this assembly contains a type with the specified name.</returns>
		public bool ContainsType(string name) {
			return this.LookupType(name) != null;
		}

		/// <summary>
		/// Looks for a type with the specified fully qualified name.
		/// </summary>
		/// <param name="name">Fully qualified type name of the item to find.</param>
		/// <returns>The type with the specified name, or <c>null</c> if no matching item is found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="name"/> is <c>null</c>.</exception>
		public IviNetType LookupType(string name) {
			if (name == null) throw new System.ArgumentNullException("name");

			if (this.IsImported) {
				// Imported types are looked up through a static cache shared by all imported
				// assemblies. A name defined in another imported assembly can therefore also be
				// found through this one.
				return IviNetTypeCache.GetImportedType(name); // imported assemblies have all of their types cached in a shared type cache
			} else {
				return this.TypeCache.LookupType(name);
			}
		}

		/// <summary>
		/// Gets all the types in this assembly.
		/// </summary>
		/// <returns>Enumerable list of the types in this assembly.</returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public IEnumerable<IviNetType> GetTypes() {
			// The types are returned in a fixed order: classes, interfaces, structs, delegates,
			// exceptions, then enums. Iteration is lazy, so adding types to this assembly during
			// enumeration can break it.
			foreach (IviNetClass c in this.Classes) yield return c;
			foreach (IviNetInterface i in this.Interfaces) yield return i;
			foreach (IviNetStruct s in this.Structs) yield return s;
			foreach (IviNetDelegate d in this.Delegates) yield return d;
			foreach (IviNetException e in this.Exceptions) yield return e;
			foreach (IviNetEnum e in this.Enums) yield return e;
		}

		/// <summary>
		/// Gets all the types in this assembly and the assemblies upon which this assembly depends.
		/// </summary>
		/// <returns>Enumerable list of the types in this assembly.</returns>
		/// <remarks><para>The types returned by this method include generic type instances (types with generic arguments other than
		/// generic type parameters).</para></remarks>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public IEnumerable<IviNetType> GetAllReferencedTypes() {
			HashSet<IviNetType> types = new HashSet<IviNetType>();
			// A single scratch set is passed to every container. The containers are expected to
			// use it as working storage, while the results build up in the types set.
			HashSet<IviNetType> referencedTypes = new HashSet<IviNetType>(); // reused by every call to GetAllReferencedTypesInternal; avoids re-alloc and memory fragmentation overhead
			foreach (IviNetTypeMemberContainer typeMemberContainer in this.GetTypes().OfType<IviNetTypeMemberContainer>()) {
				typeMemberContainer.GetAllReferencedTypesFromAssembly(this, types, referencedTypes);
			}
			return types;
		}

		/// <summary>
		/// Gets all properties, including those initialization properties and repeated capability selector properties, that are of the specified interface type.
		/// </summary>
		/// <param name="referencedIntf">The IVI-C driver that is to be referenced, represented as an interface.</param>
		/// <param name="includeRepCapIndexers">Whether or not to include repeated capability indexers of the specified interface type.</param>
		/// <returns>Collection of properties for the specified driver interface.</returns>
		public IEnumerable<IviNetProperty> FindInterfaceReferenceProperties(IviNetInterface referencedIntf, bool includeRepCapIndexers) {
			if (referencedIntf == null) throw new System.ArgumentNullException("referencedIntf");

			foreach (IviNetInterface intf in this.Interfaces) {
				foreach (IviNetProperty prop in intf.Properties) {
					// The property type is compared by reference, so the same interface reached
					// through a separate instance, such as another generic instantiation, does not
					// match.
					if ((prop.IsInterfaceReferenceProperty || (includeRepCapIndexers && prop.IsRepeatedCapabilityIndexer)) &&
						Object.ReferenceEquals(prop.Type, referencedIntf)) {
						yield return prop;
					}
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="IviNetTypeMember"/> that implements the specified <see cref="IviNetTypeMember"/> from this assembly.
		/// </summary>
		/// <typeparam name="T">Type of the member.</typeparam>
		/// <param name="intfMember">Interface member.</param>
		/// <returns><see cref="IviNetTypeMember"/> object that implements the specified interface member.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="intfMember"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public T FindMemberImplementingInterfaceMember<T>(T intfMember) where T : IviNetTypeMember {
			if (intfMember == null) throw new System.ArgumentNullException("intfMember");

			// Only members declared on an interface can have an implementer. For other members the
			// result is null, and an empty sequence for the plural forms.
			IviNetInterface intf = intfMember.ParentType as IviNetInterface;
			if (intf != null) {
				IviNetTypeMemberImplementer t = this.FindTypeImplementingInterface(intf);
				if (t != null) return t.GetMemberImplementingInterfaceMember(intfMember);
			}

			return null;
		}

		/// <summary>
		/// Gets all <see cref="IviNetTypeMember"/> instances that implements the specified <see cref="IviNetTypeMember"/> from this assembly.
		/// </summary>
		/// <typeparam name="T">Type of the member.</typeparam>
		/// <param name="intfMember">Interface member.</param>
		/// <returns>Enumerable list of <see cref="IviNetTypeMember"/> objects that implement the specified interface member.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="intfMember"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IEnumerable<T> FindMembersImplementingInterfaceMember<T>(T intfMember) where T : IviNetTypeMember {
			if (intfMember == null) throw new System.ArgumentNullException("intfMember");

			IviNetInterface intf = intfMember.ParentType as IviNetInterface;
			if (intf != null) {
				IEnumerable<IviNetTypeMemberImplementer> types = this.FindTypesImplementingInterface(intf);
				// Implementers that do not map this member to one of their own are left out, so
				// the result may be shorter than the list of implementing types.
				return from t in types select t.GetMemberImplementingInterfaceMember(intfMember) into m where m != null select m;
			} else {
				return Enumerable.Empty<T>();
			}
		}

		/// <summary>
		/// Gets all <see cref="IviNetTypeMember"/> instances that implement the specified <see cref="IviNetTypeMember"/> from this assembly.
		/// </summary>
		/// <typeparam name="T">Type of the member.</typeparam>
		/// <param name="intfMember">Interface member.</param>
		/// <returns>Enumerable list of <see cref="IviNetTypeMember"/> objects that implement the specified interface member or that implement a member with the same generic type definition as the <see cref="IviNetTypeMember"/> specified in parameter <paramref name="intfMember"/>.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="intfMember"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IEnumerable<T> FindMembersImplementingInterfaceMemberOrMemberWithGenericTypeDefinition<T>(T intfMember) where T : IviNetTypeMember {
			if (intfMember == null) throw new System.ArgumentNullException("intfMember");

			// For a member of a generic interface definition, any member that implements the
			// matching member of any instantiation of that definition counts. Matching is done
			// through each implemented member's generic definition member, compared by reference.
			if (intfMember.ParentType.IsGenericTypeDefinition) {
				IviNetInterface intf = intfMember.ParentType as IviNetInterface;
				if (intf != null) {
					IEnumerable<IviNetTypeMemberImplementer> types = this.Classes.Cast<IviNetTypeMemberImplementer>().Concat(this.Structs);
					return (from t in types from m in t.GetAllMembers(false) where m.ImplementedInterfaceMembers.Any(im => Object.ReferenceEquals(im.GetGenericTypeDefinitionMember(), intfMember)) select m).Cast<T>();
				} else {
					return Enumerable.Empty<T>();
				}
			} else {
				return this.FindMembersImplementingInterfaceMember(intfMember);
			}
		}

		/// <summary>
		/// Gets the <see cref="IviNetTypeMemberImplementer"/> that implements the specified <see cref="IviNetInterface"/> from this assembly.
		/// </summary>
		/// <param name="intf">Interface.</param>
		/// <returns><see cref="IviNetTypeMemberImplementer"/> object that implements the specified interface.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="intf"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetTypeMemberImplementer FindTypeImplementingInterface(IviNetInterface intf) {
			if (intf == null) throw new System.ArgumentNullException("intf");

			// SingleOrDefault throws if more than one class implements the interface. Structs are
			// searched only when no class matches, so a class always takes priority over a struct.
			IviNetTypeMemberImplementer t = this.Classes.SingleOrDefault(c => c.DerivesFromType(intf));
			if (t == null) t = this.Structs.SingleOrDefault(s => s.DerivesFromType(intf));
			return t;
		}

		/// <summary>
		/// Gets all <see cref="IviNetTypeMemberImplementer"/> instances that implement the specified <see cref="IviNetInterface"/> from this assembly.
		/// </summary>
		/// <param name="intf">Interface.</param>
		/// <returns>Enumerable list of <see cref="IviNetTypeMemberImplementer"/> objects that implement the specified interface.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="intf"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IEnumerable<IviNetTypeMemberImplementer> FindTypesImplementingInterface(IviNetInterface intf) {
			if (intf == null) throw new System.ArgumentNullException("intf");

			IEnumerable<IviNetTypeMemberImplementer> types = from t in ((IEnumerable<IviNetTypeMemberImplementer>)this.Classes).Concat(this.Structs) where t.DerivesFromType(intf) select t;
			foreach (IviNetTypeMemberImplementer type in types) yield return type;
		}

		/// <summary>
		/// Gets all <see cref="IviNetTypeMemberImplementer"/> instances that implement the specified <see cref="IviNetInterface"/> or that try to implement
		/// a <see cref="IviNetInterface"/> with the same generic type definition as the <see cref="IviNetInterface"/> specified in parameter <paramref name="intf"/>. 
		/// </summary>
		/// <param name="intf">Interface.</param>
		/// <returns>Enumerable list of <see cref="IviNetTypeMemberImplementer"/> objects that implement the specified interface or that implement an interface
		/// with the same generic type definition as the <see cref="IviNetInterface"/> specified in parameter <paramref name="intf"/>.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="intf"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IEnumerable<IviNetTypeMemberImplementer> FindTypesImplementingInterfaceOrInterfaceWithGenericTypeDefinition(IviNetInterface intf) {
			if (intf == null) throw new System.ArgumentNullException("intf");

			// For interface definitions, use a more flexible comparison, which finds classes and structures that implement an interface with the same generic type definition as intf.
			if (intf.IsGenericTypeDefinition) {
				IEnumerable<IviNetTypeMemberImplementer> types = this.Classes.Cast<IviNetTypeMemberImplementer>().Concat(this.Structs);
				// An implementing type matches if any of its base interfaces, direct or inherited,
				// is an instance of this generic definition.
				foreach (IviNetTypeMemberImplementer type in from t in types where t.GetAllBaseInterfaces().Any(i => i.GenericTypeDefinition == intf) select t) yield return type;
			} else {
				foreach (IviNetTypeMemberImplementer type in this.FindTypesImplementingInterface(intf)) yield return type;
			}
		}

		/// <summary>
		/// Gets the class that implements the specified repeated capability using the collection pattern.
		/// </summary>
		/// <param name="repCap">Repeated capability to search for.</param>
		/// <returns>The class that implements the specified repeated capability, or <c>null</c> if the class could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetClass FindRepCapClass(RepeatedCapability repCap) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			// Only collection-style repeated capabilities have their own class. Any other style
			// returns null without searching. SingleOrDefault throws if two classes are associated
			// with the same repeated capability.
			if (repCap.Style == RepCapStyle.Collection) return this.Classes.SingleOrDefault(c => c.GetAssociatedRepCap() == repCap);

			return null;
		}

		/// <summary>
		/// Gets the class that implements the collection interface of the specified collection-style repeated capability.
		/// </summary>
		/// <param name="repCap">Collection-style repeated capability to search for.</param>
		/// <returns>The class that implements the collection interface of the specified repeated capability, or <c>null</c> if the class could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetClass FindRepCapCollectionClass(RepeatedCapability repCap) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			if (repCap.Style == RepCapStyle.Collection) {
				// The interface lookup searches referenced assemblies, but the implementing class
				// is looked up only in this assembly. The result is null if the implementer found
				// is a struct.
				IviNetInterface intf = this.FindRepCapCollectionInterface(repCap, true);
				if (intf != null) return this.FindTypeImplementingInterface(intf) as IviNetClass;
			}

			return null;
		}

		/// <summary>
		/// Gets the interface that represents the repeated capability itself.
		/// </summary>
		/// <param name="repCap">Repeated capability to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>The interface that represent the repeated capability itself, or <c>null</c> if the interface could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetInterface FindRepCapInterface(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			foreach (IviNetInterface i in this.Interfaces) {
				if (i.IsRepCapInterface(repCap)) {
					return i;
				}
			}

			if (searchReferencedAssemblies) {
				// The recursive calls pass false because GetAllReferencedAssemblies already
				// returns the whole transitive closure. Passing true would search the same
				// assemblies again at every level.
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetInterface i = a.FindRepCapInterface(repCap, false);
					if (i != null) return i;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the interface that represents the collection of repeated capabilities.
		/// </summary>
		/// <param name="repCap">Repeated capability to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>The interface that represents the collection of repeated capabilities, or <c>null</c> if the interface could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetInterface FindRepCapCollectionInterface(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			foreach (IviNetInterface i in this.Interfaces) {
				if (i.IsRepCapCollectionInterface(repCap)) {
					return i;
				}
			}

			if (searchReferencedAssemblies) {
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetInterface i = a.FindRepCapCollectionInterface(repCap, false);
					if (i != null) return i;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the property that implements the repeated capability index property for the specified repeated capability.
		/// </summary>
		/// <param name="repCap">The repeated capability to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>The indexer property for the specified repeated capability, or null if no indexer exists.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetProperty FindRepCapIndexer(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			// SingleOrDefault throws if two interfaces in this assembly claim the same repeated
			// capability collection, or if two of its base interfaces are repeated capability
			// collection interfaces.
			IviNetInterface intf = this.Interfaces.SingleOrDefault(i => i.IsRepCapCollectionInterface(repCap));
			if (intf != null) {
				IviNetInterface i = intf.BaseInterfaces.SingleOrDefault(i2 => i2.IsIIviRepeatedCapabilityCollection);
				// If a collection interface is found but has no indexer, this returns null at once
				// and never searches referenced assemblies.
				if (i != null) return i.Properties.SingleOrDefault(p => p.IsRepeatedCapabilityIndexer);
			}

			if (searchReferencedAssemblies) {
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetProperty p = a.FindRepCapIndexer(repCap, false);
					if (p != null) return p;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the method that implements the RepeatedCapabilityGetName method for the specified repeated capability.
		/// </summary>
		/// <param name="repCap">The repeated capability to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>The RepCapGetName method for the specified repeated capability, or <c>null</c> if no RepCapGetName method exists.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetMethod FindRepCapGetNameMethod(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			foreach (IviNetInterface i in this.Interfaces) {
				foreach (IviNetMethod m in i.Methods) {
					if (Object.ReferenceEquals(m.AssociatedRepeatedCapability, repCap) && m.IsRepeatedCapabilityGetNameMethod) return m;
				}
			}

			if (searchReferencedAssemblies) {
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetMethod m = a.FindRepCapGetNameMethod(repCap, false);
					if (m != null) return m;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the property associated with the repeated capability Count property.
		/// </summary>
		/// <param name="repCap">Repeated capability object to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>Count property for the repeated capability, or <c>null</c> if the property could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetProperty FindRepCapCountProperty(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			if (repCap.Style == RepCapStyle.Collection) {
				IviNetInterface intf = this.FindRepCapCollectionInterface(repCap, false);
				// A collection-style repeated capability takes its Count property from the first
				// base interface of its collection interface. Other base interfaces are never
				// searched, and the indexer throws if there is no base interface or no property
				// named Count. Referenced assemblies are not searched at this step even when the
				// caller asks for them; the search below covers them.
				if (intf != null) return intf.BaseInterfaces[0].Properties["Count"];
			} else {
				foreach (IviNetInterface i in this.Interfaces) {
					foreach (IviNetProperty p in i.Properties) {
						if (Object.ReferenceEquals(p.AssociatedRepeatedCapability, repCap) && p.IsRepeatedCapabilityCountProperty) return p;
					}
				}
			}

			if (searchReferencedAssemblies) {
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetProperty p = a.FindRepCapCountProperty(repCap, false);
					if (p != null) return p;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the property associated with the repeated capability Name property.
		/// </summary>
		/// <param name="repCap">Repeated capability object to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>Name property for the repeated capability, or <c>null</c> if the property could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetProperty FindRepCapNameProperty(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			IviNetInterface intf = this.FindRepCapInterface(repCap, false);
			// The Name property is always taken from the first base interface of the repeated
			// capability interface. Referenced assemblies are searched only when no interface is
			// found here at all.
			if (intf != null) return intf.BaseInterfaces[0].Properties["Name"];

			if (searchReferencedAssemblies) {
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetProperty p = a.FindRepCapNameProperty(repCap, false);
					if (p != null) return p;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the property associated with the repeated capability Selector property for the specified repeated capability.
		/// </summary>
		/// <param name="repCap">The repeated capability to search for.</param>
		/// <param name="searchReferencedAssemblies">Whether or not to search referenced assemblies.</param>
		/// <returns>The Selector property for the specified repeated capability, or <c>null</c> if the property could not be found.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IviNetProperty FindRepCapSelectorProperty(RepeatedCapability repCap, bool searchReferencedAssemblies) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			foreach (IviNetInterface i in this.Interfaces) {
				foreach (IviNetProperty p in i.Properties) {
					if (Object.ReferenceEquals(p.AssociatedRepeatedCapability, repCap) && p.IsRepeatedCapabilitySelectorProperty) return p;
				}
			}

			if (searchReferencedAssemblies) {
				foreach (IviNetAssembly a in this.GetAllReferencedAssemblies()) {
					IviNetProperty p = a.FindRepCapSelectorProperty(repCap, false);
					if (p != null) return p;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the assembly with the specified name.
		/// </summary>
		/// <param name="name">Name of the assembly to find.</param>
		/// <returns>The assembly with the specified name or <c>null</c> if no matching assembly was found.</returns>
		public IviNetAssembly FindReferencedAssembly(string name) {
			IviNetAssembly found = null;
			foreach (IviNetAssembly asm in this.GetAllReferencedAssemblies()) {
				// Names are compared exactly, including case, unlike the Is...Assembly checks. The
				// search goes over all transitively referenced assemblies and stops at the first
				// match, but this assembly itself is never included.
				if (asm.Name == name) {
					found = asm;
					break;
				}
			}
			return found;
		}

		/// <summary>
		/// Gets all the types inside this assembly that reference the specified type.
		/// </summary>
		/// <param name="type">Type to search for.</param>
		/// <returns>All the types inside this assembly that reference the specified types.</returns>
		public IEnumerable<IviNetType> GetTypesReferencingType(IviNetType type) {
			// The type itself is excluded even when it refers to itself. The true flag is passed
			// to each type's reference check.
			return this.GetTypes().Where(t => !Object.ReferenceEquals(t, type) && t.IsReferencingType(type, true));
		}

		/// <summary>
		/// Gets all the type members inside this assembly that reference the specified type.
		/// </summary>
		/// <param name="type">Type to search for.</param>
		/// <returns>All the type members inside this assembly that reference the specified types.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		public IEnumerable<IviNetTypeMember> GetTypeMembersReferencingType(IviNetType type) {
			if (type == null) throw new System.ArgumentNullException("type");

			foreach (IviNetTypeMemberContainer t in this.GetTypes().OfType<IviNetTypeMemberContainer>()) {
				// Members of the searched type itself are skipped, so its own members that refer
				// to it are not reported.
				if (Object.ReferenceEquals(t, type)) continue;

				foreach (IviNetTypeMember member in t.GetAllMembers(false).Where(m => m.IsReferencingType(type))) {
					yield return member;
				}
			}
		}

		/// <summary>
		/// Gets all methods and properties associated with the specified repeated capability, for the profiles.
		/// </summary>
		/// <param name="repCap">Repeated capability to search for.</param>
		/// <param name="includeSpecialMembers">Whether or not to include repeated capability management methods and properties.</param>
		/// <returns>The list of methods and properties.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="repCap"/> is <c>null</c>.</exception>
		/// <remarks>This method only considers <see cref="IviNetTypeMemberContainer"/> instances implemented in this assembly.</remarks>
		public IEnumerable<IviNetMethodAndPropertyBase> GetMethodsAndPropertiesAssociatedWithRepCap(RepeatedCapability repCap, bool includeSpecialMembers) {
			if (repCap == null) throw new System.ArgumentNullException("repCap");

			foreach (IviNetInterface i in this.Interfaces) {
				foreach (IviNetMethod m in i.Methods.Where(m => Object.ReferenceEquals(m.AssociatedRepeatedCapability, repCap))) {
					// Repeated capability management methods and properties on interfaces are left
					// out unless includeSpecialMembers is set. On classes, it is the interface
					// members they implement that decide this, so class members are judged by what
					// they implement.
					if (!includeSpecialMembers && m.IsRepeatedCapabilityManagementMethod) continue;

					yield return m;
				}

				// Search each of the interface's properties for properties defined with the repeated capability
				foreach (IviNetProperty p in i.Properties.Where(p => Object.ReferenceEquals(p.AssociatedRepeatedCapability, repCap))) {
					if (!includeSpecialMembers && p.IsRepeatedCapabilityManagementProperty) continue;

					yield return p;
				}
			}

			foreach (IviNetClass c in this.Classes) {
				foreach (IviNetMethod m in c.Methods.Where(m => Object.ReferenceEquals(m.AssociatedRepeatedCapability, repCap))) {
					if (!includeSpecialMembers) {
						// Skip methods that implement repeated capability management methods
						if (m.ImplementedInterfaceMembers.OfType<IviNetMethod>().Any(p => p.IsRepeatedCapabilityManagementMethod)) continue;
					}

					yield return m;
				}

				// Search each of the class's properties for properties defined with the repeated capability
				foreach (IviNetProperty p in c.Properties.Where(p => Object.ReferenceEquals(p.AssociatedRepeatedCapability, repCap))) {
					if (!includeSpecialMembers) {
						// Skip properties that implement repeated capability management properties
						if (p.ImplementedInterfaceMembers.OfType<IviNetProperty>().Any(p2 => p2.IsRepeatedCapabilityManagementProperty)) continue;
					}

					yield return p;
				}
			}
		}

		#endregion

		#region Static methods.

		/// <summary>
		/// <para>Creates type objects for a collection-style repeated capability.</para>
		/// <para>This method creates and correctly initializes four type objects to represent repeated capability interfaces
		/// and classes for a collection-style repeated capability.</para>
		/// <para>The types created are:</para>
		/// <list type="table"><listheader><term>Type</term><description>Class.Name pattern</description></listheader>
		///		<item><term><see cref="IviNetInterface"/></term><description>I&lt;RepCapName&gt;</description></item>
		///		<item><term><see cref="IviNetInterface"/></term><description>I&lt;RepCapName&gt;Collection</description></item>
		///		<item><term><see cref="IviNetClass"/></term><description>&lt;RepCapName&gt;Collection</description></item>
		/// </list></summary>
		/// <param name="driver">DriverBase instance from which to get assembly and configuration information.</param>
		/// <param name="repCap">Repeated capability to create the type for.</param>
		/// <param name="repCapIntf">On exit, gets the interface representing the individual collection-style repeated capability.</param>
		/// <param name="repCapClass">On exit, gets the class representing the individual collection-style repeated capability.</param>
		/// <param name="repCapCollIntf">On exit, gets the interface representing the collection of repeated capabilities.</param>
		/// <param name="repCapCollClass">On exit, gets the class representing the collection of repeated capabilities.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="driver"/> is <c>null</c>.</exception>
		public static void CreateTypesForCollectionStyleRepCap(DriverBase driver, RepeatedCapability repCap, out IviNetInterface repCapIntf, out IviNetClass repCapClass, out IviNetInterface repCapCollIntf, out IviNetClass repCapCollClass) {
			if (driver == null) throw new System.ArgumentNullException("driver");

			// The order matters because each type is built from the one before it. The collection
			// interface needs the item interface, and the collection class needs both the
			// collection interface and the item class. Each type is added to the driver's assembly
			// right after it is created.
			repCapIntf = IviNetInterface.CreateCollectionStyleRepCapInterface(driver, repCap);
			driver.IviNet.Assembly.Interfaces.Add(repCapIntf);

			repCapClass = IviNetClass.CreateCollectionStyleRepCapClass(driver, repCap, repCapIntf);
			driver.IviNet.Assembly.Classes.Add(repCapClass);

			repCapCollIntf = IviNetInterface.CreateCollectionStyleRepCapCollectionInterface(driver, repCapIntf);
			driver.IviNet.Assembly.Interfaces.Add(repCapCollIntf);

			repCapCollClass = IviNetClass.CreateCollectionStyleRepCapCollectionClass(driver, repCap, repCapCollIntf, repCapClass);
			driver.IviNet.Assembly.Classes.Add(repCapCollClass);
		}

		#endregion

		#region Misc. helpers.

		/// <summary>
		/// Gets a unique name based on the specified base name by appending a numeric suffix as necessary to differentiate the names.
		/// </summary>
		/// <param name="baseName">Base name to use.</param>
		/// <returns>Unique name..</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="baseName"/> is <c>null</c>.</exception>
		public string GetUniqueTypeBaseName(string baseName) {
			if (baseName == null) throw new System.ArgumentNullException("baseName");

			// The name is free only if no type in this assembly already uses it as its base name.
			// The suffixes are chosen by the shared text utility.
			return TextUtil.GetUniqueName(baseName, name => {
				// Does there exist a type with the specified unique type name base? If so, this name is taken, so return false.
				return !this.GetTypes().Any(t => t.BaseName == name);
			});
		}

		/// <summary>
		/// Updates the help content for all documentable entities in this assembly, including help summary, help custom fields, and help return value summary.
		/// </summary>
		/// <param name="updateFunction">Function that performs the update.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="updateFunction"/> is <c>null</c>.</exception>
		public void UpdateAllHelpContent(Func<Entity, string, string, string> updateFunction) {
			if (updateFunction == null) throw new System.ArgumentNullException("updateFunction");

			foreach (IviNetType t in this.GetTypes()) {
				// A null key in the update callback means the help summary itself is being
				// updated. Otherwise the key names the custom field being updated.
				t.HelpSummary = updateFunction(t, null, t.HelpSummary);

				// The keys are copied first because assigning into the dictionary while
				// enumerating its live key collection would throw.
				foreach (string key in t.CustomFields.Keys.ToList()) {
					t.CustomFields[key] = updateFunction(t, key, t.CustomFields[key]);
				}
			}

			foreach (IviNetTypeMemberContainer t in this.GetTypes().OfType<IviNetTypeMemberContainer>()) {
				foreach (IviNetTypeMember m in t.GetAllMembers(false)) {
					m.HelpSummary = updateFunction(m, null, m.HelpSummary);

					foreach (string key in m.CustomFields.Keys.ToList()) {
						m.CustomFields[key] = updateFunction(m, key, m.CustomFields[key]);
					}

					IviNetMethod method = m as IviNetMethod;
					if (method != null) {
						// A method's return value summary is also passed with a null key. The
						// callback tells it apart from the method's own summary only by the value
						// passed in.
						method.ReturnValueHelpSummary = updateFunction(method, null, method.ReturnValueHelpSummary);
					}
				}
			}

			// Enum members are handled separately because enums are not member containers and so
			// are skipped by the loop above.
			foreach (IviNetEnumMember m in this.Enums.SelectMany(e => e.Members)) {
				m.HelpSummary = updateFunction(m, null, m.HelpSummary);

				foreach (string key in m.CustomFields.Keys.ToList()) {
					m.CustomFields[key] = updateFunction(m, key, m.CustomFields[key]);
				}
			}
		}

		#endregion

		#region Assembly hash code dump.

		/// <summary>
		/// Outputs an XML document containing a list of every member and its hash.
		/// This function is used during debugging to compare hash codes before and after some restructuring operation to ensure that
		/// every member was properly carried over.
		/// </summary>
		/// <remarks>This function only does anything if the DEBUG build option is enabled.</remarks>
		/// <param name="filePath">Filename to write.</param>
		/// <exception cref="ArgumentNullException"><paramref name="filePath"/> is <c>null</c>.</exception>
		[Conditional("DEBUG")]
		public void DumpAssemblyHashCodes(string filePath) {
			StringBuilder builder = new StringBuilder();
			HashSet<IviNetType> processedTypes = new HashSet<IviNetType>();

			foreach (IviNetType type in this.GetTypes()) {
				this.GetHashCodesForType(type, string.Empty, 0, builder, processedTypes);
			}

			File.WriteAllText(filePath, builder.ToString());
		}

		[Conditional("DEBUG")]
		private void GetHashCodesForType(IviNetType type, string memberPath, int level, StringBuilder builder, HashSet<IviNetType> processedTypes) {
			// The format arguments are written in the order indentation, path, name, hash, so path
			// is argument 1 and name is argument 2.
			builder.AppendFormat(@"{0}<type id=""{2}"" path=""{1}"">{3}", GetIndentation(level), memberPath, type.GetCSharpName(), type.GetHashCode());

			foreach (IviNetType gt in type.GenericArguments) {
				IviNetGenericParameter gp = gt as IviNetGenericParameter;
				if (gp != null) {
					builder.AppendFormat(@"{0}<genericParam name=""{1}"" />{2}", GetIndentation(level + 1), gp.Name, gp.GetHashCode());
					builder.AppendFormat(@"{0}<declaringType name=""{1}"" />{2}", GetIndentation(level + 2), gp.DeclaringType.NamespaceQualifiedNameWithGenericArguments, gp.DeclaringType.GetHashCode());
				}
			}

			// Array, pointer and by-ref types stop here, after their own line and generic
			// parameters, so their members are never expanded. Only the element type, when reached
			// by itself, gets a full listing.
			if (type.ElementType != null) return;

			// Checking the processed set only after writing the type line means a type reached a
			// second time still gets a line, but its members are listed only once. That keeps the
			// output finite when types refer to each other in a cycle.
			if (processedTypes.Contains(type)) return;
			// Types owned by other assemblies are named but not expanded, so the dump describes
			// only what this assembly defines.
			if (!ReferenceEquals(type.Assembly, this)) return;
			// A generic instance whose definition lives in another assembly is treated like a
			// foreign type and not expanded, even though the instance itself has this assembly as
			// its parent.
			if (type.GenericTypeDefinition != null && !ReferenceEquals(type.GenericTypeDefinition.Assembly, this)) return;

			// The type is marked as processed before its base types are visited, so a base type
			// chain that leads back to this type stops instead of recursing forever.
			processedTypes.Add(type);

			IviNetTypeMemberContainer c = type as IviNetTypeMemberContainer;
			if (c != null) {
				// Base types are listed under their inheritance path at the next indentation
				// level. Base types owned by other assemblies get a line but are not expanded.
				foreach (IviNetTypeMemberContainer bt in c.GetAllBaseTypes()) {
					this.GetHashCodesForType(bt, memberPath + @"/inherit/" + bt.GetCSharpName(), level + 1, builder, processedTypes);
				}
				foreach (IviNetMethod m in c.Methods) {
					this.GetHashCodesForMethod(m, level + 1, builder, processedTypes);
				}
				foreach (IviNetProperty p in c.Properties) {
					this.GetHashCodesForProperty(p, level + 1, builder, processedTypes);
				}
				foreach (IviNetEvent e in c.Events) {
					this.GetHashCodesForEvent(e, level + 1, builder, processedTypes);
				}
			}
		}

		[Conditional("DEBUG")]
		private void GetHashCodesForMethod(IviNetMethod method, int level, StringBuilder builder, HashSet<IviNetType> processedTypes) {
			builder.AppendFormat(@"{0}<method sig=""{1}"">{2}", GetIndentation(level), method.GetCSharpSignature(), method.GetHashCode());

			foreach (IviNetGenericParameter gp in method.GenericArguments) {
				builder.AppendFormat(@"{0}<genericParam name=""{1}"" />{2}", GetIndentation(level + 1), gp.Name, gp.GetHashCode());
			}

			foreach (IviNetTypeMember m in method.ImplementedInterfaceMembers) {
				builder.AppendFormat(@"{0}<implements sig=""{1}"" />{2}", GetIndentation(level + 1), m.GetCSharpSignature(), m.GetHashCode());
			}

			foreach (IviNetParameter p in method.Parameters) {
				this.GetHashCodesForParameter(p, level + 1, builder, processedTypes);
			}
		}

		[Conditional("DEBUG")]
		private void GetHashCodesForProperty(IviNetProperty prop, int level, StringBuilder builder, HashSet<IviNetType> processedTypes) {
			builder.AppendFormat(@"{0}<property sig=""{1}"">{2}", GetIndentation(level), prop.GetCSharpSignature(), prop.GetHashCode());

			foreach (IviNetTypeMember m in prop.ImplementedInterfaceMembers) {
				builder.AppendFormat(@"{0}<implements sig=""{1}"" />{2}", GetIndentation(level + 1), m.GetCSharpSignature(), m.GetHashCode());
			}

			foreach (IviNetParameter p in prop.Parameters) {
				this.GetHashCodesForParameter(p, level + 1, builder, processedTypes);
			}
		}

		[Conditional("DEBUG")]
		private void GetHashCodesForEvent(IviNetEvent evt, int level, StringBuilder builder, HashSet<IviNetType> processedTypes) {
			builder.AppendFormat(@"{0}<event sig=""{1}"">{2}", GetIndentation(level), evt.GetCSharpSignature(), evt.GetHashCode());

			foreach (IviNetTypeMember m in evt.ImplementedInterfaceMembers) {
				builder.AppendFormat(@"{0}<implements sig=""{1}"" />{2}", GetIndentation(level + 1), m.GetCSharpSignature(), m.GetHashCode());
			}
		}

		private void GetHashCodesForParameter(IviNetParameter param, int level, StringBuilder builder, HashSet<IviNetType> processedTypes) {
			builder.AppendFormat(@"{0}<param name=""{1}"" />{2}", GetIndentation(level), param.Name, param.GetHashCode());
		}

		private static string GetIndentation(int level) {
			return new string('\t', level);
		}

		#endregion

		[Conditional("DEBUG")]
		public void Validate(HashSet<IviNetType> validatedTypes, DriverBase driver) {
			if (this.IsImported) {
				this.ImportedAssembly.GetExportedTypes();
			} else if (object.ReferenceEquals(this, driver.IviNet.Assembly)) {
				string[] file = this.FileName.Split('.');
			}
		}
	}
}
