/*
 * Builds C++ signature and call-argument text for IVI-COM methods and properties, plus the C++, C#
 * and Visual Basic type names used in syntax sections. Every C++ parameter type goes through
 * GetParameterType(type, isArray, isOutput): arrays become "VARIANT*", and other types take
 * IviComTypeFormatter's C++ name with "*" appended when the value is output. Signature and call
 * helpers append each parameter followed by ", " and then the value slot, which is named pRetVal
 * for getters and methods and pProp for setters.
 */
using System;
using System.Text;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus
{
    public static class IviComTypeUtility
    {
        /// <summary>
        /// Returns a string that represents the given method's parameters as parameter names
        /// in brackets that are ready to be inserted in the methods default implementation
        /// </summary>
        /// <param name="meth">an IVI-COM method</param>
        /// <returns>a string</returns>
        public static string GetMethodCallParameters(IviComMethod meth)
        {
            ValidationHelper.ValidateNotNull(meth, "meth");

            StringBuilder builder = new StringBuilder();
            
            foreach(IviComParameter param in meth.Parameters)
            {
                builder.Append(param.Name);
                builder.Append(", ");
            }

            //
            // Add the return value to the list of call parameters
            //
            if (meth.ReturnValueType != IviComPrimitiveType.Void)
            {
                // The trailing space and commas are removed by TrimEnd below, so parameters a and
                // b with a non-void return give "a, b, pRetVal", and with a void return they give
                // "a, b".
                builder.Append("pRetVal ");
            }

            return builder.ToString().TrimEnd(new char[] {' ', ','});
        }
        
        public static string GetPropertyCallParameters(IviComProperty prop)
        {
            ValidationHelper.ValidateNotNull(prop, "prop");
                                     
            StringBuilder builder = new StringBuilder();
            
            foreach(IviComParameter param in prop.Parameters)
            {
                builder.Append(param.Name);
                builder.Append(", ");
            }

            // Unlike the method version this is not trimmed and always ends with "pRetVal ", so a
            // property with no parameters gives "pRetVal ".
            builder.Append("pRetVal ");
            
            return builder.ToString();
        }


        public static string GetPropertyGetterSignatureParameters(IviComProperty prop)
        {
            ValidationHelper.ValidateNotNull(prop, "prop");

            StringBuilder builder = new StringBuilder();

            foreach (IviComParameter param in prop.Parameters)
            {
                builder.Append(GetParameterType(param));
                builder.Append(" ");
                builder.Append(param.Name);
                builder.Append(", ");
            }

            // The getter's value slot is output, so a non-array type gets a "*".
            builder.Append(GetParameterType(prop.Type, prop.IsArray, true));
            builder.Append(" pRetVal ");

            return builder.ToString();
        }


        public static string GetPropertySetterSignatureParameters(IviComProperty prop)
        {
            ValidationHelper.ValidateNotNull(prop, "prop");

            StringBuilder builder = new StringBuilder();

            foreach (IviComParameter param in prop.Parameters)
            {
                builder.Append(GetParameterType(param));
                builder.Append(" ");
                builder.Append(param.Name);
                builder.Append(", ");
            }

            // The setter's value is input, so no "*" is added; an array still becomes "VARIANT*".
            builder.Append(GetParameterType(prop.Type, prop.IsArray, false));
            builder.Append(" pProp ");

            return builder.ToString();
        }


        public static string GetMethodSignatureParameters(IviComMethod meth)
        {
            ValidationHelper.ValidateNotNull(meth, "meth");

            StringBuilder builder = new StringBuilder();

            // 
            // Add the method's parameters
            //
            foreach (IviComParameter param in meth.Parameters)
            {
                builder.Append(GetParameterType(param));
                builder.Append(" ");
                builder.Append(param.Name);
                builder.Append(", ");
            }

            //
            // Add the return value
            //
            if (meth.ReturnValueType != IviComPrimitiveType.Void)
            {
                // The return value counts as output and so gets a pointer type.
                builder.Append(GetParameterType(meth.ReturnValueType, meth.ReturnValueIsArray, true));
                builder.Append(" ");
                builder.Append("pRetVal ");
            }

            // For example, one parameter whose type is "long" named x with a void return builds
            // "long x, ", which is trimmed to "long x".
            return builder.ToString().TrimEnd(new char[] { ' ', ',' });
        }

       
        public static string GetParameterType(IviComParameter param)
        {
            ValidationHelper.ValidateNotNull(param, "param");
            
            //
            // If the parameter is an array, the CppName is "VARIANT*" and IsPointer is automatically true
            //
            return GetParameterType(param.Type, param.IsArray, param.Direction != ParameterDirection.In);
        }
        
        public static string GetPropertyGetterType(IviComProperty prop)
        {
            ValidationHelper.ValidateNotNull(prop, "prop");

            return GetParameterType(prop.Type, prop.IsArray, true);
        }

        
        public static string GetPropertySetterType(IviComProperty prop)
        {
            ValidationHelper.ValidateNotNull(prop, "prop");

            return GetParameterType(prop.Type, prop.IsArray, false);
        }


        public static string GetParameterType(IviComType type, bool isArray, bool isOutput)
        {
            ValidationHelper.ValidateNotNull(type, "type");

            //
            // If the parameter is an array, the CppName is "VARIANT*" and IsPointer is automatically true
            //
            string typeStr;

            // isArray takes precedence, so an array never gets an extra "*" regardless of
            // isOutput.
            if (isArray)
            {
                typeStr = "VARIANT*";

            }
            else
            {
                typeStr = IviComTypeFormatter.GetCppName(type);

                if (isOutput)
                {
                    typeStr += "*";
                }
            }
            
            return typeStr;
        }
        
        public static string GetSyntaxCSharpTypeName(IviComType type)
        {
            ValidationHelper.ValidateNotNull(type, "type");

            return IviComTypeFormatter.GetCSharpName(type);
        }

        public static string GetSyntaxVisualBasicTypeName(IviComType type)
        {
            ValidationHelper.ValidateNotNull(type, "type");

            return IviComTypeFormatter.GetVisualBasicName(type);
        }

        public static string GetSyntaxCppTypeName(IviComType type, bool isArray, ParameterDirection direction)
        {
            ValidationHelper.ValidateNotNull(type, "type");

            // This uses the same direction-to-pointer rule as GetParameterType(IviComParameter).
            return GetParameterType(type, isArray, direction != ParameterDirection.In);
        }
    }
}
