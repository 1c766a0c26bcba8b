/*
 * Describes an event declared on an IviNet type, optionally built from a reflected EventInfo, with
 * its handler delegate type and its visibility. Signature formatting, type-reference searches and
 * generic substitution all go through Delegate, so it must be set before any of those calls.
 * ImplementedEvent and HasSignature relate the event to the interface members it implements.
 */
namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using ZennoVex.Nimbus;

    public sealed class IviNetEvent : IviNetTypeMember
    {
        private IviNetDelegate m_delegate;
        private IviNetTypeMemberVisibility m_visibility;

        /// <summary>
        /// Passes a null EventInfo to the base, for an event that is not taken from reflection.
        /// </summary>
        public IviNetEvent()
            : this(null)
        {
        }

        public IviNetEvent(EventInfo importedEvent)
            : base(importedEvent)
        {
            // Visibility defaults to Public whether or not the event was imported. Callers change
            // it afterwards through the setter.
            this.Visibility = IviNetTypeMemberVisibility.Public;
        }

        public override EntityType EntityType
        {
            get
            {
                return ZennoVex.Nimbus.EntityType.IviNetEvent;
            }
        }

        public IviNetDelegate Delegate
        {
            get
            {
                return this.m_delegate;
            }
            set
            {
                this.m_delegate = value;
            }
        }

        public IviNetTypeMemberVisibility Visibility
        {
            get
            {
                return this.m_visibility;
            }
            set
            {
                this.m_visibility = value;
            }
        }

        public IviNetEvent ImplementedEvent
        {
            get
            {
                // More than one implemented member makes the answer ambiguous, so this throws
                // instead of picking one. With none, or when the single member is not an
                // IviNetEvent, the result is null.
                if (this.ImplementedInterfaceMembers.Count > 1)
                {
                    throw new AmbiguousMatchException("The event implements more than one interface member.");
                }
                return this.ImplementedInterfaceMembers.OfType<IviNetEvent>().FirstOrDefault();
            }
        }

        public override string GetCSharpSignature(FormatOptions options)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Builds the signature piece by piece. With both flags set, a delegate named
            // ChangedHandler on class Meter and an event named Changed give "ChangedHandler
            // Meter.Changed"; with neither flag, the result is just "Changed". A null Delegate
            // throws only when the return type is requested.
            if (options.Any(FormatOptions.ReturnType))
            {
                builder.Append(this.Delegate.GetCSharpName(options));
                builder.Append(' ');
            }
            if (options.Any(FormatOptions.ParentType))
            {
                builder.Append(this.ParentType.GetCSharpName(options));
                builder.Append('.');
            }
            builder.Append(this.Name);
            return builder.ToString();
        }

        protected internal override bool IsReferencingType(IviNetType type, HashSet<IviNetType> visitedTypes)
        {
            // An event refers to other types only through its delegate, so the search is handed to
            // the delegate along with the same visited set.
            return this.Delegate.IsReferencingType(type, false, visitedTypes);
        }

        protected internal override void GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes)
        {
            // Collection likewise goes only through the delegate, which fills the shared result
            // set and visited set.
            this.Delegate.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
        }

        public override bool HasSignature(IviNetTypeMember typeMember, bool ignoreImplementedInterfaces, IEnumerable<IviNetGenericParameter> wildcardTypes)
        {
            if (typeMember == null)
            {
                throw new ArgumentNullException("typeMember");
            }
            // Matching uses only the other member's name and its first implemented interface, with
            // empty parameter and generic-parameter lists, since an event has no parameters.
            return this.HasSignature(typeMember.Name, new IviNetType[0], new IviNetGenericParameter[0], typeMember.GetImplementedInterfaces().FirstOrDefault(), false, null);
        }

        internal override void ReplaceGenericParametersInTypes(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
        {
            // The substituted type is cast back to IviNetDelegate, so a replacement of any other
            // kind throws InvalidCastException.
            this.Delegate = (IviNetDelegate)this.Delegate.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
        }

        public override bool IsDirectIOMember
        {
            get
            {
                return false;
            }
        }

        public override void Validate(HashSet<IviNetType> validatedTypes, IviNetTypeMemberContainer parentType, DriverBase driver)
        {
            // The only check made is that a parent type is supplied.
            if (parentType == null)
            {
                throw new ArgumentNullException("parentType");
            }
        }
    }
}
