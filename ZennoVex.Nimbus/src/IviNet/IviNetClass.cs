using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// A .NET class in the driver model, with an optional single base class on top of the
	/// interfaces and members handled by the base type.
	/// </summary>
	public class IviNetClass : IviNetTypeMemberImplementer
	{
		public IviNetClass(params string[] genericParamName) : base(genericParamName)
		{

		}

		public IviNetClass(Type importedType) : base(importedType)
		{

		}

		public override EntityType EntityType
		{
			get
			{
				return EntityType.IviNetClass;
			}
		}

		public IviNetClass BaseClass
		{
			get
			{
				return _baseClass;
			}
			set
			{
				// A type that has an element type cannot take a base class; setting one on it
				// always throws.
				if(HasElementType == true)
					throw new InvalidOperationException(Resources.IviNetClass_HasElementTypeIsTrue);

				_baseClass = value;
			}
		}

		public override bool IsFreestanding
		{
			get
			{
				// Driver nodes hang off the driver's class tree, so only classes that are not the
				// root, a RepCap or a RepCap collection count as freestanding.
				return (IsDriverNode == false);
			}
		}

		/// <summary>
		/// This is true if the class is the root class, a RepCap class or a RepCap collection class
		/// </summary>
		public bool IsDriverNode
		{
			get { return IsRootClass || IsRepCapClass || IsRepCapCollectionClass; }
		}

		/// <summary>
		/// This is true if the class is the root class of its assembly
		/// </summary>
		public bool IsRootClass
		{
			get
			{
				return (Assembly != null && Assembly.RootClass == this);
			}
		}

		/// <summary>
		/// This is true for a plain class: delegates and exceptions, which are classes as well, are not.
		/// </summary>
		public bool IsConcreteClass
		{
			get
			{
				return !(this is IviNetDelegate) && !(this is IviNetException);
			}
		}

		/// <summary>
		/// This is true if the class derives from IIviRepeatedCapabilityIdentification
		/// </summary>
		public bool IsRepCapClass
		{
			// Assembly must be non-null here, unlike in IsRootClass. Imported classes and the root
			// class are never treated as RepCap classes, even if they implement the interface.
			get { return Assembly.IsImported == false && IsRootClass == false && DerivesFromIIviRepeatedCapabilityIdentification; }
		}

		/// <summary>
		/// This is true if the class derives from IIviRepeatedCapabilityCollection
		/// </summary>
		public bool IsRepCapCollectionClass
		{
			get { return Assembly.IsImported == false && IsRootClass == false && DerivesFromIIviRepeatedCapabilityCollection; }
		}

		protected override bool InternalIsImplementationType
		{
			get
			{
				return IsDriverNode == true;
			}
		}

		protected internal override bool IsReferencingType(IviNetType type, bool searchBaseTypes, HashSet<IviNetType> visitedTypes)
		{
			if(type == null)
				throw new ArgumentNullException(ObjectModelResources.S_Type);

			if(visitedTypes == null)
				throw new ArgumentNullException(ObjectModelResources.S_VisitedTypes);

			// A type already in visitedTypes reports false so cyclic references end the search
			// instead of recursing forever.
			if(visitedTypes.Contains(this) == true)
				return(false);

			if(base.IsReferencingType(type, searchBaseTypes, visitedTypes) == true)
				return(true);

			// Only a type definition looks into its base class, and passes false so the base's own
			// bases are not searched again from there.
			return(searchBaseTypes == true && BaseClass != null && IsTypeDefinition == true && BaseClass.IsReferencingType(type, false, visitedTypes) == true);
		}

		public override string CSharpDeclarationKeyword
		{
			get { return ObjectModelResources.IviNetClass_ClassCSharpDeclKeyword; }
		}

		protected internal override bool GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes, bool searchBaseTypes)
		{
			if(asm == null)
				throw new ArgumentNullException(ObjectModelResources.S_Assembly);

			if(resultSet == null)
				throw new ArgumentNullException(ObjectModelResources.S_ResultSet);

			if(visitedTypes == null)
				throw new ArgumentNullException(ObjectModelResources.S_VisitedTypes);

			// When the base search stops, the base class is skipped as well.
			if(base.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, searchBaseTypes) == false)
				return(false);

			if(BaseClass != null)
				BaseClass.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes, false);

			return true;
		}

		public override bool DerivesFromType(IviNetTypeMemberContainer type)
		{
			if(type == null)
				throw new ArgumentNullException(ObjectModelResources.S_Type);

			bool ret = base.DerivesFromType(type);
			// Walks the base class chain after the base type check, so a match anywhere up the
			// chain counts.
			if(ret == false && BaseClass != null)
				ret = (BaseClass == type) || BaseClass.DerivesFromType(type);

			return ret;
		}

		/// <summary>
		/// returns true if this type derives from IIviRepeatedCapabilityIdentification
		/// </summary>
		public bool DerivesFromIIviRepeatedCapabilityIdentification
		{
			// Uses the parameterless overload from the base type, which does not include
			// interfaces of base classes.
			get { return GetAllBaseInterfaces().Any(q => q.IsIIviRepeatedCapabilityIdentification); }
		}

		/// <summary>
		/// returns true if this type derives from IIviRepeatedCapabilityCollection
		/// </summary>
		public bool DerivesFromIIviRepeatedCapabilityCollection
		{
			get { return GetAllBaseInterfaces().Any(q => q.IsIIviRepeatedCapabilityCollection); }
		}

		new public IviNetClass GenericTypeDefinition
		{
			get
			{
				return (IviNetClass)base.GenericTypeDefinition;
			}
			set
			{
				base.GenericTypeDefinition = value;
			}
		}

		public override void EnsureTypeMembersExist(IviNetTypeCache typeCache)
		{
			base.EnsureTypeMembersExist(typeCache);

			if(BaseClass != null)
				BaseClass.EnsureTypeMembersExist(typeCache);
		}

		internal override void ReplaceGenericParameters(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
		{
			if(visitedTypes.Contains(this) == true)
				return;

			base.ReplaceGenericParameters(argMap, visitedTypes, typeCache);

			if(BaseClass != null)
				BaseClass = (IviNetClass)BaseClass.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
		}

		protected override void ReplaceTypeReferences(IviNetType oldType, IviNetType newType, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache, out bool replacedType)
		{
			if(visitedTypes == null)
				throw new ArgumentNullException(ObjectModelResources.S_VisitedTypes);

			replacedType = false;

			// Note: we will not replace in imported types, as they should be immutable.
			if(IsImported == true)
				return;
			if(visitedTypes.Contains(this) == true)
				return;

			base.ReplaceTypeReferences(oldType, newType, visitedTypes, typeCache, out replacedType);

			// Classes with an element type never have a base class set, so they are skipped.
			if(BaseClass != null && HasElementType == false)
				BaseClass = (IviNetClass)BaseClass.ReplaceTypeReferencesInType(oldType, newType, visitedTypes, typeCache);
		}

		/// <summary>
		/// return a enumeration of the base classes of this type
		/// </summary>
		public IEnumerable<IviNetClass> GetAllBaseClasses()
		{
			if(BaseClass != null)
			{
				yield return BaseClass;

				// Yields the nearest base first, then walks up the chain recursively.
				foreach(IviNetClass bt in BaseClass.GetAllBaseClasses())
					yield return bt;
			}
		}

		public override IEnumerable<IviNetTypeMemberContainer> GetAllBaseTypes()
		{
			// Distinct removes an interface reached through more than one path.
			return GetAllBaseClasses().Cast<IviNetTypeMemberContainer>().Concat(GetAllBaseInterfaces()).Distinct();
		}

		/// <summary>
		/// returns an enumeration of all of the interfaces that this class implements
		/// </summary>
		public IEnumerable<IviNetInterface> GetAllBaseInterfaces(bool includeBaseClassInterfaces)
		{
			HashSet<IviNetInterface> resultSet = new HashSet<IviNetInterface>();

			// The shared resultSet removes duplicates across the class and its bases.
			GetAllBaseInterfaces(this,resultSet, includeBaseClassInterfaces);

			return resultSet;
		}

		private void GetAllBaseInterfaces(IviNetClass cls, HashSet<IviNetInterface> resultSet, bool includeBaseClassInterfaces)
		{
			cls.GetAllBaseInterfaces(resultSet);

			if(includeBaseClassInterfaces == true && cls.BaseClass != null)
				GetAllBaseInterfaces(cls.BaseClass, resultSet, true);
		}

		/// <summary>
		/// returns the RepeatedCapability associated with this class, if it's a RepCap class
		/// </summary>
		public RepeatedCapability GetAssociatedRepCap()
		{
			if(IsRepCapClass == true)
			{
				// The first base interface that maps to a repeated capability wins; later ones are
				// ignored.
				foreach(IviNetInterface cur in BaseInterfaces)
				{
					RepeatedCapability repCap;
					if(cur.IsRepCapInterface(out repCap) == true)
						return repCap;
				}
			}

			return null;
		}

		/// <summary>
		/// returns the parent class associated with this class, if it's a RepCap class
		/// </summary>
		public IviNetClass FindParentClass()
		{
			IviNetClass parent = null;

			if(IsRepCapClass == true)
			{
				RepeatedCapability repCap = GetAssociatedRepCap();
				if(repCap != null)
				{
					// A RepCap with no parent hangs directly off the root class; otherwise its
					// parent is the class made for the parent RepCap.
					if(repCap.Parent == null)
						parent = Assembly.RootClass;
					else
						parent = Assembly.FindRepCapClass(repCap.Parent);
				}
			}

			return parent;
		}

		/// <summary>
		/// return a enumeration of the repeated capabilities that are parented by this RepCap Class
		/// </summary>
		public IEnumerable<IviNetClass> GetChildRepCaps()
		{
			// Calls FindParentClass on every class in the assembly, so each call is linear in the
			// class count.
			foreach(IviNetClass child in Assembly.Classes.Where(IsChildRepCapClass))
				yield return child;
		}

		private bool IsChildRepCapClass(IviNetClass type)
		{
			return type.FindParentClass() == this;
		}

		/// <summary>
		/// Creates a new repeated capability collection class that is based on a specified repeated capability.
		/// </summary>
		public static IviNetClass CreateCollectionStyleRepCapCollectionClass(DriverBase driver, RepeatedCapability repCap, IviNetInterface repCapCollIntf, IviNetClass repCapClass)
		{
			if(driver == null)
				throw new ArgumentNullException(ObjectModelResources.S_Driver);
			if(repCap == null)
				throw new ArgumentNullException(ObjectModelResources.S_RepCap);
			if(repCapCollIntf == null)
				throw new ArgumentNullException(ObjectModelResources.S_RepCapCollIntf);
			if(repCapClass == null)
				throw new ArgumentNullException(ObjectModelResources.S_RepCapClass);

			IviNetClass newCls = new IviNetClass()
			{
				Namespace = driver.IviNet.Assembly.DefaultNamespace,
				BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName(driver.IviNet.Assembly.TypeNamePrefix + repCap.Name + ObjectModelResources.IviNetRepCapCollectionNameSuffix),
				Assembly = driver.IviNet.Assembly,

				HelpSummary = string.Format(CultureInfo.InvariantCulture, HelpSummaries.IviNetRepCapCollectionClass, repCap.Name),
			};

			// The interface is added before the base class is set.
			newCls.AddImplementedInterface(repCapCollIntf, driver.IviNetTypeCache);

			IviNetClass genericRepCapCollT = (IviNetClass)driver.IviNetTypeCache.NimbusClassLibraryTypes.RepCapCollectionT.MakeGenericType(driver.IviNetTypeCache, new IviNetClass[] { repCapClass });
			// Members must exist on the constructed generic type before its base class is set and
			// before newCls reads its Methods.
			genericRepCapCollT.EnsureTypeMembersExist(driver.IviNetTypeCache);
			genericRepCapCollT.BaseClass = driver.IviNetTypeCache.NimbusClassLibraryTypes.RepCapCollection;

			newCls.BaseClass = genericRepCapCollT;

			// set helpsummaries
			foreach(IviNetMethod method in newCls.Methods.Where(q => q.Name == ObjectModelResources.IEnumerable_GetEnumerator))
			{
				method.HelpSummary = HelpSummaries.IEnumerable_GetEnumerator;
				method.ReturnValueHelpSummary = HelpSummaries.IEnumerable_GetEnumerator_retVal;
			}

			return newCls;
		}

		/// <summary>
		/// Creates a new repeated capability class that is based on a specified repeated capability.
		/// </summary>
		public static IviNetClass CreateCollectionStyleRepCapClass(DriverBase driver, RepeatedCapability repCap, IviNetInterface repCapIntf)
		{
			if(driver == null)
				throw new ArgumentNullException(ObjectModelResources.S_Driver);
			if(repCap == null)
				throw new ArgumentNullException(ObjectModelResources.S_RepCap);
			if(repCapIntf == null)
				throw new ArgumentNullException(ObjectModelResources.S_RepCapIntf);

			IviNetClass newCls = new IviNetClass()
			{
				Namespace = driver.IviNet.Assembly.DefaultNamespace,
				BaseName = driver.IviNet.Assembly.GetUniqueTypeBaseName(driver.IviNet.Assembly.TypeNamePrefix + repCap.Name),
				Assembly = driver.IviNet.Assembly,
				BaseClass = driver.IviNetTypeCache.NimbusClassLibraryTypes.RepCap,
				HelpSummary = string.Format(CultureInfo.InvariantCulture, HelpSummaries.IviNetRepCapClass, repCap.Name),
			};

			newCls.AddImplementedInterface(repCapIntf, driver.IviNetTypeCache);
			// Assumes repCapIntf brings in a property named by IviC_NameAttrName. This links it to
			// the RepCap.
			newCls.Properties[ObjectModelResources.IviC_NameAttrName].AssociatedRepeatedCapability = repCap;

			return newCls;
		}

		protected override void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
		{
		}

		public override object Clone(IviNetTypeCache typeCache, IviNetTypeCloneOptions options, Dictionary<IviNetType, IviNetType> clonedTypeCache)
		{
			if(clonedTypeCache == null)
				throw new ArgumentNullException(ObjectModelResources.S_ClonedTypeCache);

			// Know that we are doing type-to-type copying
			IviNetClass newClass = (IviNetClass) base.Clone(typeCache, options, clonedTypeCache);

			// Need to do special processing for BaseClass
			if(BaseClass != null && BaseClass.ContainsGenericParameters == true)
				newClass._baseClass = (IviNetClass) GetCloneType(typeCache, BaseClass, clonedTypeCache);

			return newClass;
		}
	}
}
