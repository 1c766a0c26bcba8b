using System;
using System.Globalization;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// Builds IDL parameter declarations from IVI-COM types. The parameter name is written exactly
    /// as given.
    /// </summary>
    public static class IdlTypeUtility
    {
        /// <summary>
        /// Returns a string that represents the given IVI-COM method return value as part of the IDL parameter list.
        /// </summary>
        /// <param name="type">the return value type</param>
        /// <param name="isArray">true if the return value is an array; false if not</param>
        /// <param name="paramName">the name of the return value in the IDL</param>
        /// <returns>a string</returns>
        /// <exception cref="ArgumentNullException">any argument is null</exception>
        public static string GetRetValParameterDeclaration(IviComType type, bool isArray, string paramName)
        {
            ValidationHelper.ValidateNotNull(type, "type");
            ValidationHelper.ValidateNotNull(paramName, "paramName");

            // The retval entry is always out-only, whatever the other parameters' directions are.
            String attributes = "[out, retval";
            String typeName = IviComTypeFormatter.GetIdlName(type, isArray, false);

            // The opening bracket comes from attributes and the closing one from this format, so
            // the result reads like "[out, retval] <type> pRetVal".
            return String.Format(CultureInfo.InvariantCulture, "{0}] {1} {2}", attributes, typeName, paramName);
        }



        /// <summary>
        /// Returns a string that represents the given IVI-COM parameter as part of the IDL parameter list.
        /// </summary>
        /// <param name="param">an IVI-COM method or property parameter</param>
        /// <returns>a string</returns>
        /// <exception cref="ArgumentNullException">any argument is null</exception>
        public static string GetParameterDeclaration(IviComParameter param)
        {
            ValidationHelper.ValidateNotNull(param, "param");
            
            return GetParameterDeclaration(param.Type, param.IsArray, param.Direction, param.Name);
        }

        /// <summary>
        /// Returns a string that represents the given IVI-COM parameter as part of the IDL parameter list.
        /// </summary>
        /// <param name="type">the parameter type</param>
        /// <param name="isArray">true if the parameter is an array; false if not</param>
        /// <param name="direction">the direction of the parameter</param>
        /// <param name="paramName">the name of the parameter in the IDL</param>
        /// <returns>a string</returns>
        /// <exception cref="ArgumentNullException">any argument is null</exception>
        public static string GetParameterDeclaration(IviComType type, bool isArray, ParameterDirection direction, string paramName)
        {
            ValidationHelper.ValidateNotNull(type, "type");
            ValidationHelper.ValidateNotNull(paramName, "paramName");

            String attributes = GetParameterAttributes(direction);
            // Only In parameters pass true here, so Out and InOut parameters get the non-input
            // form of the IDL type name.
            String typeName = IviComTypeFormatter.GetIdlName(type, isArray, direction == ParameterDirection.In);

            return String.Format(CultureInfo.InvariantCulture, "{0}] {1} {2}", attributes, typeName, paramName);
        }


        /// <summary>
        /// Returns an attribute list with its opening bracket and no closing one; callers append
        /// the "]". Out maps to "[out" and InOut to "[in, out". Any other direction returns an empty
        /// string, which leaves a lone "]" in the declaration.
        /// </summary>
        public static string GetParameterAttributes(ParameterDirection direction)
        {
            //
            // Default: Use the direction from the IVI data (In/Out/InOut)
            //
            string attributes = string.Empty;

            switch (direction)
            {
                case ParameterDirection.In:
                    attributes = "[in";
                    break;

                case ParameterDirection.Out:
                    attributes = "[out";
                    break;

                case ParameterDirection.InOut:
                    attributes = "[in, out";
                    break;
            }

            return attributes;
        }
    }
}
