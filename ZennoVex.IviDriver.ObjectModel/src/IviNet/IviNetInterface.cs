namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Globalization;
	using System.Linq;
	using System.Diagnostics.CodeAnalysis;
	using Utility;


	public class IviNetInterface : IviNetTypeMemberContainer
	{
		private bool mIsFreestanding;
		private RepeatedCapability mAssociatedRepCap;


		public IviNetInterface(params string[] genericParamName) : base(genericParamName)
		{
		}


		public IviNetInterface(Type importedType) : base(importedType)
		{
		}


		public override EntityType EntityType
		{
			get { return EntityType.IviNetInterface; }
		}


		public override bool IsFreestanding
		{
			get
			{
				// A constructed generic type is freestanding when its generic definition is;
				// imported types are always freestanding, whatever the flag says.
				return mIsFreestanding || IsImported || (IsGenericConstructedType && (GenericTypeDefinition.IsFreestanding));
			}
		}


		public void SetFreestanding(bool isFreestanding)
		{
			mIsFreestanding = isFreestanding;
		}


		public RepeatedCapability AssociatedRepeatedCapability
		{
			get { return mAssociatedRepCap; }
			set { mAssociatedRepCap = value; }
		}


		public string NameWithoutPrefix
		{
			get
			{
				if (IsImported)
				{
					throw new InvalidOperationException(
						string.Format(
							CultureInfo.CurrentCulture,
							Resources.OperationNotAllowedOnImportedType,
							"NameWithoutPrefix",
							Name
						)
					);
				}

				// The case-insensitive match strips both prefixes, else only the interface prefix.
				// For example, with prefixes "I" and "Ab", "IAbChannel" gives "Channel" and
				// "IChannel" gives "Channel".
				if (Name.StartsWith(IviNetAssembly.InterfaceNamePrefix + ParentAssembly.TypeNamePrefix, StringComparison.OrdinalIgnoreCase))
				{
					return Name.Substring(IviNetAssembly.InterfaceNamePrefix.Length + ParentAssembly.TypeNamePrefix.Length);
				}
				else
				{
					// Assumes Name starts with the interface prefix; a shorter Name makes
					// Substring throw.
					return Name.Substring(IviNetAssembly.InterfaceNamePrefix.Length);
				}
			}
		}


		public new IviNetInterface GenericTypeDefinition
		{
			get { return (IviNetInterface)base.GenericTypeDefinition; }
		}


		public int MemberCount
		{
			get
			{
				// Only methods, properties and events declared here are counted, not inherited
				// ones.
				return Methods.Count + Properties.Count + Events.Count;
			}
		}


		public override string CSharpDeclarationKeyword
		{
			get { return @"interface"; }
		}


		public override IEnumerable<IviNetTypeMember> GetAllMembers(bool includeInheritedInterfaceMembers)
		{
			foreach (IviNetTypeMember member in GetMembers())
			{
				yield return member;
			}

			if (includeInheritedInterfaceMembers)
			{
				foreach (IviNetInterface baseIntf in BaseInterfaces)
				{
					// Recurses into every base interface, so members reached through more than one
					// base are yielded more than once.
					foreach (IviNetTypeMember member in baseIntf.GetAllMembers(true))
					{
						yield return member;
					}
				}
			}
		}


		public static IviNetInterface CreateCollectionStyleRepCapInterface(DriverBase driver, RepeatedCapability repCap)
		{
			if (driver == null) { throw new ArgumentNullException("driver"); }
			if (repCap == null) { throw new ArgumentNullException("repCap"); }

			IviNetAssembly assembly = (driver.IviNet.Assembly);
			var result = new IviNetInterface()
			{
				ParentAssembly = assembly,
				Namespace = assembly.DefaultNamespace,
				BaseName = assembly.GetUniqueTypeBaseName(IviNetAssembly.InterfaceNamePrefix + assembly.TypeNamePrefix + repCap.Name),
				AssociatedRepeatedCapability = repCap,
				HelpSummary = string.Format(
					CultureInfo.InvariantCulture,
					HelpSummaries.IviNetRepCapInterface,
					repCap.Name
				)
			};

			// This base is what IsRepCapInterface(out) looks for to recognise the interface later.
			result.BaseInterfaces.Add(driver.IviNetTypeCache.InherentTypes.IIviRepeatedCapabilityIdentification);

			return result;
		}


		public static IviNetInterface CreateCollectionStyleRepCapCollectionInterface(DriverBase driver, IviNetInterface repCapIntf)
		{
			if (driver == null) { throw new ArgumentNullException("driver"); }
			if (repCapIntf == null) { throw new ArgumentNullException("repCapIntf"); }

			// repCapIntf must already have an associated repeated capability; if it is null,
			// reading repCap.Name below throws NullReferenceException.
			RepeatedCapability repCap = repCapIntf.AssociatedRepeatedCapability;

			IviNetAssembly assembly = driver.IviNet.Assembly;
			var result = new IviNetInterface()
			{
				ParentAssembly = assembly,
				Namespace = assembly.DefaultNamespace,
				BaseName = assembly.GetUniqueTypeBaseName(
					IviNetAssembly.InterfaceNamePrefix + assembly.TypeNamePrefix + repCap.Name + @"Collection"
				),
				AssociatedRepeatedCapability = repCap,
				HelpSummary = string.Format(
					CultureInfo.InvariantCulture,
					HelpSummaries.IviNetRepCapCollectionInterface,
					repCap.Name
				)
			};

			// The generic collection base is closed over the new rep cap interface, so this must
			// be called after CreateCollectionStyleRepCapInterface has produced repCapIntf.
			IviNetInterface collectionBase = (IviNetInterface)driver.IviNetTypeCache.InherentTypes.IIviRepeatedCapabilityCollection.MakeGenericType(
				driver.IviNetTypeCache,
				new IviNetType[] { repCapIntf }
			);
			// Ensure that the type members of the new type are in place.
			collectionBase.EnsureTypeMembersExist(driver.IviNetTypeCache);
			// Associate the methods with the rep cap
			collectionBase.Methods.ForEach(m => { m.AssociatedRepeatedCapability = repCap; });
			// Associate the properties with the rep cap
			collectionBase.Properties.ForEach(p => { p.AssociatedRepeatedCapability = repCap; });

			result.BaseInterfaces.Add(collectionBase);

			// Looks for GetEnumerator among the new interface's own methods, not the base's; only
			// matching methods there get the IEnumerable help text.
			foreach (IviNetMethod baseMethod in result.Methods.Where(m => { return m.Name == @"GetEnumerator"; }))
			{
				baseMethod.HelpSummary = HelpSummaries.IEnumerable_GetEnumerator;
				baseMethod.ReturnValueHelpSummary = HelpSummaries.IEnumerable_GetEnumerator_retVal;
			}

			return result;
		}


		public IviNetProperty AddRepCapCountProperty(RepeatedCapability repCap)
		{
			if (repCap == null) { throw new ArgumentNullException("repCap"); }

			var result = new IviNetProperty()
			{
				Name = ParentAssembly.GetUniqueTypeBaseName(@"RepCapCount"),
				Access = PropertyAccess.ReadOnly,
				Type = IviNetPrimitiveType.Int32,
				ParentType = this,

				Kind = AttributeKind.RepCapCount,
				AssociatedRepeatedCapability = repCap,

				HelpSummary = string.Format(
					CultureInfo.InvariantCulture,
					HelpSummaries.IviNetRepCapCountProperty,
					repCap.Name
				)
			};

			Properties.Add(result);

			return result;
		}


		public IviNetMethod AddRepCapGetNameMethod(RepeatedCapability repCap)
		{
			if (repCap == null) { throw new ArgumentNullException("repCap"); }

			var result = new IviNetMethod()
			{
				Name = ParentAssembly.GetUniqueTypeBaseName(@"RepCapGetName"),
				ReturnValueType = IviNetPrimitiveType.String,
				ParentType = this,

				Kind = FunctionKind.RepCapGetName,
				AssociatedRepeatedCapability = repCap,

				HelpSummary = string.Format(
					CultureInfo.InvariantCulture,
					HelpSummaries.IviNetRepCapGetNameMethod,
					repCap.Name
				),
				ReturnValueHelpSummary = HelpSummaries.IviNetRepCapGetNameMethod_retVal
			};

			IviNetParameter parm = new IviNetParameter()
			{
				Name = @"Index",
				Type = IviNetPrimitiveType.Int32,
				ParentMethodOrProperty = result,
				HelpSummary = string.Format(
					CultureInfo.InvariantCulture, 
					HelpSummaries.IviNetRepCapIndexParameter, 
					repCap.Name
				)
			};
			result.Parameters.Add(parm);

			Methods.Add(result);

			return result;
		}


		public IviNetProperty AddRepCapSelectorProperty(RepeatedCapability repCap)
		{
			if (repCap == null) { throw new ArgumentNullException("repCap"); }

			var result = new IviNetProperty()
			{
				Name = ParentAssembly.GetUniqueTypeBaseName(@"RepCapFor" + repCap.Name),
				Access = PropertyAccess.ReadWrite,
				Type = IviNetPrimitiveType.String,
				ParentType = this,

				Kind = AttributeKind.RepCapSelector,
				AssociatedRepeatedCapability = repCap,

				HelpSummary = string.Format(
					CultureInfo.InvariantCulture,
					HelpSummaries.IviNetRepCapSelectorProperty,
					repCap.Name
				)
			};

			Properties.Add(result);

			return result;
		}


		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public IviNetProperty AddInterfaceReferenceProperty(string propName, IviNetInterface propType)
		{
			if (propName == null) { throw new ArgumentNullException("propName"); }
			if (propType == null) { throw new ArgumentNullException("propType"); }

			var result = new IviNetProperty()
			{
				ParentType = this,
				Access = PropertyAccess.ReadOnly,
				Name = propName,
				Type = propType,
				HelpSummary = string.Format(
					CultureInfo.InvariantCulture,
					HelpSummaries.IviNetInterfaceReferenceProperty,
					propType.Name
				)
			};

			Properties.Add(result);

			return result;
		}


		protected override bool InternalIsImplementationType
		{
			// Any interface that is not freestanding is treated as an implementation type.
			get { return (!IsFreestanding); }
		}


		public bool IsIIviRepeatedCapabilityIdentification
		{
			get { return (BaseName == @"IIviDriverOperationIviCRepeatedCapabilityIdentification"); }
		}


		public bool IsIIviRepeatedCapabilityCollection
		{
			get { return (BaseName == @"IIviDriverOperationIviCRepeatedCapabilityCollection"); }
		}


		public bool IsRepCapInterface()
		{
			RepeatedCapability repCap;
			return IsRepCapInterface(out repCap);
		}


		public bool IsRepCapInterface(RepeatedCapability repCap)
		{
			RepeatedCapability outRepCap;
			// This is reference equality, and it is false for a null repCap because the out value
			// is non-null whenever the call returns true.
			return IsRepCapInterface(out outRepCap) && outRepCap == repCap;
		}


		[CLSCompliant(false)]
		public bool IsRepCapInterface(out RepeatedCapability repCap)
		{
			repCap = null;

			if (AssociatedRepeatedCapability != null)
			{
				// The match is on the namespace-qualified name, while
				// IsIIviRepeatedCapabilityIdentification compares BaseName, so the two checks use
				// different strings for the same base type.
				if (BaseInterfaces.Any(m => { return m.NamespaceQualifiedNameWithGenericArguments == @"IIviDriverOperation.IviCRepeatedCapabilityIdentification"; }))
				{
					repCap = AssociatedRepeatedCapability;
					return (true);
				}
			}
			else
			{
				// An interface with no associated repeated capability still counts as a rep cap
				// interface when it holds a RepCapCount property, and the capability is read from
				// that property.
				foreach (IviNetProperty prop in Properties)
				{
					if (prop.IsRepeatedCapabilityCountProperty)
					{
						// if the RepCap count property is present, this interface is the associated
						// repeated capability interface.
						repCap = prop.AssociatedRepeatedCapability;
						return (true);
					}
				}
			}
			return (false);
		}


		public bool IsRepCapCollectionInterface()
		{
			RepeatedCapability repCap_Ignored;
			return IsRepCapCollectionInterface(out repCap_Ignored);
		}


		public bool IsRepCapCollectionInterface(RepeatedCapability repCap)
		{
			RepeatedCapability outRepCap;
			return IsRepCapCollectionInterface(out outRepCap) && outRepCap == repCap;
		}


		[CLSCompliant(false)]
		public bool IsRepCapCollectionInterface(out RepeatedCapability repCap)
		{
			IviNetInterface repCapCollBaseIntf_Ignored;
			return IsRepCapCollectionInterface(out repCap, out repCapCollBaseIntf_Ignored);
		}


		[CLSCompliant(false)]
		public bool IsRepCapCollectionInterface(out RepeatedCapability repCap, out IviNetInterface repCapCollBaseIntf)
		{
			repCap = null;
			repCapCollBaseIntf = null;

			if (AssociatedRepeatedCapability != null)
			{
				// SingleOrDefault throws if more than one base interface name starts with this
				// prefix; zero matches give null and the method returns false.
				repCapCollBaseIntf = BaseInterfaces.SingleOrDefault(m => { return m.Name.StartsWith(@"IIviDriverOperation.IviCRepeatedCapabilityCollection", StringComparison.Ordinal); });
				if (repCapCollBaseIntf != null)
				{
					repCap = AssociatedRepeatedCapability;
					return (true);
				}
			}
			return (false);
		}


		/// <summary>
		/// Gets the repeated capability associated with this interface.
		/// </summary>
		/// <remarks>
		/// <para>
		/// If <c>this</c> IviNetInterface is associated with a repeated capability, the associated
		/// repeated capability is returned.
		/// </para>
		/// <para>
		/// Otherwise, this interface's parent interface chain is traced and the first parent type
		/// that is associated with a repeated capability is returned.
		/// </para>
		/// </remarks>
		/// <returns>
		/// The repeated capability associated with this interface, or <c>null</c> if no associated
		/// repeated capability is found.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public RepeatedCapability GetAssociatedRepCap()
		{
			RepeatedCapability repCap;

			if (IsRepCapInterface(out repCap))
			{
				return (repCap);
			}

			IviNetInterface firstParentInterface =
				GetFirstParentInterface();
			if (firstParentInterface != null)
			{
				// Walks up only the first parent at each level; returns null when the chain ends
				// without an associated capability.
				repCap =
					firstParentInterface.GetAssociatedRepCap();
			}

			return (repCap);
		}


		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public RepeatedCapability GetAssociatedCollectionStyleRepCap()
		{
			RepeatedCapability repCap;

			// A rep cap interface whose capability is not collection style falls through and
			// searches its parents instead.
			if (
				IsRepCapInterface(out repCap) 
				&&
				(repCap.Style == RepeatedCapabilityStyle.Collection)
			)
			{
				return (repCap);
			}

			IviNetInterface firstParentInterface =
				GetFirstParentInterface();
			if (firstParentInterface != null)
			{
				// This overwrites any non-collection capability that IsRepCapInterface put in
				// repCap above, so only a collection-style capability or null is returned.
				repCap =
					firstParentInterface.GetAssociatedCollectionStyleRepCap();
			}

			return (repCap);
		}


		/// <summary>
		/// Returns all the parent interfaces of this interface.
		/// </summary>
		/// <remarks>
		/// These are the interfaces that declare a property referring to this interface (getting
		/// the parent interfaces of the parent interfaces will take you further up the chain).
		/// Also, the parent interfaces are given in an arbitrary order.
		/// </remarks>
		/// <returns>
		/// The parent interfaces of this interface.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public IEnumerable<IviNetInterface> GetParentInterfaces()
		{
			foreach (IviNetProperty parentIntfProp in ParentAssembly.FindInterfaceReferenceProperties(this, false))
			{
				yield return (IviNetInterface)parentIntfProp.ParentType;
			}
		}


		/// <summary>
		/// Gets the first encountered parent interface of this interface.
		/// </summary>
		/// <returns>
		/// The first encountered parent interface, or <c>null</c> if the IviNetInterface is not 
		/// declared within another interface.
		/// </returns>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public IviNetInterface GetFirstParentInterface()
		{
			IviNetInterface firstParentInterface = null;

			IEnumerable<IviNetProperty> parentIntfProps =
				ParentAssembly.FindInterfaceReferenceProperties(this, false);

			// Calls FindInterfaceReferenceProperties once here; Any and First each enumerate the
			// returned sequence.
			if (parentIntfProps.Any())
			{
				IviNetProperty first = parentIntfProps.First();
				firstParentInterface = (IviNetInterface)first.ParentType;
			}

			return (firstParentInterface);
		}


		/// <summary>
		/// Gets all the child interfaces of this interface.
		/// </summary>
		/// <remarks>
		/// The interface accessor properties are recursively followed to find all the descendents
		/// of this interface.  Note that infinite recursion is possible if two interfaces refer
		/// to each other (a "circular reference").  To avoid this condition do not interlink
		/// your interfaces.
		/// </remarks>
		/// <param name="includeChildRepCaps">
		/// If <c>true</c>, the repeated capability interface referenced by the inherited repeated
		/// capability collection interface is including in the result.  If repeated capability
		/// collection interfaces are "walking" their way around descendents, setting this to
		/// <c>true</c> will create an infinite loop (because the repCap interface refers
		/// to the repCap collection interface and vice versa).
		/// </param>
		/// <returns>
		/// The child interfaces of this interface.  If no child interfaces are found this returns
		/// an empty sequence.
		/// </returns>
		public IEnumerable<IviNetInterface> GetChildInterfaces(bool includeChildRepCaps)
		{
			var result = new HashSet<IviNetInterface>();

			List<IviNetProperty> intfRefProps = Properties.Where(p => p.IsInterfaceReferenceProperty).ToList();

			// Special hack: This interface is a repCap collection interface, but its base interface
			// declares only one property.  This property is the interface reference property that 
			// refers to the repeated capability interface.  Add this property to the list of
			// properties to be examined.
			if (includeChildRepCaps)
			{
				if (IsRepCapCollectionInterface())
				{
					// Reached only when IsRepCapCollectionInterface is true, and the collection
					// interfaces built here add the generic collection as their only base, so
					// index zero is assumed to be it.
					var childProp = BaseInterfaces[0].Properties[@"Item"];
					if (childProp != null)
					{
						intfRefProps.Add(childProp);
					}
				}
			}

			foreach (var refdProps in intfRefProps)
			{
				// Every property in this list is an interface reference or the collection's Item
				// property, so its type is taken to be an IviNetInterface; any other type makes
				// the cast throw.
				var refdIntf = (IviNetInterface)refdProps.Type;
				if (!(result.Contains(refdIntf)))
				{
					result.Add(refdIntf);
				}
				// Recurses with no visited set, so two interfaces that reference each other
				// recurse until the stack overflows; the HashSet only removes duplicates from the
				// result.
				foreach (var childIntf in refdIntf.GetChildInterfaces(includeChildRepCaps))
				{
					result.Add(childIntf);
				}
			}

			return (result);
		}


		public IviNetProperty FindFirstReferencingProperty()
		{
			IviNetProperty result = null;

			RepeatedCapability repCap;
			if (IsRepCapInterface(out repCap) && (repCap.Style == RepeatedCapabilityStyle.Collection))
			{
				// Collection-style rep cap interfaces are reached through the rep cap indexer, not
				// through an interface reference property.
				return (ParentAssembly.FindRepCapIndexer(repCap, false));
			}
			else
			{
				foreach (var intf in ParentAssembly.Interfaces)
				{
					foreach (var prop in intf.Properties)
					{
						if (prop.IsInterfaceReferenceProperty)
						{
							if (prop.Type == this)
							{
								result = prop;
								// Leaves only the inner loop, so the outer loop goes on and a
								// later matching property in another interface replaces this one;
								// the result is the last match found, not the first.
								break;
							}
						}
					}
				}
			}

			return (result);
		}
	}
}
