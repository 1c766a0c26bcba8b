namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The part that .NET methods and properties share: parameters, repeated capability,
    /// implementation style and state cache.
    /// </summary>
    public abstract class IviNetMethodAndPropertyBase : IviNetTypeMember
    {
        private NamedItemCollection<IviNetParameter> parameters;
        private RepeatedCapability associatedRepeatedCapability;
        private ImplementationStyle implementationStyle;
        private StateCacheInfo cache;
        private bool allowNull;

        protected IviNetMethodAndPropertyBase(MemberInfo importedMember)
            : base(importedMember)
        {
            this.Parameters = new NamedItemCollection<IviNetParameter>(p => p.Name);
            this.ImplementationStyle = ImplementationStyle.Manual;
            this.Cache = new StateCacheInfo();
        }

        /// <summary>
        /// Gets whether the member gives output: a return value, a readable value or an out parameter.
        /// </summary>
        public abstract bool HasOutput { get; }

        public NamedItemCollection<IviNetParameter> Parameters
        {
            get { return this.parameters; }
            private set { this.parameters = value; }
        }

        public RepeatedCapability AssociatedRepeatedCapability
        {
            get { return this.associatedRepeatedCapability; }
            set { this.associatedRepeatedCapability = value; }
        }

        public ImplementationStyle ImplementationStyle
        {
            get { return this.implementationStyle; }
            set { this.implementationStyle = value; }
        }

        public StateCacheInfo Cache
        {
            get { return this.cache; }
            set { this.cache = value; }
        }

        /// <summary>
        /// Gets or sets whether null is accepted for the member's value.
        /// </summary>
        public bool AllowNull
        {
            get { return this.allowNull; }
            set { this.allowNull = value; }
        }

        public bool ImplementationUsesInstrumentCommand
        {
            get
            {
                return (this.ImplementationStyle == ImplementationStyle.InstrumentCommand) ||
                       (this.ImplementationStyle == ImplementationStyle.ManualWithInstrumentCommand);
            }
        }

        /// <summary>
        /// Transforms the tokens of the member's instrument commands that pass the selector; with
        /// apply false the commands stay as they are and only the list of changes is given.
        /// </summary>
        public abstract IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken;

        /// <summary>
        /// Transforms the tokens of the member's instrument responses, as TransformCommands does.
        /// </summary>
        public abstract IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken;

        public IviNetParameter FindParameterByName(string name, bool ignoreCase)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            return this.Parameters.FirstOrDefault(p => string.Equals(p.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        public override bool HasSignature(string name, IList<IviNetType> paramTypes, IList<IviNetGenericParameter> genericParameters, IviNetInterface implementedInterface, bool ignoreImplementedInterfaces = false, IEnumerable<IviNetGenericParameter> wildcardTypes = null)
        {
            if (!base.HasSignature(name, paramTypes, genericParameters, implementedInterface, ignoreImplementedInterfaces, wildcardTypes))
            {
                return false;
            }

            return this.Parameters.Select(p => p.Type).SequenceEqual(paramTypes, this.GetParameterTypeComparer(genericParameters, wildcardTypes));
        }

        /// <summary>
        /// Gives the comparer that HasSignature uses on parameter types; a wildcard type matches any type.
        /// </summary>
        protected virtual IEqualityComparer<IviNetType> GetParameterTypeComparer(IList<IviNetGenericParameter> genericParameters, IEnumerable<IviNetGenericParameter> wildcardTypes)
        {
            return new WildcardTypeComparer(wildcardTypes);
        }

        protected internal override bool IsReferencingType(IviNetType type, HashSet<IviNetType> visitedTypes)
        {
            return this.Parameters.Any(p => p.Type.IsReferencingType(type, false, visitedTypes));
        }

        protected internal override void GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes)
        {
            foreach (IviNetParameter p in this.Parameters)
            {
                p.Type.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
            }
        }

        public override void CopyImplementationFrom(IviNetTypeMember member)
        {
            base.CopyImplementationFrom(member);

            IviNetMethodAndPropertyBase methOrProp = (IviNetMethodAndPropertyBase)member;
            this.ImplementationStyle = methOrProp.ImplementationStyle;
            this.Cache = (StateCacheInfo)methOrProp.Cache.Clone();
        }

        internal override object Clone(Dictionary<IviNetType, IviNetType> clonedTypeCache, IviNetTypeCache typeCache)
        {
            IviNetMethodAndPropertyBase clone = (IviNetMethodAndPropertyBase)base.Clone(clonedTypeCache, typeCache);
            clone.Parameters = new NamedItemCollection<IviNetParameter>(p => p.Name);
            foreach (IviNetParameter p in this.Parameters)
            {
                IviNetParameter newParam = p.Clone();
                newParam.ParentMethodOrProperty = clone;
                clone.Parameters.Add(newParam);
            }
            clone.Cache = (StateCacheInfo)this.Cache.Clone();
            return clone;
        }

        private sealed class WildcardTypeComparer : IEqualityComparer<IviNetType>
        {
            private readonly IEnumerable<IviNetGenericParameter> wildcardTypes;

            internal WildcardTypeComparer(IEnumerable<IviNetGenericParameter> wildcardTypes)
            {
                this.wildcardTypes = wildcardTypes;
            }

            public bool Equals(IviNetType x, IviNetType y)
            {
                if (x == y)
                {
                    return true;
                }
                return (this.wildcardTypes != null) && (this.wildcardTypes.Contains(x) || this.wildcardTypes.Contains(y));
            }

            public int GetHashCode(IviNetType obj)
            {
                return 1;
            }
        }
    }
}
