/*
 * Represents a generic type parameter, recording the method or the type that declares it through
 * two separately settable references.
 */
namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using ZennoVex.Nimbus;

    [DebuggerDisplay("Name = {GetCSharpName()}, DeclaringType = {DeclaringType}, DeclaringMethod = {DeclaringMethod.GetCSharpSignature()}")]
    public sealed class IviNetGenericParameter : IviNetType
    {
        private IviNetMethod m_declaringMethod;
        private IviNetType m_declaringType;

        /// <summary>
        /// Passes a null Type to the base, for a parameter that is not taken from reflection.
        /// </summary>
        public IviNetGenericParameter()
            : this(null)
        {
        }

        public IviNetGenericParameter(Type importedType)
            : base(importedType)
        {
        }

        public override EntityType EntityType
        {
            get
            {
                return ZennoVex.Nimbus.EntityType.IviNetGenericParameter;
            }
        }

        public IviNetMethod DeclaringMethod
        {
            get
            {
                return this.m_declaringMethod;
            }
            set
            {
                this.m_declaringMethod = value;
            }
        }

        public IviNetType DeclaringType
        {
            get
            {
                return this.m_declaringType;
            }
            set
            {
                this.m_declaringType = value;
            }
        }

        public override string CSharpDeclarationKeyword
        {
            get
            {
                // A generic parameter has no declaration keyword of its own, so formatting code
                // receives an empty string in place of a word such as "class".
                return string.Empty;
            }
        }

        protected override void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
        }
    }
}
