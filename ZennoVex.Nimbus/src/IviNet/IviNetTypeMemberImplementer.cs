#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

#endregion

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
	/// Encapsulates functionality related to the ability to implement interface
	/// members.
	/// </summary>
	public abstract class IviNetTypeMemberImplementer : IviNetTypeMemberContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IviNetTypeMemberImplementer"/> class.
		/// </summary>
		/// <param name="genericParamName">
		/// An array that defines how to name the generic parameters this
		/// <see cref="IviNetTypeMemberImplementer"/> contains.
		/// </param>
		protected IviNetTypeMemberImplementer(params string[] genericParamName)
			: base(genericParamName)
		{
			// no action
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IviNetTypeMemberImplementer"/> class.
		/// </summary>
		/// <param name="importedType">
		/// The type this <see cref="IviNetTypeMemberImplementer"/> imports.
		/// </param>
		protected IviNetTypeMemberImplementer(Type importedType)
			: base(importedType)
		{
			// no action
		}

		/// <summary>
		/// Gets all members implemented by this object, or implied (in the case of an interface).
		/// </summary>
		/// <param name="includeInheritedInterfaceMembers">
		/// If <see langword="true"/>, this method returns all interface members this
		/// <see cref="IviNetTypeMemberImplementer"/> inherits from its base type.
		/// </param>
		/// <returns></returns>
		public override IEnumerable<IviNetTypeMember> GetAllMembers(bool includeInheritedInterfaceMembers)
		{
			// Members declared directly on this type come first, before any interface members, so
			// callers see this type's own members ahead of inherited ones.
			foreach (var mem in GetMembers())
			{
				yield return mem;
			}

			if (includeInheritedInterfaceMembers)
			{
				// With the flag set, members of base interfaces are yielded recursively. Members
				// reachable through more than one base interface can appear more than once.
				foreach (var intf in BaseInterfaces)
				{
					// A base interface this type already derives from is skipped.
					if (DerivesFromType(intf))
						continue;

					foreach (var mem in intf.GetAllMembers(true))
					{
						yield return mem;
					}
				}
			}
		}

		/// <summary>
		/// Adds members of the specified interface to this type.
		/// </summary>
		/// <param name="intf">
		/// The <see cref="IviNetInterface"/> to implement.
		/// </param>
		/// <param name="typeCache">
		/// <see cref="IviNetTypeCache"/> to use for getting the members to
		/// implement.
		/// </param>
		/// <returns>
		/// A collection of <see cref="IviNetTypeMember"/> objects that define the
		/// members that were added.
		/// </returns>
		public virtual IEnumerable<IviNetTypeMember> AddImplementedInterface(IviNetInterface intf,
			IviNetTypeCache typeCache)
		{
			return AddImplementedInterface(intf, typeCache, true);
		}

		/// <summary>
		/// Adds members of the specified interface to this type.
		/// </summary>
		/// <param name="intf">
		/// The <see cref="IviNetInterface"/> to implement.
		/// </param>
		/// <param name="typeCache">
		/// <see cref="IviNetTypeCache"/> to use for getting the members to
		/// implement.
		/// </param>
		/// <param name="isDirectBaseInterface">
		/// <see langword="true"/> to specify that the <paramref name="intf"/>
		/// is directly implemented (i.e., as a base interface of the current
		/// instance); <see langword="false"/> to specify that the
		/// <paramref name="intf"/> isn't directly implemented (i.e.,
		/// implemented by virture of inheriting from a base interface).
		/// </param>
		/// <returns>
		/// A collection of <see cref="IviNetTypeMember"/> objects that define the
		/// members that were added.
		/// </returns>
		[SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "L'Object added to" +
			" ChildObjects and is disposed (well, should be disposed) by the instance to which it was added.")]
		public virtual IEnumerable<IviNetTypeMember> AddImplementedInterface(IviNetInterface intf,
			IviNetTypeCache typeCache, bool isDirectBaseInterface)
		{
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}
			if (typeCache == null)
			{
				throw new ArgumentNullException("typeCache");
			}

			// The interface's members must exist before they are cloned. Otherwise the loops in
			// AddMembersForInterface would find empty collections and add nothing.
			intf.EnsureTypeMembersExist(typeCache);

			if (isDirectBaseInterface)
			{
				// Only a directly implemented interface is recorded in BaseInterfaces. Inherited
				// interfaces get their members added but are not listed.
				BaseInterfaces.Add(intf);
			}

			// A HashSet keeps the returned collection free of duplicates when base-interface
			// members are merged in below.
			var newMembers = new HashSet<IviNetTypeMember>(AddMembersForInterface(intf, typeCache));

			foreach (var baseIntf in intf.GetAllBaseInterfaces())
			{
				baseIntf.EnsureTypeMembersExist(typeCache);

				// A base interface is skipped if any existing member already implements it. This
				// stops a second implementing member being added when two interfaces share a base.
				if (!GetAllMembers(false).Any(m => m.IsImplementingInterface(baseIntf)))
				{
					newMembers.UnionWith(AddMembersForInterface(baseIntf, typeCache));
				}
			}

			return newMembers;
		}

		/// <summary>
		/// Methods, then properties, then events are appended to this type in interface order. Each
		/// added member is returned.
		/// </summary>
		private IEnumerable<IviNetTypeMember> AddMembersForInterface(IviNetInterface intf,
			IviNetTypeCache typeCache)
		{
			var members = new List<IviNetTypeMember>();

			foreach (var method in intf.Methods)
			{
				members.Add(AddImplementedMethod(method, typeCache));
			}
			foreach (var prop in intf.Properties)
			{
				members.Add(AddImplementedProperty(prop, typeCache));
			}
			foreach (var evt in intf.Events)
			{
				members.Add(AddImplementedEvent(evt, typeCache));
			}

			return members;
		}

		/// <summary>
		/// Adds a member that implements an interface member.
		/// </summary>
		/// <param name="intfMember">
		/// The interface member to add.
		/// </param>
		/// <param name="typeCache">
		/// <see cref="IviNetTypeCache"/> to use for getting the members to
		/// implement.
		/// </param>
		/// <returns>
		/// An <see cref="IviNetTypeMember"/> object that defines the member that was
		/// added.
		/// </returns>
		public virtual IviNetTypeMember AddImplementedMember(IviNetTypeMember intfMember, IviNetTypeCache typeCache)
		{
			// Null is returned when the member is not a method, property or event. Null input also
			// gives null here rather than an exception.
			IviNetTypeMember member = null;
			var method = intfMember as IviNetMethod;
			if (method != null)
			{
				member = AddImplementedMethod(method, typeCache);
			}
			else
			{
				var prop = intfMember as IviNetProperty;
				if (prop != null)
				{
					member = AddImplementedProperty(prop, typeCache);
				}
				else
				{
					var evt = intfMember as IviNetEvent;
					if (evt != null)
					{
						member = AddImplementedEvent(evt, typeCache);
					}
				}
			}

			return member;
		}

		/// <summary>
		/// Adds a method that implements an interface method.
		/// </summary>
		/// <param name="intfMeth">
		/// The interface method to add.
		/// </param>
		/// <param name="typeCache">
		/// <see cref="IviNetTypeCache"/> to use for getting the members to
		/// implement.
		/// </param>
		/// <returns>
		/// An <see cref="IviNetMethod"/> object that defines the method that was
		/// added.
		/// </returns>
		public virtual IviNetMethod AddImplementedMethod(IviNetMethod intfMeth, IviNetTypeCache typeCache)
		{
			if (intfMeth == null)
			{
				throw new ArgumentNullException("intfMeth");
			}
			// Only members declared on an interface can be implemented. A class member here throws
			// with the member and parent names.
			if (!(intfMeth.ParentType is IviNetInterface))
			{
				throw new InvalidOperationException(
					string.Format(CultureInfo.CurrentCulture, Resources.TypeMemberNotInInterface,
					intfMeth.Name, intfMeth.ParentType.Name));
			}

			// The clone is repointed at this type and linked back to the interface method it
			// implements.
			var method = (IviNetMethod)intfMeth.Clone(true, typeCache);
			method.ParentType = this;
			method.ImplementedInterfaceMembers.Add(intfMeth);
			// The IVI-C mappings are cleared, so the clone does not carry the interface's function
			// and parameter mappings into the implementing type.
			method.IviCFunction = null;
			method.ReturnValueIviCParameter = null;

			foreach (var param in method.Parameters)
			{
				param.IviCParameter = null;
			}

			Methods.Add(method);
			return method;
		}

		/// <summary>
		/// Adds a property that implements an interface property.
		/// </summary>
		/// <param name="intfProp">
		/// The interface property to add.
		/// </param>
		/// <param name="typeCache">
		/// <see cref="IviNetTypeCache"/> to use for getting the members to
		/// implement.
		/// </param>
		/// <returns>
		/// An <see cref="IviNetProperty"/> object that defines the property that was
		/// added.
		/// </returns>
		public virtual IviNetProperty AddImplementedProperty(IviNetProperty intfProp, IviNetTypeCache typeCache)
		{
			if (intfProp == null)
			{
				throw new ArgumentNullException("intfProp");
			}
			if (!(intfProp.ParentType is IviNetInterface))
			{
				throw new InvalidOperationException(
					string.Format(CultureInfo.CurrentCulture, Resources.TypeMemberNotInInterface,
					intfProp.Name, intfProp.ParentType.Name));
			}

			// The property is cloned and its IVI-C attribute link is cleared, for the same reason
			// as in AddImplementedMethod.
			var prop = (IviNetProperty)intfProp.Clone(typeCache);
			prop.ParentType = this;
			prop.ImplementedInterfaceMembers.Add(intfProp);
			prop.IviCAttribute = null;

			Properties.Add(prop);
			return prop;
		}

		/// <summary>
		/// Adds an event that implements an interface event.
		/// </summary>
		/// <param name="intfEvent">
		/// The interface event to add.
		/// </param>
		/// <param name="typeCache">
		/// <see cref="IviNetTypeCache"/> to use for getting the members to
		/// implement.
		/// </param>
		/// <returns>
		/// An <see cref="IviNetEvent"/> object that defines the event that was
		/// added.
		/// </returns>
		public virtual IviNetEvent AddImplementedEvent(IviNetEvent intfEvent, IviNetTypeCache typeCache)
		{
			if (intfEvent == null)
			{
				throw new ArgumentNullException("intfEvent");
			}
			if (!(intfEvent.ParentType is IviNetInterface))
			{
				throw new InvalidOperationException(
					string.Format(CultureInfo.CurrentCulture, Resources.TypeMemberNotInInterface,
					intfEvent.Name, intfEvent.ParentType.Name));
			}

			// Events have no IVI-C mapping to clear, so only the parent and the implemented-member
			// link are set.
			var evt = (IviNetEvent)intfEvent.Clone(typeCache);
			evt.ParentType = this;
			evt.ImplementedInterfaceMembers.Add(intfEvent);

			Events.Add(evt);
			return evt;
		}

		/// <summary>
		/// Removes the implementation of an interface.
		/// </summary>
		/// <param name="intf">The interface to remove.</param>
		/// <returns>
		/// The collection of <see cref="IviNetTypeMember"/> objects that were
		/// removed.
		/// </returns>
		/// <remarks>
		/// <para>
		/// The members that implemented the interface and its base interfaces are
		/// removed, and <paramref name="intf"/> is removed from
		/// <see cref="BaseInterfaces"/>.
		/// </para>
		/// </remarks>
		public virtual IEnumerable<IviNetTypeMember> RemoveImplementedInterface(IviNetInterface intf)
		{
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}

			var baseInterfacesToRemove = new List<IviNetInterface> { intf };

			// A root interface has no base interfaces to collect, so only intf itself is removed.
			if (!intf.IsRootInterface)
			{
				baseInterfacesToRemove.AddRange(intf.GetAllBaseInterfaces().ToList());
			}

			var removedMembers = new List<IviNetTypeMember>();

			// The query is materialised with ToList because the loop body removes items from
			// Methods, Properties and Events while it runs.
			foreach (var member in GetAllMembers(true).Where(
				m => baseInterfacesToRemove.Any(i => m.IsImplementingInterface(i))).ToList())
			{
				// A member that implements only this interface is deleted outright. A member
				// shared with other interfaces only loses its link to this one.
				if (member.ImplementedInterfaceMembers.Count == 1)
				{
					removedMembers.Add(member);

					var method = member as IviNetMethod;
					if (method != null)
					{
						Methods.Remove(method);
					}
					else
					{
						var prop = member as IviNetProperty;
						if (prop != null)
						{
							Properties.Remove(prop);
						}
						else
						{
							// Anything that is not a method or property is assumed to be an event.
							// Any other member kind would throw InvalidCastException here.
							Events.Remove((IviNetEvent)member);
						}
					}
				}
				else
				{
					IviNetTypeMember removeImplementedMember;

					// Generic interface members are matched by their generic type definition,
					// since the constructed parent is not the same object as the entry in
					// baseInterfacesToRemove. First throws if nothing matches.
					if (member.ImplementedInterfaceMembers.Any(
						(mem) => mem.ParentType.IsGenericType))
					{
						removeImplementedMember = member.ImplementedInterfaceMembers.First(
						(mem) => 
							baseInterfacesToRemove.Contains(mem.ParentType.GenericTypeDefinition as IviNetInterface)
						);
					}
					else
					{
						removeImplementedMember = member.ImplementedInterfaceMembers.First(
						(mem) => baseInterfacesToRemove.Contains(mem.ParentType as IviNetInterface)
						);
					}
					
					member.ImplementedInterfaceMembers.Remove(removeImplementedMember);
				}
			}

			// For a generic interface, the stored constructed base interface is found by its
			// generic type definition. If none is found, BaseInterfaces is left unchanged.
			IviNetInterface intfToRemove = intf.IsGenericType
				? BaseInterfaces.FirstOrDefault(intfToSearch =>
					(intfToSearch.GenericTypeDefinition == intf.GenericTypeDefinition))
				: intf;

			if (intfToRemove != null)
			{
				BaseInterfaces.Remove(intfToRemove);
			}

			return removedMembers;
		}

		/// <summary>
		/// Gets the member (method, property, or event) in the specified interface
		/// that is implemented by the current instance.
		/// </summary>
		/// <param name="intf">The interface to check.</param>
		/// <returns>
		/// A collection of <see cref="IviNetTypeMember"/> objects that represent
		/// the members in the specified interface that are implemented by the
		/// current instance of this class.
		/// </returns>
		public IEnumerable<IviNetTypeMember> GetMembersImplementingInterface(IviNetInterface intf)
		{
			if (intf == null)
			{
				throw new ArgumentNullException("intf");
			}

			// Members that implement any of intf's base interfaces are also included, not only
			// intf's own members.
			return GetAllMembers(false).Where(m => (m.IsImplementingInterface(intf) || (intf.GetAllBaseInterfaces().Any((i) => m.IsImplementingInterface(i)))));
		}

		/// <summary>
		/// Gets the member that implements an interface member.
		/// </summary>
		/// <typeparam name="T">
		/// The type that represents the type member to search for and return.
		/// </typeparam>
		/// <param name="member">
		/// The interface member to search for.
		/// </param>
		/// <returns>
		/// The <typeparamref name="T"/> that implements <paramref name="member"/>,
		/// or <see langword="null"/> if no such <typeparamref name="T"/> is
		/// found.
		/// </returns>
		public T GetMemberImplementingInterfaceMember<T>(T member) where T : IviNetTypeMember
		{
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}

			// SingleOrDefault throws InvalidOperationException if more than one member implements
			// the same interface member.
			return (T)GetAllMembers(false).SingleOrDefault(cMem => cMem.IsImplementingInterfaceMember(member));
		}
	}
}
