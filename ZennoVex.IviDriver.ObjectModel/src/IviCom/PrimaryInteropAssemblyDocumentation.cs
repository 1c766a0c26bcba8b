/*
 * Builds the parenthesized parameter-type lists used in documentation signatures for COM methods
 * and properties, writing each type by its .NET namespace-qualified name. Each public entry point
 * rejects null and then hands the parameter collection to one shared list builder, which returns
 * an empty string when there are no parameters. The setter variant always emits parentheses and
 * adds the property's own type as a final input parameter.
 */
using System;
using System.Text;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
  public static class PrimaryInteropAssemblyDocumentation
  {
    public static string GetMethodParametersSignature(IviComMethodAndPropertyBase meth)
    {
      if (meth == null)
      {
        throw new ArgumentNullException("meth");
      }

      return GetParametersSignature(meth.Parameters);
    }

    public static string GetPropertyIndexParametersSignature(IviComMethodAndPropertyBase prop)
    {
      if (prop == null)
      {
        throw new ArgumentNullException("prop");
      }

      return GetParametersSignature(prop.Parameters);
    }

    public static string GetPropertyGetterParametersSignature(IviComMethodAndPropertyBase prop)
    {
      if (prop == null)
      {
        throw new ArgumentNullException("prop");
      }

      return GetParametersSignature(prop.Parameters);
    }

    public static string GetPropertySetterParametersSignature(IviComProperty prop)
    {
      if (prop == null)
      {
        throw new ArgumentNullException("prop");
      }

      StringBuilder sb = new StringBuilder();
      sb.Append("(");
      foreach (IviComParameter parameter in prop.Parameters)
      {
        sb.Append(GetParameterSignature(parameter));
        // The separator is always written here because the value parameter always follows the
        // index parameters.
        sb.Append(", ");
      }
      // The assigned value counts as an In parameter, so a non-array property with no index
      // parameters gives just its qualified type name inside parentheses.
      sb.Append(GetParameterSignature(prop.Type, prop.IsArray, ParameterDirection.In));
      sb.Append(")");
      return sb.ToString();
    }

    private static string GetParametersSignature(NamedItemCollection<IviComParameter> parameters)
    {
      StringBuilder sb = new StringBuilder();

      // With zero parameters nothing is written, not even "()", so callers get an empty string.
      if (parameters.Count > 0)
      {
        sb.Append("(");
        for (int i = 0; i < parameters.Count; i++)
        {
          if (i > 0)
          {
            sb.Append(", ");
          }

          sb.Append(GetParameterSignature(parameters[i]));
        }
        sb.Append(")");
      }

      return sb.ToString();
    }

    private static string GetParameterSignature(IviComParameter parameter)
    {
      return GetParameterSignature(parameter.Type, parameter.IsArray, parameter.Direction);
    }

    private static string GetParameterSignature(IviComType iviComType, bool isArray, ParameterDirection iviComTypeDirection)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(IviComTypeFormatter.GetDotNetNamespaceQualifiedName(iviComType));
      // Arrays get "&" whatever their direction: an In array of T gives "T[]&", an In scalar "T",
      // and an Out or other non-In scalar "T&".
      if (isArray)
      {
        sb.Append("[]");
        sb.Append("&");
      }
      else if (iviComTypeDirection != ParameterDirection.In)
      {
        sb.Append("&");
      }
      return sb.ToString();
    }
  }
}
