/*
 * Holds string constants that name custom field types for IVI .NET, IVI COM and IVI C entities.
 * Each value spells its constant's name, except the exception entry. Because these are const
 * fields, callers compile the literal values into their own code, so changing a value needs those
 * callers rebuilt.
 */
namespace ZennoVex.IviDriver.ObjectModel
{
  using System;

  public static class CustomFieldType
  {
    public const String IviNetAssembly   = "IviNetAssembly";
    public const String IviNetInterface  = "IviNetInterface";
    public const String IviNetClass      = "IviNetClass";
    public const String IviNetStruct     = "IviNetStruct";
    public const String IviNetEnum       = "IviNetEnum";
    public const String IviNetDelegate   = "IviNetDelegate";
    public const String IviNetMethod     = "IviNetMethod";
    public const String IviNetProperty   = "IviNetProperty";
    public const String IviNetEvent      = "IviNetEvent";
    /// <summary>
    /// Shares the value "IviNetClass" with IviNetClass, so a string comparison cannot tell an
    /// exception field from a class field.
    /// </summary>
    public const String IviNetException  = "IviNetClass";
    public const String IviNetConstructor = "IviNetConstructor";
    public const String IviComMethod     = "IviComMethod";
    public const String IviComProperty   = "IviComProperty";
    public const String IviComInterface  = "IviComInterface";
    public const String IviComEnum       = "IviComEnum";
    public const String IviComClass      = "IviComClass";
    public const String IviComNamespace  = "IviComNamespace";
    public const String IviCFunction     = "IviCFunction";
    public const String IviCAttribute    = "IviCAttribute";
  }
}
