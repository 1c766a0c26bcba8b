/*
 * Builds a reflection-based object model of an assembly in two passes: an import pass and a
 * resolve pass. The import pass creates IviNet types and members for the assembly, every assembly
 * it references directly or indirectly, and the types they use, and registers each object in
 * IviNetTypeCache before recursing so that cyclic references end at the cached object. The resolve
 * pass marks objects resolved and swaps each type reference for the cached instance of its
 * reflected type. It also links nested types to their parents and points interface-implementation
 * entries at the interface's own member objects. The static member map is shared by both passes
 * and is reset only when the public ImportAssembly starts a fresh import.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ZennoVex.Utility;
using System.Globalization;
using System.Security;
using System.ComponentModel;

namespace ZennoVex.Nimbus.IviNet {
	public static class IviNetAssemblyImporter {
		/// <summary>
		/// Maps each reflected constructor, method, property, event and property or event accessor
		/// to the member built for it. ImportMethod reads it to skip accessors already claimed by a
		/// property or event. Dictionary.Add throws ArgumentException if the same reflected member
		/// is added twice while the map holds it.
		/// </summary>
		private static Dictionary<MemberInfo, IviNetTypeMember> reflectionMemberToTypeMemberDictionary = new Dictionary<MemberInfo, IviNetTypeMember>();

		/// <summary>
		/// Dispatch table used by ResolveType(IviNetType), keyed by the exact runtime type from
		/// GetType(). An object whose concrete class is not listed here has no entry, so resolving
		/// it throws. Each lambda casts and calls the matching ResolveType overload, so the
		/// specific overload is chosen for each kind of type.
		/// </summary>
		private static Dictionary<Type, Action<IviNetType>> driverIviNetTypeImportFuncDictionary =
				new Dictionary<Type, Action<IviNetType>> {
					{ typeof(IviNetInterface), d => ResolveType((IviNetInterface)d) },
					{ typeof(IviNetClass), d => ResolveType((IviNetClass)d) },
					{ typeof(IviNetStruct), d => ResolveType((IviNetStruct)d) },
					{ typeof(IviNetDelegate), d => ResolveType((IviNetDelegate)d) },
					{ typeof(IviNetException), d => ResolveType((IviNetException)d) },
					{ typeof(IviNetEnum), d => ResolveType((IviNetEnum)d) },
					{ typeof(IviNetGenericParameter), d => ResolveType((IviNetGenericParameter)d) }
				};

		//
		// Assembly Import
		//

		/// <summary>
		/// Imports assembly information.
		/// </summary>
		/// <param name="asm">Assembly. Cannot be null.</param>
		/// <param name="validate">Set to true to do extra, programmatic validation of the driver.</param>
		/// <returns>Assembly information.</returns>
		public static IviNetAssembly ImportAssembly(Assembly asm, bool validate) {
			if (asm == null) {
				throw new ArgumentNullException("asm");
			}

			// A cached assembly has already been imported, but a single-type import leaves it
			// unresolved, so it is resolved (once) and returned; the member map is left alone.
			IviNetAssembly iviNetAssembly = IviNetTypeCache.GetImportedAssembly(asm);
			if (iviNetAssembly != null) {
				// This assembly has already been imported.
				ResolveAssembly(iviNetAssembly);
				return iviNetAssembly;
			}

			DateTime startDateTime = DateTime.Now;

			// Reset the reflection->AssemblyInformation dictionary to a new, blank dictionary.
			reflectionMemberToTypeMemberDictionary = new Dictionary<MemberInfo, IviNetTypeMember>();

			// Import the driver, does NOT validate.
			iviNetAssembly = ImportAssemblyInternal(asm);
			// Resolution runs only after the whole import, because resolving looks types up in the
			// cache and throws for any reflected type not yet imported.
			ResolveAssembly(iviNetAssembly);

			TimeSpan executionTimeSpan = (DateTime.Now - startDateTime);

			if (validate == true) {
				startDateTime = DateTime.Now;
				executionTimeSpan = (DateTime.Now - startDateTime);
			}
			return iviNetAssembly;
		}

		//
		// Type Import
		//

		/// <summary>
		/// Imports a type's information.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>Type information.</returns>
		public static IviNetType ImportType(Type type) {
			if (type == null) {
				throw new ArgumentNullException("type");
			}

			//
			// Create type.
			//

			// The type's assembly is imported first. Importing it caches its exported types, so
			// the type is found there instead of being added twice.
			ImportAssembly(type.Assembly);
			// Returns the cached object when the assembly import created it. Types that are not
			// exported, such as a constructed List<Int32>, an array or a nested non-public type,
			// are created here.
			IviNetType iviNetType = ImportTypeInternal(type);

			// Dispatches on the object's runtime type, so this resolves this type and what it
			// references, not the rest of its assembly.
			ResolveType(iviNetType);

			return iviNetType;
		}

		//
		// Type Member Import
		//

		public static void ImportTypeMembers(IviNetTypeMemberContainer driverType) {
			if (driverType == null) {
				throw new ArgumentNullException("driverType");
			}
			// Members are read from the container's reflected type. Only the methods, properties
			// and events are resolved afterwards, not the container's base interfaces or the
			// container itself.
			InternalEnsureTypeMembers(driverType, driverType.ImportedType);

			ResolveMethods(driverType.Methods);
			ResolveProperties(driverType.Properties);
			ResolveEvents(driverType.Events);
		}

		/// <summary>
		/// Imports assembly information.
		/// </summary>
		/// <param name="asm">Assembly. Cannot be null.</param>
		/// <returns>Assembly information.</returns>
		private static IviNetAssembly ImportAssembly(Assembly asm) {
			// Unlike the public overload, this neither resets the member map nor resolves
			// anything. It is the recursive entry used while an import is in progress.
			IviNetAssembly iviNetAssembly = IviNetTypeCache.GetImportedAssembly(asm);
			if (iviNetAssembly == null) {
				iviNetAssembly = ImportAssemblyInternal(asm);
			}
			return iviNetAssembly;
		}

		/// <summary>
		/// Imports one assembly: it caches the assembly object, imports its whole reference
		/// closure, and then creates every exported type, which also imports the types and members
		/// those types use.
		/// </summary>
		private static IviNetAssembly ImportAssemblyInternal(Assembly asm) {
			//
			// Create assembly.
			//

			IviNetAssembly iviNetAssembly = new IviNetAssembly(asm);

			// NOTE: Immediately cache in case referenced assemblies use this assembly in their dependency graph
			// without this driver cached.
			IviNetTypeCache.AddImportedAssembly(iviNetAssembly);

			// The list is the transitive closure of references, so every indirect dependency is
			// imported too. Each assembly already in the cache is returned by the private
			// ImportAssembly without being rebuilt.
			foreach (Assembly refAsm in GetReferencedAssemblies(asm)) {
				IviNetAssembly referencedAssembly = ImportAssembly(refAsm);
		
				// Only directly referenced assemblies are added to the referenced assemblies.
				if (asm.GetReferencedAssemblies().Any(d => d.Name == refAsm.GetName().Name)) {
					// Names are compared by simple name only, so version differences are ignored.
					// Example: if A references B and B references C, importing A imports B and C
					// but lists only B under A; C is listed under B.
					iviNetAssembly.ReferencedAssemblies.Add(referencedAssembly);
				}
			}

			//
			// Create types.
			//

			foreach (Type type in asm.GetExportedTypes()) {
				ImportTypeInternal(type);
			}

			if (iviNetAssembly.IsMscorlib) {
				// A name without an assembly is looked up in the calling assembly and then the
				// core library. If nothing matches, Type.GetType returns null and
				// ImportTypeInternal returns null for it.
				ImportTypeInternal(Type.GetType("ZennoVex.Nimbus.IviNet.Format"));
			}

			return iviNetAssembly;
		}

		private static IEnumerable<Assembly> GetReferencedAssemblies(Assembly asm) {
			List<Assembly> referencedAssemblies = new List<Assembly>();

			ImportReferencedAssemblies(asm, referencedAssemblies);
			return referencedAssemblies;
		}

		/// <summary>
		/// Depth-first walk: the Contains check stops each assembly from being visited twice, which
		/// also ends reference cycles. Assembly.Load throws when a referenced assembly cannot be
		/// loaded, aborting the import.
		/// </summary>
		private static void ImportReferencedAssemblies(Assembly asm, List<Assembly> referencedAssemblies) {
			foreach (AssemblyName refAsmName in asm.GetReferencedAssemblies()) {
				Assembly refAsm = Assembly.Load(refAsmName);
				if (!referencedAssemblies.Contains(refAsm)) {
					referencedAssemblies.Add(refAsm);
					ImportReferencedAssemblies(refAsm, referencedAssemblies);
				}
			}
		}

		/// <summary>
		/// Returns the cached object for a type or builds one. The order of the kind checks
		/// matters: element types (arrays, by-ref, pointers) are tested first, so int[] or an array
		/// of an enum becomes an IviNetClass. Generic parameters are tested before the interface,
		/// enum, struct and class tests.
		/// </summary>
		private static IviNetType ImportTypeInternal(Type type) {
			if (type == null) {
				return null;
			}

			// Every Import* helper adds its object to the cache before importing related types. A
			// type that refers back to itself, through a base class, member or generic argument,
			// therefore gets the half-built cached object here instead of recursing forever.
			IviNetType iviNetType = IviNetTypeCache.GetImportedType(type);
			if (iviNetType != null) {
				return iviNetType;
			}

			if (type.HasElementType == true) {
				iviNetType = ImportTypeElementType(type);
			} else if (type.IsGenericParameter == true) {
				iviNetType = ImportTypeGenericParameter(type);
			} else if (type.IsInterface == true) {
				iviNetType = ImportTypeInterface(type);
			} else if (type.IsEnum == true) {
				iviNetType = ImportTypeEnum(type);
			} else if (type.IsValueType == true || type.IsSubclassOf(typeof(ValueType)) == true) {
				iviNetType = ImportTypeStruct(type);
			} else if (type.IsClass == true) {
				iviNetType = ImportTypeNonSpecialClass(type);
			} else {
				throw new IviNetAssemblyImportException(string.Format(CultureInfo.CurrentCulture,
					Resources.IviNetAssemblyImporter_UnknownType, type.ToString()));
			}

			// A generic parameter's DeclaringType is the generic type or method that declares it,
			// not an enclosing type, so it is not treated as a parent here.
			if (type.IsNested == true && type.IsGenericParameter == false) {
				iviNetType.ParentType = ImportTypeInternal(type.DeclaringType);
			}

			// A definition points to itself. A constructed type points to its definition, so
			// List<Int32> points to the imported List<T>. Its arguments are then copied, giving T
			// for List<T> and Int32 for List<Int32>.
			if (type.IsGenericType == true) {
				if (type.IsGenericTypeDefinition == true) {
					iviNetType.GenericTypeDefinition = iviNetType;
				} else {
					iviNetType.GenericTypeDefinition = ImportTypeInternal(type.GetGenericTypeDefinition());
				}
				EnsureTypeGenericArgumentsCopied(iviNetType, type);
			}

			// Pointer and by-ref types get no interfaces or members. The inner test passes only
			// for non-generic types and generic definitions, so arrays and plain types get members
			// but constructed generics get only their interfaces.
			if (type.IsPointer == false && type.IsByRef == false) {
				IviNetTypeMemberContainer typeMemberContainer = iviNetType as IviNetTypeMemberContainer;
				if (typeMemberContainer != null) {
					ImportBaseInterfaces(typeMemberContainer, type);
					if (type.IsGenericParameter == false && IsNotTypeDefinition(type) == false) {
						// Specifically do NOT want to import signatures (e.g. Dictionary<TKey,TValue>.Add(TKey,TValue))
						// for functions in constructed types (e.g. Dictionary<String,Int32>).
						InternalEnsureTypeMembers(typeMemberContainer, type);
					}
				}
			}

			return iviNetType;
		}

		/// <summary>
		/// True only for constructed generics such as List&lt;Int32&gt;. It is false for
		/// List&lt;T&gt;, for non-generic types and for generic parameters.
		/// </summary>
		private static bool IsNotTypeDefinition(Type type) {
			return (type.IsGenericType == true && type.IsGenericTypeDefinition == false);
		}

		/// <summary>
		/// True for generic definitions and for non-generic types without an element type. It is
		/// false for List&lt;Int32&gt;, T, int[] and ref int, which therefore get no Assembly set.
		/// </summary>
		private static bool IsNonSpecialType(Type type) {
			bool isNonSpecial = (type.IsGenericTypeDefinition == true
				|| (type.IsGenericType == false
				&& type.IsGenericParameter == false
				&& type.HasElementType == false));
			return isNonSpecial;
		}

		/// <summary>
		/// Element types are cached before their element type is imported. The reflected element
		/// type's IviNet object then links this object as its array, by-ref or pointer form. No
		/// assembly is set for these types.
		/// </summary>
		private static IviNetClass ImportTypeElementType(Type type) {
			IviNetClass iviNetClass = new IviNetClass(type);
			IviNetTypeCache.AddImportedType(iviNetClass);
			IviNetType elementType = ImportTypeInternal(type.GetElementType());
			if (type.IsArray == true) {
				// Importing System.Array here lets later resolution find it in the cache.
				Type baseType = typeof(Array);
				// Make sure that the base type is imported.
				ImportTypeInternal(baseType);

				elementType.MakeArrayType(iviNetClass);
			} else if (type.IsByRef == true) {
				elementType.MakeByRefType(iviNetClass);
			} else if (type.IsPointer == true) {
				elementType.MakePointerType(iviNetClass);
			} else {
				throw new IviNetAssemblyImportException(string.Format(CultureInfo.CurrentCulture,
					Resources.IviNetAssemblyImporter_UnsupportedType, type.GetElementType().ToString()));
			}
			return iviNetClass;
		}

		private static IviNetInterface ImportTypeInterface(Type type) {
			IviNetInterface iviNetInterface = new IviNetInterface(type);
			if (IsNonSpecialType(type) == true) {
				// Only set the assembly if it is a TypeDefinition.  (NOTE: A TypeDefinition means the generic
				// types don't have the type parameters applied (i.e. List<T> instead of List<Int32>).)
				iviNetInterface.Assembly = ImportAssembly(type.Assembly);
			}
			IviNetTypeCache.AddImportedType(iviNetInterface);
			return iviNetInterface;
		}

		private static IviNetEnum ImportTypeEnum(Type type) {
			IviNetEnum iviNetEnum = new IviNetEnum(type);
			if (IsNonSpecialType(type) == true) {
				// Only set the assembly if it is a TypeDefinition.  (NOTE: A TypeDefinition means the generic
				// types don't have the type parameters applied (i.e. List<T> instead of List<Int32>).)
				iviNetEnum.Assembly = ImportAssembly(type.Assembly);
			}
			IviNetTypeCache.AddImportedType(iviNetEnum);
			// GetEnumUnderlyingType gives the integral storage type, for example Int32 for an enum
			// with no explicit base.
			iviNetEnum.UnderlyingType = ImportTypeInternal(type.GetEnumUnderlyingType());
			// Only a FlagsAttribute declared on the enum itself counts, because inherit is false.
			iviNetEnum.IsBitField = type.IsDefined(typeof(FlagsAttribute), false);
			EnsureEnumMembersCopied(iviNetEnum, type);
			return iviNetEnum;
		}

		private static IviNetStruct ImportTypeStruct(Type type) {
			IviNetStruct iviNetStruct = new IviNetStruct(type);
			if (IsNonSpecialType(type) == true) {
				// Only set the assembly if it is a TypeDefinition.  (NOTE: A TypeDefinition means the generic
				// types don't have the type parameters applied (i.e. List<T> instead of List<Int32>).)
				iviNetStruct.Assembly = ImportAssembly(type.Assembly);
			}
			IviNetTypeCache.AddImportedType(iviNetStruct);
			return iviNetStruct;
		}

		/// <summary>
		/// Delegates are tested before exceptions, and anything else becomes a plain IviNetClass.
		/// </summary>
		private static IviNetClass ImportTypeNonSpecialClass(Type type) {
			IviNetClass iviNetClass = null;
			if (type.IsSubclassOf(typeof(MulticastDelegate)) == true) {
				iviNetClass = new IviNetDelegate(type);
			} else if (type.IsSubclassOf(typeof(Exception)) == true) {
				iviNetClass = new IviNetException(type);
			} else {
				iviNetClass = new IviNetClass(type);
			}
			if (IsNonSpecialType(type) == true) {
				// Only set the assembly if it is a TypeDefinition.  (NOTE: A TypeDefinition means the generic
				// types don't have the type parameters applied (i.e. List<T> instead of List<Int32>).)
				iviNetClass.Assembly = ImportAssembly(type.Assembly);
			}
			IviNetTypeCache.AddImportedType(iviNetClass);
			// The BaseType of System.Object is null, and ImportTypeInternal returns null for it,
			// so the root class has no base. ImportClass casts the result, so a base type imported
			// as something other than an IviNetClass throws InvalidCastException.
			iviNetClass.BaseClass = ImportClass(type.BaseType);
			return iviNetClass;
		}

		/// <summary>
		/// A generic parameter always gets its assembly, unlike constructed types. DeclaringType is
		/// the type that declares it, or, for a method's parameter, the method's declaring type.
		/// </summary>
		private static IviNetGenericParameter ImportTypeGenericParameter(Type type) {
			IviNetGenericParameter iviNetGenericParameter = new IviNetGenericParameter(type) {
				Assembly = ImportAssembly(type.Assembly)
			};
			IviNetTypeCache.AddImportedType(iviNetGenericParameter);
			iviNetGenericParameter.DeclaringType = ImportTypeInternal(type.DeclaringType);
			return iviNetGenericParameter;
		}

		/// <summary>
		/// Enum.GetValues and Enum.GetNames return their entries in the same order, so one running
		/// index pairs each name with its value. For enum E { A = 1, B = 2 }, A is paired with 1
		/// and B with 2. For a ulong enum, a value above Int64.MaxValue makes Convert.ToInt64 throw
		/// OverflowException.
		/// </summary>
		private static void EnsureEnumMembersCopied(IviNetEnum iviNetEnum, Type type) {
			int valuesIndex = 0;
			Array enumValues = Enum.GetValues(type);
			foreach (string name in Enum.GetNames(type)) {
				long value = Convert.ToInt64(enumValues.GetValue(valuesIndex++), CultureInfo.InvariantCulture);
				IviNetEnumMember iviNetEnumMember = new IviNetEnumMember {
					ParentEnum = iviNetEnum,
					Name = name,
					Value = value
				};
				iviNetEnum.Members.Add(iviNetEnumMember);
			}
		}

		/// <summary>
		/// Keeps only interfaces declared directly on this type. For class C : List&lt;int&gt;,
		/// IFoo where IFoo : IBar, IBar is dropped as inherited through IFoo, List's interfaces are
		/// dropped via the base type, and only IFoo remains. Type.IsPublic is false for nested
		/// public interfaces, so those are never listed.
		/// </summary>
		private static void ImportBaseInterfaces(IviNetTypeMemberContainer d, Type type) {
			Type[] interfaces = type.GetInterfaces();
			// Only the public interfaces that are not inherited through another interface or the base type.
			IEnumerable<Type> directInterfaces = interfaces.Where(i => i.IsPublic).Except(interfaces.SelectMany(i => i.GetInterfaces()));
			if (type.BaseType != null) {
				directInterfaces = directInterfaces.Except(type.BaseType.GetInterfaces());
			}
			foreach (Type interfaceType in directInterfaces) {
				d.BaseInterfaces.Add(ImportInterface(interfaceType));
			}
		}

		/// <summary>
		/// Order matters: properties and events register their accessors in the member map before
		/// the method loop, so ImportMethod skips the get_, set_, add_ and remove_ methods.
		/// Non-public members are scanned so that explicit interface implementations, which are
		/// private, are still imported when the implementation map lists them. Only public
		/// constructors are imported.
		/// </summary>
		private static void InternalEnsureTypeMembers(IviNetTypeMemberContainer d, Type type) {
			d.MembersExist = true;
			BindingFlags bindingFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

			foreach (ConstructorInfo ci in type.GetConstructors(bindingFlags)) {
				ImportConstructor(d, ci);
			}

			Dictionary<MethodInfo, List<MethodInfo>> interfaceImplementationMap = GetInterfaceImplementationMap(type);

			foreach (PropertyInfo pi in type.GetProperties(bindingFlags | BindingFlags.NonPublic)) {
				MethodInfo getter = pi.GetGetMethod(true);
				MethodInfo setter = pi.GetSetMethod(true);
				List<MethodInfo> implementedInterfaceGenericGetters = null;
				// A property qualifies if either accessor implements an interface method or is
				// public. The out variable keeps the list from the last TryGetValue evaluated.
				// With short-circuiting, a mapped getter supplies its list; otherwise the setter's
				// lookup decides.
				if ((getter != null && (interfaceImplementationMap.TryGetValue(getter, out implementedInterfaceGenericGetters) || getter.IsPublic))
						|| (setter != null && (interfaceImplementationMap.TryGetValue(setter, out implementedInterfaceGenericGetters) || setter.IsPublic))) {
					ImportProperty(d, pi, getter, setter, implementedInterfaceGenericGetters);
				}
			}

			foreach (EventInfo ei in type.GetEvents(bindingFlags | BindingFlags.NonPublic)) {
				MethodInfo adder = ei.GetAddMethod(true);
				MethodInfo remover = ei.GetRemoveMethod(true);
				List<MethodInfo> implementedInterfaceGenericAdders = null;
				if ((adder != null && (interfaceImplementationMap.TryGetValue(adder, out implementedInterfaceGenericAdders) || adder.IsPublic))
						|| (remover != null && (interfaceImplementationMap.TryGetValue(remover, out implementedInterfaceGenericAdders) || remover.IsPublic))) {
					ImportEvent(d, ei, adder, remover, implementedInterfaceGenericAdders);
				}
			}

			foreach (MethodInfo mi in type.GetMethods(bindingFlags | BindingFlags.NonPublic)) {
				List<MethodInfo> interfaceGenericMethods;
				// Public methods are always imported. A non-public one is imported only when it
				// implements a public interface method, for example a private explicit
				// implementation.
				if (interfaceImplementationMap.TryGetValue(mi, out interfaceGenericMethods) || mi.IsPublic) {
					ImportMethod(d, mi, interfaceGenericMethods);
				}
			}
		}

		/// <summary>
		/// Maps each method of the type to the interface methods it implements. One method may
		/// implement several, for example one Dispose serving two interfaces with the same
		/// signature. Interfaces get an empty map.
		/// </summary>
		private static Dictionary<MethodInfo, List<MethodInfo>> GetInterfaceImplementationMap(Type type) {
			Dictionary<MethodInfo, List<MethodInfo>> interfaceImplementationMap = new Dictionary<MethodInfo, List<MethodInfo>>();
			if (type.IsInterface == false) {
				foreach (Type interfaceType in type.GetInterfaces().Where(i => i.IsPublic)) {
					// Array types skip generic interfaces such as IList<T>, because
					// GetInterfaceMap throws ArgumentException for those on arrays.
					if (interfaceType.IsGenericType == false || type.IsArray == false) {
						InterfaceMapping interfaceMapping = type.GetInterfaceMap(interfaceType);
						for (int i = 0; i < interfaceMapping.TargetMethods.Length; i++) {
							// Static interface members (static abstract members of newer runtimes)
							// are not instance members of the type, so they are not mapped.
							if (interfaceMapping.InterfaceMethods[i].IsStatic) {
								continue;
							}
							List<MethodInfo> interfaceMethods;
							if (interfaceImplementationMap.TryGetValue(interfaceMapping.TargetMethods[i], out interfaceMethods) == false) {
								interfaceMethods = new List<MethodInfo>();
								interfaceImplementationMap.Add(interfaceMapping.TargetMethods[i], interfaceMethods);
							}
							interfaceMethods.Add(interfaceMapping.InterfaceMethods[i]);
						}
					}
				}
			}
			return interfaceImplementationMap;
		}

		/// <summary>
		/// Constructors are added to Methods like any method, and the member map records them so
		/// they cannot be imported twice.
		/// </summary>
		private static void ImportConstructor(IviNetTypeMemberContainer d, ConstructorInfo ci) {
			IviNetMethod iviNetMethod = new IviNetMethod(ci);
			d.Methods.Add(iviNetMethod);
			reflectionMemberToTypeMemberDictionary.Add(ci, iviNetMethod);
			iviNetMethod.ParentType = d;
			iviNetMethod.IsAbstract = ci.IsAbstract;
			iviNetMethod.IsSealed = ci.IsFinal;
			iviNetMethod.IsVirtual = ci.IsVirtual;
			iviNetMethod.IsStatic = ci.IsStatic;
			iviNetMethod.Visibility = ImportAccessModifiersFromMethodInfo(ci);

			foreach (ParameterInfo pi in ci.GetParameters()) {
				ImportParameter(iviNetMethod, pi);
			}

			// Constructors have no return type in reflection, so void is used to keep
			// ReturnValueType non-null.
			iviNetMethod.ReturnValueType = ImportTypeInternal(typeof(void));

			if (ci.IsGenericMethod == true) {
				if (ci.IsGenericMethodDefinition == false) {
					throw new IviNetAssemblyImportException(string.Format(
						CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_ObjectModelDoesNotSupportNonDefinitionGenricMethod,
						ci.DeclaringType.ToString(), ci.ToString()));
				}
				EnsureMethodGenericArgumentsCopied(iviNetMethod, ci);
			}
		}

		private static void EnsureTypeGenericArgumentsCopied(IviNetType iviNetType, Type type) {
			foreach (Type genericArg in type.GetGenericArguments()) {
				IviNetType iviNetTypeArg = ImportTypeInternal(genericArg);
				IviNetGenericParameter iviNetGenericParameterArg = iviNetTypeArg as IviNetGenericParameter;
				// The declaring type is set again after the import, so a parameter that was cached
				// earlier still points to the type that declares it.
				if (iviNetGenericParameterArg != null) {
					iviNetGenericParameterArg.DeclaringType = ImportTypeInternal(genericArg.DeclaringType);
				}
				iviNetType.GenericArguments.Add(iviNetTypeArg);
			}
		}

		/// <summary>
		/// Method type parameters are cached as generic parameters and then tied to this method
		/// through DeclaringMethod.
		/// </summary>
		private static void EnsureMethodGenericArgumentsCopied(IviNetMethod iviNetMethod, MethodBase mi) {
			foreach (Type genericArg in mi.GetGenericArguments()) {
				iviNetMethod.GenericArguments.Add(ImportTypeGenericParameter(genericArg, iviNetMethod));
			}
		}

		private static void ImportMethod(IviNetTypeMemberContainer d, MethodInfo mi, IEnumerable<MethodInfo> interfaceGenericMethods) {
			if (reflectionMemberToTypeMemberDictionary.ContainsKey(mi) == true) {
				// Property accessors and Event accessors also get into this.Methods so check for their
				// existence and don't import double as Methods.
				return;
			}
			IviNetMethod iviNetMethod = new IviNetMethod(mi);
			d.Methods.Add(iviNetMethod);
			reflectionMemberToTypeMemberDictionary.Add(mi, iviNetMethod);
			iviNetMethod.ParentType = d;
			iviNetMethod.IsAbstract = mi.IsAbstract;
			iviNetMethod.IsSealed = mi.IsFinal;
			iviNetMethod.IsVirtual = mi.IsVirtual;
			iviNetMethod.IsStatic = mi.IsStatic;
			iviNetMethod.Visibility = ImportAccessModifiersFromMethodInfo(mi);

			foreach (ParameterInfo pi in mi.GetParameters()) {
				ImportParameter(iviNetMethod, pi);
			}

			iviNetMethod.ReturnValueType = ImportTypeInternal(mi.ReturnType);

			if (mi.IsGenericMethod == true) {
				if (mi.IsGenericMethodDefinition == false) {
					throw new IviNetAssemblyImportException(string.Format(
						CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_ObjectModelDoesNotSupportNonDefinitionGenricMethod,
						mi.DeclaringType.ToString(), mi.ToString()));
				}
				EnsureMethodGenericArgumentsCopied(iviNetMethod, mi);
			}

			// The interface methods are stored as bare placeholders made by
			// ImportMethod(MethodBase). ResolveMethod later replaces each one with the interface's
			// own member object.
			if (interfaceGenericMethods != null) {
				foreach (MethodInfo interfaceGenericMethod in interfaceGenericMethods) {
					iviNetMethod.ImplementedInterfaceMembers.Add(ImportMethod(interfaceGenericMethod));
				}
			}
		}

		/// <summary>
		/// Access defaults to ReadOnly and becomes ReadWrite or WriteOnly from CanRead and
		/// CanWrite, which count non-public accessors too. The abstract, sealed, virtual and static
		/// flags come from the getter when there is one, else from the setter. The caller only
		/// imports properties with at least one accessor, so one of the two is present.
		/// </summary>
		private static void ImportProperty(IviNetTypeMemberContainer d,
				PropertyInfo pi, MethodInfo getter, MethodInfo setter, IEnumerable<MethodInfo> implementedInterfaceGenericGetters) {
			PropertyAccess propertyAccess = PropertyAccess.ReadOnly;
			if (pi.CanRead == true && pi.CanWrite == true) {
				propertyAccess = PropertyAccess.ReadWrite;
			} else if (pi.CanWrite == true) {
				propertyAccess = PropertyAccess.WriteOnly;
			}

			IviNetProperty iviNetProperty = new IviNetProperty(pi);
			d.Properties.Add(iviNetProperty);
			// Registering the accessors is what makes the later method loop skip get_ and set_
			// methods.
			reflectionMemberToTypeMemberDictionary.Add(pi, iviNetProperty);
			if (getter != null) {
				reflectionMemberToTypeMemberDictionary.Add(getter, iviNetProperty);
			}
			if (setter != null) {
				reflectionMemberToTypeMemberDictionary.Add(setter, iviNetProperty);
			}

			iviNetProperty.Type = ImportTypeInternal(pi.PropertyType);
			iviNetProperty.ParentType = d;
			iviNetProperty.Access = propertyAccess;
			iviNetProperty.IsAbstract = getter != null ? getter.IsAbstract : setter.IsAbstract;
			iviNetProperty.IsSealed = getter != null ? getter.IsFinal : setter.IsFinal;
			iviNetProperty.IsVirtual = getter != null ? getter.IsVirtual : setter.IsVirtual;
			iviNetProperty.IsStatic = getter != null ? getter.IsStatic : setter.IsStatic;
			if (getter != null) {
				iviNetProperty.GetterVisibility = ImportAccessModifiersFromMethodInfo(getter);
			}
			if (setter != null) {
				iviNetProperty.SetterVisibility = ImportAccessModifiersFromMethodInfo(setter);
			}

			// These are interface accessor methods, not properties. ResolveProperty later matches
			// each one to the interface property whose public getter or setter it is.
			if (implementedInterfaceGenericGetters != null) {
				foreach (MethodInfo interfaceGenericGetter in implementedInterfaceGenericGetters) {
					iviNetProperty.ImplementedInterfaceMembers.Add(ImportMethod(interfaceGenericGetter));
				}
			}

			// Only indexers have index parameters, so for an ordinary property this adds none.
			foreach (ParameterInfo parameterInfo in pi.GetIndexParameters()) {
				ImportParameter(iviNetProperty, parameterInfo);
			}

		}

		private static void ImportEvent(IviNetTypeMemberContainer d,
				EventInfo ei, MethodInfo adder, MethodInfo remover, IEnumerable<MethodInfo> implementedInterfaceGenericAdders) {
			IviNetEvent iviNetEvent = new IviNetEvent(ei);
			d.Events.Add(iviNetEvent);
			reflectionMemberToTypeMemberDictionary.Add(ei, iviNetEvent);
			if (adder != null) {
				reflectionMemberToTypeMemberDictionary.Add(adder, iviNetEvent);
			}
			if (remover != null) {
				reflectionMemberToTypeMemberDictionary.Add(remover, iviNetEvent);
			}

			// EventHandlerType is a delegate type, so the cast in ImportDelegate holds for it.
			iviNetEvent.Delegate = ImportDelegate(ei.EventHandlerType);
			iviNetEvent.ParentType = d;

			if (implementedInterfaceGenericAdders != null) {
				foreach (MethodInfo interfaceGenericAdder in implementedInterfaceGenericAdders) {
					iviNetEvent.ImplementedInterfaceMembers.Add(ImportMethod(interfaceGenericAdder));
				}
			}
		}

		/// <summary>
		/// IsOut is true for out parameters. A ref parameter keeps IsOut false, and its by-ref type
		/// shows in Type. IsVarArgs marks a params array.
		/// </summary>
		private static IviNetParameter ImportParameter(IviNetMethodAndPropertyBase d, ParameterInfo pi) {
			IviNetParameter iviNetParameter = new IviNetParameter(pi) {
				ParentMethodOrProperty = d,
				Type = ImportTypeInternal(pi.ParameterType),
				IsOut = pi.IsOut,
				IsVarArgs = pi.IsDefined(typeof(ParamArrayAttribute), false)
			};
			d.Parameters.Add(iviNetParameter);
			return iviNetParameter;
		}

		/// <summary>
		/// Maps the reflected access flags of a method or constructor to a visibility, checking the
		/// protected forms first. If no flag matches, it throws an import exception naming the
		/// member.
		/// </summary>
		private static IviNetTypeMemberVisibility ImportAccessModifiersFromMethodInfo(MethodBase bi) {
			if (bi.IsFamily == true) {
				return IviNetTypeMemberVisibility.Protected;
			}
			if (bi.IsFamilyOrAssembly == true) {
				return IviNetTypeMemberVisibility.ProtectedInternal;
			}
			if (bi.IsFamilyAndAssembly == true) {
				return IviNetTypeMemberVisibility.ProtectedPrivate;
			}
			if (bi.IsAssembly == true) {
				return IviNetTypeMemberVisibility.Internal;
			}
			if (bi.IsPrivate == true) {
				return IviNetTypeMemberVisibility.Private;
			}
			if (bi.IsPublic == true) {
				return IviNetTypeMemberVisibility.Public;
			}
			throw new IviNetAssemblyImportException(string.Format(
				CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_AccessModifierNotFound, bi.DeclaringType.ToString(), bi.ToString()));
		}

		private static IviNetClass ImportClass(Type type) {
			return (IviNetClass)ImportTypeInternal(type);
		}

		private static IviNetInterface ImportInterface(Type type) {
			return (IviNetInterface)ImportTypeInternal(type);
		}

		private static IviNetDelegate ImportDelegate(Type type) {
			return (IviNetDelegate)ImportTypeInternal(type);
		}

		/// <summary>
		/// Attaches an already-imported generic parameter to its method. The cast throws
		/// InvalidCastException if the type is not a generic parameter.
		/// </summary>
		private static IviNetGenericParameter ImportTypeGenericParameter(Type type, IviNetMethod d) {
			IviNetGenericParameter iviNetGenericParameter = (IviNetGenericParameter)ImportTypeInternal(type);
			iviNetGenericParameter.DeclaringMethod = d;
			iviNetGenericParameter.DeclaringType = ImportTypeInternal(type.DeclaringType);
			return iviNetGenericParameter;
		}

		/// <summary>
		/// Creates a placeholder that is not added to any container or to the member map. It only
		/// carries ImportedMember until resolution swaps it out.
		/// </summary>
		private static IviNetMethod ImportMethod(MethodBase d) {
			return new IviNetMethod(d);
		}

		#region Resolution

		/// <summary>
		/// IsResolved is set before any work, so a reference cycle that leads back to this assembly
		/// stops at the first check.
		/// </summary>
		private static void ResolveAssembly(IviNetAssembly driverAsm) {
			if (driverAsm.IsResolved == true) {
				return;
			}

			// Only type definitions from this assembly are resolved here. Constructed types,
			// arrays and pointers are resolved on demand by ResolveTypeNoAdd.
			driverAsm.IsResolved = true;
			// Put into an array in case IviNetTypeCache adds types as we are enumerating.
			IviNetType[] iviNetTypes =
				IviNetTypeCache.GetAllImportedTypes().Where(d => d.IsTypeDefinition == true && d.Assembly.ImportedAssembly == driverAsm.ImportedAssembly).ToArray();

			// Types are resolved in groups: plain classes first, then interfaces, structs,
			// delegates, exceptions and enums. The filter keeps delegates and exceptions out of
			// the first loop, since they are IviNetClass too.
			foreach (IviNetClass iviNetClass in iviNetTypes.OfType<IviNetClass>().Where(d => (d is IviNetDelegate || d is IviNetException) == false)) {
				ResolveType(iviNetClass);
			}
			foreach (var iviNetInterface in iviNetTypes.OfType<IviNetInterface>()) {
				ResolveType(iviNetInterface);
			}
			foreach (var iviNetStruct in iviNetTypes.OfType<IviNetStruct>()) {
				ResolveType(iviNetStruct);
			}
			foreach (var iviNetDelegate in iviNetTypes.OfType<IviNetDelegate>()) {
				ResolveType(iviNetDelegate);
			}
			foreach (var iviNetException in iviNetTypes.OfType<IviNetException>()) {
				ResolveType(iviNetException);
			}
			foreach (var iviNetEnum in iviNetTypes.OfType<IviNetEnum>()) {
				ResolveType(iviNetEnum);
			}
			// Referenced assemblies are resolved only after this assembly's own types, and any
			// already resolved are skipped.
			foreach (var iviNetAssembly in driverAsm.GetAllReferencedAssemblies().Where(d => d.IsResolved == false)) {
				ResolveAssembly(iviNetAssembly);
			}
		}

		/// <summary>
		/// Before its own members, a class resolves its base class and makes sure the base's
		/// members exist.
		/// </summary>
		private static void ResolveType(IviNetClass d) {
			if (d.IsResolved == true) {
				return;
			}
			if (d.HasElementType == false) {
				// Array and pointer types don't have base classes.
				d.BaseClass = (IviNetClass)ResolveTypeNoAdd(d.BaseClass);
				if (d.BaseClass != null) {
					d.BaseClass.EnsureTypeMembersExist(null);
				}
			}
			ResolveType((IviNetTypeMemberContainer)d);
		}


		private static void ResolveType(IviNetInterface d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveType((IviNetTypeMemberContainer)d);
		}

		private static void ResolveType(IviNetStruct d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveType((IviNetTypeMemberContainer)d);
		}

		/// <summary>
		/// Enums have no members to resolve. Only the common type links and the underlying type are
		/// resolved.
		/// </summary>
		private static void ResolveType(IviNetEnum d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveTypeBase(d);
			d.UnderlyingType = ResolveTypeNoAdd(d.UnderlyingType);
		}

		private static void ResolveType(IviNetDelegate d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveType((IviNetClass)d);
		}

		private static void ResolveType(IviNetException d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveType((IviNetClass)d);
		}

		/// <summary>
		/// Resolves a generic parameter's common links and swaps its declaring type for the cached
		/// one.
		/// </summary>
		private static void ResolveType(IviNetGenericParameter d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveTypeBase(d);
			d.DeclaringType = ResolveTypeNoAdd(d.DeclaringType);
		}

		/// <summary>
		/// This overload has no IsResolved guard of its own. Every caller checks first, and
		/// ResolveTypeBase sets the flag before members are walked, so members whose types point
		/// back here return early.
		/// </summary>
		private static void ResolveType(IviNetTypeMemberContainer d) {
			ResolveTypeBase(d);
			ResolveInterfaces(d);
			ResolveMethods(d.Methods);
			ResolveProperties(d.Properties);
			ResolveEvents(d.Events);
		}

		private static void ResolveType(IviNetType d) {
			Action<IviNetType> resolveAction;
			// GetType gives the exact class, so an IviNetDelegate reaches the delegate entry, not
			// the class entry.
			driverIviNetTypeImportFuncDictionary.TryGetValue(d.GetType(), out resolveAction);
			if (resolveAction == null) {
				throw new IviNetAssemblyImportException(string.Format(
					CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_UnknownType, d.ToString()));
			}
			resolveAction(d);
		}

		private static void ResolveTypeBase(IviNetType d) {
			// Set first so that any re-entry through the parent, the generic definition or the
			// arguments stops at the caller's IsResolved check.
			d.IsResolved = true;
			if (d.HasElementType == false && d.IsGenericConstructedType == false) {
				d.ParentType = ResolveTypeNoAdd(d.ParentType);
			}
			// Only definitions are added to the parent's NestedTypes. Because the flag is set
			// before this line, each nested type is added once per resolve.
			if (d.ParentType != null && d.IsTypeDefinition == true) {
				// Connect nested type with it's parent.
				d.ParentType.NestedTypes.Add(d);
			}

			// For List<Int32> this swaps in the cached List<T>. For a definition it returns the
			// same resolved object.
			d.GenericTypeDefinition = ResolveTypeNoAdd(d.GenericTypeDefinition);

			for (int i = 0; i < d.GenericArguments.Count; i++) {
				d.GenericArguments[i] = ResolveTypeNoAdd(d.GenericArguments[i]);
			}
		}

		/// <summary>
		/// Each base interface is swapped for its cached object, and its members are created if
		/// missing.
		/// </summary>
		private static void ResolveInterfaces(IviNetTypeMemberContainer d) {
			for (int i = 0; i < d.BaseInterfaces.Count; i++) {
				d.BaseInterfaces[i] = (IviNetInterface)ResolveTypeNoAdd(d.BaseInterfaces[i]);
				d.BaseInterfaces[i].EnsureTypeMembersExist(null);
			}
		}

		private static void ResolveMethods(IviNetMethodCollection iviNetMethods) {
			foreach (IviNetMethod iviNetMethod in iviNetMethods) {
				ResolveMethod(iviNetMethod);
			}
		}

		/// <summary>
		/// Resolves the parameters, return type and generic arguments. Then each placeholder from
		/// ImportMethod is replaced by the matching method object on the interface that declares
		/// it. SingleOrDefault throws if two members match.
		/// </summary>
		private static void ResolveMethod(IviNetMethod d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveMethodAndPropertyBase(d);
			d.ReturnValueType = ResolveTypeNoAdd(d.ReturnValueType);

			for (int i = 0; i < d.GenericArguments.Count; i++) {
				d.GenericArguments[i] = (IviNetGenericParameter)ResolveTypeNoAdd(d.GenericArguments[i]);
			}

			for (int i = 0; i < d.ImplementedInterfaceMembers.Count; i++) {
				MemberInfo mi = d.ImplementedInterfaceMembers[i].ImportedMember;
				// The declaring interface is imported if needed and its members are created, so
				// its Methods list can be searched.
				IviNetInterface iviNetInterface = (IviNetInterface)ResolveTypeNoAdd(ImportTypeInternal(mi.DeclaringType));
				iviNetInterface.EnsureTypeMembersExist(null);
				d.ImplementedInterfaceMembers[i] =
					iviNetInterface.Methods.SingleOrDefault(dv => dv.ImportedMember == mi);
				if (d.ImplementedInterfaceMembers[i] == null) {
					// In an interface marked with ComImport, the implemented entry can be a
					// property accessor. It is then matched through the property's public getter,
					// and failing that its setter.
					if (iviNetInterface.ImportedType.IsImport == true) {
						// Referencing a property *method* from imported interface.  Must search for
						// property.
						d.ImplementedInterfaceMembers[i] =
							iviNetInterface.Properties.SingleOrDefault(dv => (dv.ImportedMember as PropertyInfo).GetGetMethod() == mi);
						if (d.ImplementedInterfaceMembers[i] == null) {
							d.ImplementedInterfaceMembers[i] =
								iviNetInterface.Properties.SingleOrDefault(dv => (dv.ImportedMember as PropertyInfo).GetSetMethod() == mi);
						}
					}
					// If no member of the declaring interface matches, the import fails and names
					// that interface and the method.
					if (d.ImplementedInterfaceMembers[i] == null) {
						throw new IviNetAssemblyImportException(string.Format(
							CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_CannotResolveInterfaceImpl, mi.DeclaringType.ToString(), mi.ToString()));
					}
				}
			}
		}

		/// <summary>
		/// Resolves the owner first, then replaces each parameter type with its cached object.
		/// </summary>
		private static void ResolveMethodAndPropertyBase(IviNetMethodAndPropertyBase d) {
			ResolveTypeMember(d);
			foreach (IviNetParameter iviNetParameter in d.Parameters) {
				iviNetParameter.Type = ResolveTypeNoAdd(iviNetParameter.Type);
			}
		}

		private static void ResolveTypeMember(IviNetTypeMember d) {
			// Marked resolved before the parent is looked up, so resolving the parent cannot bring
			// this member back here.
			d.IsResolved = true;
			d.ParentType = (IviNetTypeMemberContainer)ResolveTypeNoAdd(d.ParentType);
		}

		private static void ResolveProperties(NamedItemCollection<IviNetProperty> iviNetProperties) {
			foreach (IviNetProperty iviNetProperty in iviNetProperties) {
				ResolveProperty(iviNetProperty);
			}
		}

		/// <summary>
		/// Resolves the parameters and the property's type, then matches each stored interface
		/// accessor. It looks first for an interface property whose public getter is that accessor,
		/// then one whose public setter is. If neither matches, it throws.
		/// </summary>
		private static void ResolveProperty(IviNetProperty d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveMethodAndPropertyBase(d);
			d.Type = ResolveTypeNoAdd(d.Type);

			for (int i = 0; i < d.ImplementedInterfaceMembers.Count; i++) {
				MemberInfo mi = d.ImplementedInterfaceMembers[i].ImportedMember;
				IviNetInterface iviNetInterface = (IviNetInterface)ResolveTypeNoAdd(ImportTypeInternal(mi.DeclaringType));
				iviNetInterface.EnsureTypeMembersExist(null);
				d.ImplementedInterfaceMembers[i] =
					iviNetInterface.Properties.SingleOrDefault(dv => (dv.ImportedMember as PropertyInfo).GetGetMethod() == mi);
				if (d.ImplementedInterfaceMembers[i] == null) {
					d.ImplementedInterfaceMembers[i] =
						iviNetInterface.Properties.SingleOrDefault(dv => (dv.ImportedMember as PropertyInfo).GetSetMethod() == mi);
					if (d.ImplementedInterfaceMembers[i] == null) {
						throw new IviNetAssemblyImportException(string.Format(
							CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_CannotResolveInterfaceImpl, mi.DeclaringType.ToString(), mi.ToString()));
					}
				}
			}
		}

		private static void ResolveEvents(NamedItemCollection<IviNetEvent> iviNetEvents) {
			foreach (IviNetEvent iviNetEvent in iviNetEvents) {
				ResolveEvent(iviNetEvent);
			}
		}

		/// <summary>
		/// Events are matched the same way, by the interface event's public add method and then its
		/// remove method. The delegate type is swapped for the cached object.
		/// </summary>
		private static void ResolveEvent(IviNetEvent d) {
			if (d.IsResolved == true) {
				return;
			}
			ResolveTypeMember(d);
			d.Delegate = (IviNetDelegate)ResolveTypeNoAdd(d.Delegate);

			for (int i = 0; i < d.ImplementedInterfaceMembers.Count; i++) {
				MemberInfo mi = d.ImplementedInterfaceMembers[i].ImportedMember;
				IviNetInterface iviNetInterface = (IviNetInterface)ResolveTypeNoAdd(ImportTypeInternal(mi.DeclaringType));
				iviNetInterface.EnsureTypeMembersExist(null);
				d.ImplementedInterfaceMembers[i] =
					iviNetInterface.Events.SingleOrDefault(dv => (dv.ImportedMember as EventInfo).GetAddMethod() == mi);
				if (d.ImplementedInterfaceMembers[i] == null) {
					d.ImplementedInterfaceMembers[i] =
						iviNetInterface.Events.SingleOrDefault(dv => (dv.ImportedMember as EventInfo).GetRemoveMethod() == mi);
					if (d.ImplementedInterfaceMembers[i] == null) {
						throw new IviNetAssemblyImportException(string.Format(
							CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_CannotResolveInterfaceImpl, mi.DeclaringType.ToString(), mi.ToString()));
					}
				}
			}
		}

		/// <summary>
		/// Passes null through and returns resolved objects unchanged. Any other object is looked
		/// up again by its reflected type, so the cached instance is returned.
		/// </summary>
		private static IviNetType ResolveTypeNoAdd(IviNetType d) {
			if (d == null || d.IsResolved == true) {
				return d;
			}
			return ResolveTypeNoAdd(d.ImportedType);
		}

		/// <summary>
		/// Never imports: a reflected type missing from the cache raises an import exception.
		/// Constructed types, arrays and pointers are resolved when first reached. Definitions are
		/// returned as they are, because ResolveAssembly resolves them per assembly.
		/// </summary>
		private static IviNetType ResolveTypeNoAdd(Type type) {
			IviNetType iviNetType = IviNetTypeCache.GetImportedType(type);
			if (iviNetType == null) {
				throw new IviNetAssemblyImportException(string.Format(
					CultureInfo.CurrentCulture, Resources.IviNetAssemblyImporter_TypeCannotBeResolvedToIviNetType, type.ToString()));
			}
			if (iviNetType.IsResolved == false && iviNetType.IsTypeDefinition == false) {
				ResolveType(iviNetType);
			}
			return iviNetType;
		}
		#endregion
	}
}
