namespace ZennoVex.Nimbus.IviC
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using EvneVex.Utility;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.IviCom;

    /// <summary>
    /// Represents an error of an IVI-C library.
    /// </summary>
    public sealed class IviCError : IviCEntity
    {
        #region Private instance variables

        private string name;
        private string errorMessage;
        private int errorCodeOffset;
        private bool crossClassError;
        private IviCLibrary parentLibrary;
        private IviComEnumMember iviComEnumMember;
        private bool excluded;
        private SpecificationInfo iviSpecification;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="IviCError"/> class.
        /// </summary>
        public IviCError()
        {
            // Name and ErrorMessage start empty rather than null, and their setters reject null,
            // so both are never null.
            this.name = string.Empty;
            this.errorMessage = string.Empty;
        }
        #endregion

        #region Instance properties

        /// <summary>
        /// Gets this node's specific type.
        /// </summary>
        public override EntityType EntityType => EntityType.IviCError;

        /// <summary>
        /// Gets or sets the name of this <see cref="IviCError"/>.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"value");
                }

                this.name = value;
            }
        }

        /// <summary>
        /// Gets the name of this <see cref="IviCError"/>
        /// with the library prefix.
        /// </summary>
        public string PrefixedName
        {
            get
            {
                // ParentLibrary must be set, or this throws. The prefix is uppercased with the
                // invariant culture so the result does not depend on the locale.
                return this.ParentLibrary.Prefix.ToUpper(CultureInfo.InvariantCulture) + "_" + this.Name;
            }
        }

        /// <summary>
        /// Gets or sets the offset from the base error code of
        /// this error value.
        /// </summary>
        public int ErrorCodeOffset
        {
            get
            {
                return this.errorCodeOffset;
            }

            set
            {
                this.errorCodeOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this is a
        /// cross-class error.
        /// </summary>
        public bool IsCrossClassError
        {
            get
            {
                return this.crossClassError;
            }

            set
            {
                this.crossClassError = value;
            }
        }

        /// <summary>
        /// Gets the value of this error.
        /// </summary>
        public long ErrorCode => this.ErrorCodeBase + this.ErrorCodeOffset;

        /// <summary>
        /// Gets the base error code for this error object.
        /// </summary>
        public long ErrorCodeBase
        {
            get
            {
                // The order of these checks matters. Inherent errors take the fixed inherent base
                // even if they are also marked cross-class, and cross-class is checked before any
                // specification or library base.
                if (this.IsInherent)
                {
                    return IviCLibrary.InherentErrorCodeBase;
                }

                if (this.IsCrossClassError)
                {
                    return IviCLibrary.CrossClassErrorCodeBase;
                }

                if (this.IsIviError)
                {
                    // This branch is reached only for class-compliant errors, because inherent
                    // ones returned earlier. Their base comes from the specification's IVI-C
                    // information.
                    return this.IviSpecification.IviC.ErrorCodeBase;
                }

                // Errors without a specification use the library's base, so ParentLibrary must be
                // set or this throws.
                return this.ParentLibrary.ErrorCodeBase;
            }
        }

        /// <summary>
        /// Gets or sets the library object to which we belong.
        /// </summary>
        public IviCLibrary ParentLibrary
        {
            get
            {
                return this.parentLibrary;
            }

            set
            {
                this.parentLibrary = value;
            }
        }

        /// <summary>
        /// Gets or sets the error message for this <see cref="IviCError"/>.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(@"value");
                }

                this.errorMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IviComEnumMember"/> which corresponds
        /// to this error.
        /// </summary>
        public IviComEnumMember IviComEnumMember
        {
            get
            {
                return this.iviComEnumMember;
            }

            set
            {
                this.iviComEnumMember = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this error
        /// is excluded from the product.
        /// </summary>
        public bool Excluded
        {
            get
            {
                return this.excluded;
            }

            set
            {
                this.excluded = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="SpecificationInfo"/> that
        /// corresponds to this error.
        /// </summary>
        public SpecificationInfo IviSpecification
        {
            get
            {
                return this.iviSpecification;
            }

            set
            {
                this.iviSpecification = value;
            }
        }

        /// <summary>
        /// Gets whether or not this is an IVI-defined error.
        /// </summary>
        public bool IsIviError => this.IviSpecification != null;

        /// <summary>
        /// Gets whether or not this is an inherent IVI error.
        /// </summary>
        public bool IsInherent => this.IviSpecification != null
            && this.IviSpecification.Name == SpecificationInfo.IviCInherentSpecificationName;

        /// <summary>
        /// Gets whether or not this is a class compliant error.
        /// </summary>
        public bool IsClassCompliant => this.IviSpecification != null
            && this.IviSpecification.Name != SpecificationInfo.IviCInherentSpecificationName;
        #endregion

        #region Static methods

        /// <summary>
        /// Returns the IVI-C error name for the given IVI-COM error.
        /// </summary>
        /// <param name="iviComMember">An IVI-COM enum member ("error").</param>
        /// <returns>The member name for the IVI-C error.</returns>
        public static string GetSynchronizedName(IviComEnumMember iviComMember)
        {
            if (iviComMember == null)
            {
                throw new ArgumentNullException(@"iviComMember");
            }

            // Every occurrence of the IVI-COM prefix, "IVICOM_" followed by the type library
            // prefix in uppercase, is replaced, and the match is case-sensitive. A name without
            // that prefix is returned unchanged. ParentEnum and its TypeLibrary must be set.
            return iviComMember.Name.Replace(
                "IVICOM_" + iviComMember.ParentEnum.TypeLibrary.TypeNamePrefix.ToUpper(CultureInfo.InvariantCulture),
                "IVI_");
        }

        /// <summary>
        /// Returns whether the given name is a valid error name.
        /// Error names consist entirely of uppercase letters,
        /// underscores, and digits 0-9.
        /// </summary>
        /// <param name="name">A error name.</param>
        /// <returns>
        /// <c>true</c> if the given <paramref name="name"/> is valid;
        /// <c>false</c> otherwise.
        /// </returns>
        public static bool IsValidName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(@"name");
            }

            if (name.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < name.Length; ++i)
            {
                char ch = name[i];

                // This uses the same rule as IviCEnumMember.IsValidName: any Unicode letter or
                // digit passes this test, as does underscore.
                if (!(char.IsLetterOrDigit(ch) || ch == '_'))
                {
                    return false;
                }

                if (char.IsLetter(ch) && !(char.IsUpper(ch)))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Validates the error information to make sure that
        /// it looks reasonable.
        /// </summary>
        /// <param name="driver">The driver from which this error came.</param>
        /// <param name="parentLibrary">The parent library.</param>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviCLibrary parentLibrary)
        {
        }
        #endregion
    }
}
