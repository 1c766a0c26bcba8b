namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Abstract base class for the class <see cref="IviNetClass"/>
    /// and the structure <see cref="IviNetStructure"/>.
    /// </summary>
    public abstract class IviNetTypeMemberImplementer : IviNetTypeMemberContainer
    {
        /// <summary>
        /// Initializes a new instance of <c>IviNetTypeMemberImplementer</c>
        /// representing a generic type definition, the type parameter name
        /// of which is specified by the <paramref name="genericParamName"/> arg.
        /// </summary>
        /// <param name="genericParamName">
        /// One or more type parameter names, in the order they are declared
        /// in the definition of the generic type.
        /// </param>
        protected IviNetTypeMemberImplementer(params string[] genericParamName)
            : base(genericParamName)
        {
        }

        /// <summary>
        /// Initializes a new instance of <c>IviNetTypeMemberImplementer</c> that
        /// represents the specified non-generic type imported into the
        /// object model.
        /// </summary>
        /// <param name="importedType">.NET type information needed
        /// to initialize the object model type.</param>
        protected IviNetTypeMemberImplementer(Type importedType)
            : base(importedType)
        {
        }

        /// <inheritdoc/>
        public override IEnumerable<IviNetTypeMember> GetAllMembers(
            bool includeInheritedInterfaceMembers)
        {
            // Own members come first, so a caller that stops early never reaches interface
            // members.
            foreach (var member in GetMembers())
            {
                yield return member;
            }

            // If these members are not being requested, exit now.
            if (!includeInheritedInterfaceMembers)
            {
                // With false, only the type's own declared members are returned, which is what the
                // add, lookup and removal paths here rely on.
                yield break;
            }

            // Members of each listed base interface follow in list order; an interface reached
            // through two paths can yield its members twice.
            foreach (var intf in BaseInterfaces)
            {
                // Don't present the members of a base interface if the
                // implementing type also derives from the interface.
                if (DerivesFromType(intf))
                {
                    // Skipping here keeps the interface's members from being listed both as
                    // implemented members and again through the base list.
                    continue;
                }

                // Passing true pulls in the members of the interface's own base interfaces as
                // well, to any depth.
                foreach (var member in intf.GetAllMembers(true))
                {
                    yield return member;
                }
            }
        }

        /// <summary>
        /// Adds all member declarations of the specified interface and its
        /// inherited interfaces to the implementing type, and adds the
        /// specified interface to the implementing type's implemented
        /// interfaces list.
        /// </summary>
        /// <param name="intf">The implemented interface to add.</param>
        /// <param name="typeCache">A type cache containing
        /// the passing member reference infos of the members being added.</param>
        /// <returns>A list of the <c>IviNetTypeMember</c> objects that were
        /// added to the implementing type.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="intf"/>
        /// -or-
        /// <paramref name="typeCache"/>
        /// </exception>
        public virtual IEnumerable<IviNetTypeMember> AddImplementedInterface(
            IviNetInterface intf,
            IviNetTypeCache typeCache)
        {
            // A public caller always names a direct base interface, so the interface is always put
            // on the BaseInterfaces list.
            return AddImplementedInterface(intf, typeCache, true);
        }

        /// <summary>
        /// Adds all member declarations of the specified interface and its
        /// inherited interfaces to the implementing type, and possibly adds
        /// the specified interface to the implementing type's implemented
        /// interfaces list.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If <paramref name="isDirectBaseInterface"/> is <see langword="true"/>,
        /// the specified interface will be added to the implementing type's
        /// implemented interface list.
        /// </para>
        /// <para>
        /// Member declarations of an inherited interface are only added to the
        /// implementing type if no member of the implementing type already
        /// implements that interface.
        /// </para>
        /// </remarks>
        /// <param name="intf">The implemented interface to add.</param>
        /// <param name="typeCache">A type cache containing
        /// the passing member reference infos of the members being added.</param>
        /// <param name="isDirectBaseInterface">
        /// <see langword="true"/> if <paramref name="intf"/> is a direct base
        /// interface of the implementing type.</param>
        /// <returns>A list of the <c>IviNetTypeMember</c> objects that were
        /// added to the implementing type.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="intf"/>
        /// -or-
        /// <paramref name="typeCache"/>
        /// </exception>
        public virtual IEnumerable<IviNetTypeMember> AddImplementedInterface(
            IviNetInterface intf,
            IviNetTypeCache typeCache,
            bool isDirectBaseInterface)
        {
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            if (typeCache == null)
            {
                throw new ArgumentNullException("typeCache");
            }

            // Members must be loaded before they are cloned; without this an interface not yet
            // filled in would add nothing.
            intf.EnsureTypeMembersExist(typeCache);

            if (isDirectBaseInterface)
            {
                // Inherited interfaces are not listed here; they are only reached through the
                // direct one when members are listed.
                BaseInterfaces.Add(intf);
            }

            // The set keeps the result free of repeats when the same member object is returned by
            // more than one add step.
            var newMembers = new HashSet<IviNetTypeMember>(
                AddAllMembersOfInterface(intf, typeCache));
            foreach (var baseIntf in intf.GetAllBaseInterfaces())
            {
                // Each inherited interface is filled in before the check below, because the check
                // and the copy both read its members.
                baseIntf.EnsureTypeMembersExist(typeCache);
                // The check reads own members only, so members added for an earlier interface in
                // this loop count as well; a base shared by two paths is added once.
                if (GetAllMembers(false).Any(m => m.IsImplementingInterface(baseIntf)))
                {
                    // A member of the implementing type already implements
                    // 'baseIntf', so we do nothing.
                }
                else
                {
                    newMembers.UnionWith(AddAllMembersOfInterface(baseIntf, typeCache));
                }
            }

            return newMembers;
        }

        // Adds all members of the specified interface to the implementing type.
        private IEnumerable<IviNetTypeMember> AddAllMembersOfInterface(
            IviNetInterface intf,
            IviNetTypeCache typeCache)
        {
            // Order of the result is methods, then properties, then events, each in the
            // interface's own order.
            List<IviNetTypeMember> newMembers = new List<IviNetTypeMember>();

            foreach (var method in intf.Methods)
            {
                newMembers.Add(AddImplementedMethod(method, typeCache));
            }

            foreach (var prop in intf.Properties)
            {
                newMembers.Add(AddImplementedProperty(prop, typeCache));
            }

            foreach (var ev in intf.Events)
            {
                newMembers.Add(AddImplementedEvent(ev, typeCache));
            }

            return newMembers;
        }

        /// <summary>
        /// Adds the specified implemented member to the member collection of
        /// the same kind.
        /// </summary>
        /// <param name="intfMember">The implemented member to add.</param>
        /// <param name="typeCache">A type cache containing
        /// the passing member reference infos of the member being added.</param>
        /// <returns>The added member.</returns>
        public virtual IviNetTypeMember AddImplementedMember(IviNetTypeMember intfMember, IviNetTypeCache typeCache)
        {
            // Stays null when the member is none of the three kinds, and null is then returned
            // with nothing added.
            IviNetTypeMember naw = null;

            var method = intfMember as IviNetMethod;
            if (method != null)
            {
                naw = AddImplementedMethod(method, typeCache);
            }
            else
            {
                var prop = intfMember as IviNetProperty;
                if (prop != null)
                {
                    naw = AddImplementedProperty(prop, typeCache);
                }
                else
                {
                    var ev = intfMember as IviNetEvent;
                    if (ev != null)
                    {
                        naw = AddImplementedEvent(ev, typeCache);
                    }
                }
            }

            return naw;
        }

        /// <summary>
        /// Adds the specified implemented method to the behavior of the
        /// implementing object.
        /// </summary>
        /// <param name="intfMeth">The implemented method to add.</param>
        /// <param name="typeCache">A type cache containing
        /// the passing member reference info of the method being added.</param>
        /// <returns>The added method.</returns>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="intfMeth"/> does not belong to a member of
        /// type <c>IviNetInterface</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="intfMeth"/> is <see langword="null"/>.
        /// </exception>
        public virtual IviNetMethod AddImplementedMethod(IviNetMethod intfMeth, IviNetTypeCache typeCache)
        {
            if (intfMeth == null)
            {
                throw new ArgumentNullException("intfMeth");
            }

            // Only members declared on an interface may be copied in; cloning a member of a class
            // or structure would tie two types to one member.
            if (!(intfMeth.ParentType is IviNetInterface))
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.MemberNotOfInterface, intfMeth.Name, intfMeth.ParentType.Name));
            }

            // Methods clone with the implementation flag set, unlike properties and events, which
            // use a plain clone.
            IviNetMethod naw = (IviNetMethod)intfMeth.CloneForImplementation(true, typeCache);
            naw.ParentType = this;
            // Linking the copy back to its source is what later lookups and
            // RemoveImplementedInterface match on.
            naw.ImplementedInterfaceMembers.Add(intfMeth);
            Methods.Add(naw);
            return naw;
        }

        /// <summary>
        /// Adds the specified implemented property to the behavior of the
        /// implementing object.
        /// </summary>
        /// <param name="intfProp">The implemented property to add.</param>
        /// <param name="typeCache">A type cache containing
        /// the passing member reference info of the property being added.</param>
        /// <returns>The added property.</returns>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="intfProp"/> does not belong to a member of
        /// type <c>IviNetInterface</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="intfProp"/> is <see langword="null"/>.
        /// </exception>
        public virtual IviNetProperty AddImplementedProperty(IviNetProperty intfProp, IviNetTypeCache typeCache)
        {
            if (intfProp == null)
            {
                throw new ArgumentNullException("intfProp");
            }

            if (!(intfProp.ParentType is IviNetInterface))
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.MemberNotOfInterface, intfProp.Name, intfProp.ParentType.Name));
            }

            IviNetProperty naw = (IviNetProperty)intfProp.Clone(typeCache);
            naw.ParentType = this;
            naw.ImplementedInterfaceMembers.Add(intfProp);
            Properties.Add(naw);
            return naw;
        }

        /// <summary>
        /// Adds the specified implemented event to the behavior of the
        /// implementing object.
        /// </summary>
        /// <param name="intfEvent">The implemented event to add.</param>
        /// <param name="typeCache">A type cache containing
        /// the passing member reference info of the event being added.</param>
        /// <returns>The added event.</returns>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="intfEvent"/> does not belong to a member of
        /// type <c>IviNetInterface</c>.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="intfEvent"/> is <see langword="null"/>.
        /// </exception>
        public virtual IviNetEvent AddImplementedEvent(IviNetEvent intfEvent, IviNetTypeCache typeCache)
        {
            if (intfEvent == null)
            {
                throw new ArgumentNullException("intfEvent");
            }

            if (!(intfEvent.ParentType is IviNetInterface))
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.CurrentCulture,
                    Resources.MemberNotOfInterface, intfEvent.Name, intfEvent.ParentType.Name));
            }

            IviNetEvent naw = (IviNetEvent)intfEvent.Clone(typeCache);
            naw.ParentType = this;
            naw.ImplementedInterfaceMembers.Add(intfEvent);
            Events.Add(naw);
            return naw;
        }

        /// <summary>
        /// Removes all implemented members that come from the specified
        /// interface.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Each <c>IviNetTypeMember</c> object on the implementing object
        /// keeps track of which implemented member(s) it implements. If a
        /// member only implements an operation from
        /// <paramref name="intf"/> or its inherited interfaces, it will be removed.
        /// </para>
        /// <para>
        /// <paramref name="intf"/> is also removed from the implementing
        /// object's <see cref="BaseInterfaces"/> list.
        /// </para>
        /// </remarks>
        /// <param name="intf">The interface whose members are to be
        /// removed.</param>
        /// <returns>A list of <see cref="IviNetTypeMember"/> objects
        /// that were removed from the implementing object.</returns>
        public virtual IEnumerable<IviNetTypeMember> RemoveImplementedInterface(
            IviNetInterface intf)
        {
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            // The interface is first, then every inherited interface, so members coming from any
            // of them are matched.
            var baseInterfacesToRemove =
                new[] { intf }.Concat(intf.GetAllBaseInterfaces()).ToList();

            // We need to remove all members that come from the interface
            // that we're removing.
            var removedMembers = new List<IviNetTypeMember>();
            // The list is copied first because the Methods, Properties and Events collections
            // change inside the loop.
            foreach (
                var member in
                    GetAllMembers(true)
                        .Where(m => baseInterfacesToRemove.Any(m.IsImplementingInterface))
                        .ToList())
            {
                // A member implementing more than one interface member is
                // kept; only the implementation of the removed interface's
                // member is dropped from it.
                if (member.ImplementedInterfaceMembers.Count == 1)
                {
                    // The member counts as removed only when this interface member was its single
                    // link.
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
                            // Remove as event; all members that are not
                            // methods or properties must be events.
                            IviNetEvent ev = (IviNetEvent)member;
                            Events.Remove(ev);
                        }
                    }
                }
                else
                {
                    IviNetTypeMember implementedMemberToRemove;
                    // A link to a generic interface is checked against the generic type
                    // definition, since the removed interface may be that definition.
                    if (member.ImplementedInterfaceMembers.Any(
                        member_ => member_.ParentType.IsGenericType))
                    {
                        // Members of generic interfaces are matched by the
                        // generic type definition.
                        implementedMemberToRemove =
                            member.ImplementedInterfaceMembers.First(
                                member_ =>
                                    baseInterfacesToRemove.Contains(
                                        member_.ParentType.GenericTypeDefinition as IviNetInterface));
                    }
                    else
                    {
                        // First throws if no link points at one of the interfaces being removed;
                        // the Where filter above is what keeps one present.
                        implementedMemberToRemove =
                            member.ImplementedInterfaceMembers.First(
                                member_ => baseInterfacesToRemove.Contains(member_.ParentType as IviNetInterface));
                    }

                    // The member stays on the type with its other links intact.
                    member.ImplementedInterfaceMembers.Remove(
                        implementedMemberToRemove);
                }
            }

            // Remove the interface from the list of base interfaces.
            IviNetInterface intfToRemove = intf.IsGenericType
                ? BaseInterfaces.FirstOrDefault(
                    i =>
                        i.GenericTypeDefinition ==
                        intf.GenericTypeDefinition)
                : intf;
            // For a generic interface no matching entry may exist, so null is checked before
            // removing.
            if (intfToRemove != null)
            {
                BaseInterfaces.Remove(intfToRemove);
            }

            return removedMembers;
        }

        /// <summary>
        /// Gets all members implementing the specified interface's
        /// member(s) or the interface itself.
        /// </summary>
        /// <param name="intf">The interface that the returned members
        /// implement.</param>
        /// <returns>A list of the <see cref="IviNetTypeMember"/> objects for
        /// the specified interface.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="intf"/>
        /// </exception>
        public IEnumerable<IviNetTypeMember> GetMembersImplementingInterface(IviNetInterface intf)
        {
            if (intf == null)
            {
                throw new ArgumentNullException("intf");
            }

            // Own members only; a member counts when it implements the interface or any interface
            // it inherits.
            return GetAllMembers(false).Where(
                m =>
                    m.IsImplementingInterface(intf) ||
                    intf.GetAllBaseInterfaces().Any(m.IsImplementingInterface));
        }

        /// <summary>
        /// Gets the member implementing the specified interface member, or,
        /// in the absence of the specified member being implemented by this
        /// object, returns <see langword="null"/>.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the specified member object, which must be a
        /// direct or indirect subtype of <see cref="IviNetTypeMember"/>.
        /// </typeparam>
        /// <param name="member">The member that an implemented member must
        /// implement to be returned.</param>
        /// <returns>The member implementing the specified member, or
        /// <see langword="null"/> if the specified member is not implemented.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="member"/> is <see langword="null"/>.
        /// </exception>
        public T GetMemberImplementingInterfaceMember<T>(T member)
            where T : IviNetTypeMember
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            // SingleOrDefault throws when two members implement the same interface member, and the
            // cast fails unless the match is of type T.
            return
                (T)GetAllMembers(false)
                    .SingleOrDefault(m => m.IsImplementingInterfaceMember(member));
        }
    }
}
