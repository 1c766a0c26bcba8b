/*
 * Names each kind of model entity, grouped into IVI .NET, IVI COM and IVI C sections. Members take
 * implicit values counting up from zero, so inserting one mid-list renumbers every later member
 * and breaks any stored numeric value.
 */
namespace ZennoVex.IviDriver.ObjectModel
{
  public enum EntityType
  {
    // IVI .NET stuff
    IviNetAssembly,
    IviNetClass,
    IviNetDelegate,
    IviNetEnum,
    IviNetEnumMember,
    IviNetEvent,
    IviNetException,
    IviNetGenericParameter,
    IviNetInterface,
    IviNetMethod,
    IviNetParameter,
    IviNetProperty,
    IviNetPrimitiveType,
    IviNetStruct,
    IviNetTypeReference,

    // IVI COM stuff
    IviComClass,
    IviComEnum,
    IviComEnumMember,
    IviComInterface,
    IviComMethod,
    IviComParameter,
    IviComPrimitiveType,
    IviComProperty,
    IviComTypeLibrary,

    // IVI C stuff
    IviCAttribute,
    IviCBranch,
    IviCEnum,
    IviCEnumMember,
    IviCError,
    IviCFunction,
    IviCFunctionParameter,
    IviCLibrary,
    IviCPrimitiveType,
    IviCWarning
  }
}
