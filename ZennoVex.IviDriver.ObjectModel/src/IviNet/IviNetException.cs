using System;
using System.Diagnostics.CodeAnalysis;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Represents an exception object that derives from <see cref="IviNetClass"/>
    /// since it can contain members, but can never be used to create a .NET property.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public sealed class IviNetException : IviNetClass
    {
        #region Constuctors

        /// <summary>
        /// Creates an exception that has not yet been imported.
        /// </summary>
        public IviNetException()
            : this(null)
        {
        }

        /// <summary>
        /// Creates an exception that has been imported from the specified type.
        /// </summary>
        /// <param name="importedType">
        /// .NET <see cref="Type"/> object that represents the exception that has been imported.
        /// </param>
        public IviNetException(Type importedType)
            : base(importedType)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of entity this object represents.
        /// </summary>
        public override EntityType EntityType
        {
            get
            {
                // Fixed kind, so code that switches on EntityType treats exceptions apart from
                // other classes.
                return ZennoVex.IviDriver.ObjectModel.EntityType.IviNetException;
            }
        }

        /// <summary>
        /// Gets the generic type definition.
        /// </summary>
        public new IviNetException GenericTypeDefinition
        {
            get
            {
                // The cast assumes a generic exception's definition is itself an IviNetException;
                // another kind would throw InvalidCastException.
                return (IviNetException)base.GenericTypeDefinition;
            }
        }

        #endregion
    }
}
