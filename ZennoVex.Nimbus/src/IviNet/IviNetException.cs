/*
 * Represents an exception class as an IviNetClass with its own EntityType tag, optionally built
 * from a reflected Type.
 */
namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using ZennoVex.Nimbus;

    public sealed class IviNetException : IviNetClass
    {
        public IviNetException()
            : this(null)
        {
        }

        public IviNetException(Type importedType)
            : base(importedType)
        {
        }

        public override EntityType EntityType
        {
            get
            {
                return ZennoVex.Nimbus.EntityType.IviNetException;
            }
        }

        public new IviNetException GenericTypeDefinition
        {
            get
            {
                // Hides the base property to return a typed definition. A null passes through the
                // cast unchanged, but a definition of any other class throws InvalidCastException.
                return (IviNetException)base.GenericTypeDefinition;
            }
        }
    }
}
