/*
 * Models a .NET struct type, built from generic parameter names or from an imported Type, and
 * renders it with the C# keyword "struct".
 */
using System;
using System.Xml.XPath;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
  public sealed class IviNetStruct : IviNetTypeMemberImplementer
  {
    public IviNetStruct(params string[] genericParamName)
      : base(genericParamName)
    {
    }

    public IviNetStruct(Type importedType)
      : base(importedType)
    {
    }

    public override EntityType EntityType
    {
      get { return EntityType.IviNetStruct; }
    }

    /// <summary>
    /// Narrows the base generic definition to IviNetStruct with a cast.
    /// </summary>
    public new IviNetStruct GenericTypeDefinition
    {
      get { return (IviNetStruct)base.GenericTypeDefinition; }
    }

    /// <summary>
    /// A struct is never treated as an implementation type.
    /// </summary>
    protected override bool InternalIsImplementationType
    {
      get { return false; }
    }

    public override string CSharpDeclarationKeyword
    {
      get { return "struct"; }
    }
  }
}
