/*
 * Describes a struct type, built from generic parameter names or from an imported runtime Type,
 * that reports its entity kind as IviNetStruct and its declaration keyword as "struct".
 */
using System;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.IviNet {
    public sealed class IviNetStruct : IviNetTypeMemberImplementer {
        #region Constructor

        public IviNetStruct(params string[] genericParamName) : base(genericParamName) {}

        public IviNetStruct(Type importedType) : base(importedType) {}

        #endregion

        #region Properties

        public override EntityType EntityType => EntityType.IviNetStruct;

        /// <summary>
        /// Hides the base property so callers get the definition typed as IviNetStruct. A null base
        /// value stays null, while a base value of any other type makes the cast throw.
        /// </summary>
        public new IviNetStruct GenericTypeDefinition => (IviNetStruct) base.GenericTypeDefinition;

        protected override bool InternalIsImplementationType => false;

        /// <summary>
        /// The C# keyword that declares a structure.
        /// </summary>
        public override string CSharpDeclarationKeyword => "struct";

        #endregion

    } // class IviNetStruct
} // namespace ZennoVex.Nimbus.IviNet
