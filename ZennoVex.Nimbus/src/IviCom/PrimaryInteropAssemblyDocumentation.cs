using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    ///   Provides logic to format IVI-specific documentation for a the Nimbus Framework.
    /// </summary>
    public static class PrimaryInteropAssemblyDocumentation
    {
        /// <summary>
        ///   Creates a method parameter signature for XML documentation.
        /// </summary>
        /// 
        /// <param name="meth">
        ///   The method.
        /// </param>
        /// 
        /// <returns>
        ///   A signature for XML documentation.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static string GetMethodParametersSignature(IviComMethodAndPropertyBase meth)
        {
            if (meth == null) throw new ArgumentNullException("meth");
            // Returns an empty string, not "()", when the method has no parameters, matching XML
            // doc IDs for parameterless members.
            return GetSignatureFromParameterCollection(meth.Parameters);
        }

        /// <summary>
        ///   Creates a property index parameter signature for XML documentation.
        /// </summary>
        /// 
        /// <param name="prop">
        ///   The property.
        /// </param>
        /// 
        /// <returns>
        ///   A signature for XML documentation.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static string GetPropertyIndexParametersSignature(IviComMethodAndPropertyBase prop)
        {
            if (prop == null) throw new ArgumentNullException("prop");
            return GetSignatureFromParameterCollection(prop.Parameters);
        }

        /// <summary>
        ///   Creates a property getter parameter signature for XML documentation.
        /// </summary>
        /// 
        /// <param name="prop">
        ///   The property.
        /// </param>
        /// 
        /// <returns>
        ///   A signature for XML documentation.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static string GetPropertyGetterParametersSignature(IviComMethodAndPropertyBase prop)
        {
            if (prop == null) throw new ArgumentNullException("prop");
            // Getter and index signatures are identical: both list only the index parameters.
            return GetSignatureFromParameterCollection(prop.Parameters);
        }

        /// <summary>
        ///   Creates a property setter parameter signature for XML documentation.
        /// </summary>
        /// 
        /// <param name="prop">
        ///   The property.
        /// </param>
        /// 
        /// <returns>
        ///   A signature for XML documentation.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static string GetPropertySetterParametersSignature(IviComProperty prop)
        {
            if (prop == null) throw new ArgumentNullException("prop");

            StringBuilder builder = new StringBuilder();

            // Parentheses are always written here, because a setter always has at least the value
            // parameter.
            builder.Append("(");
            foreach (IviComParameter parameter in prop.Parameters)
            {
                builder.Append(GetSignatureFromParameter(parameter));
                // The separator follows every index parameter, because the value parameter is
                // always appended after them.
                builder.Append(", ");
            }

            // The value passed to a setter is treated as an input, so it gets no "@" unless it is
            // an array. For an Int32 property with one Int32 index this gives "(System.Int32,
            // System.Int32)".
            builder.Append(GetSignatureFromType(prop.Type, prop.IsArray, ParameterDirection.In));
            builder.Append(")");

            return builder.ToString();
        }

        //
        // Private Methods
        //

        private static string GetSignatureFromParameterCollection(NamedItemCollection<IviComParameter> parameters)
        {
            StringBuilder builder = new StringBuilder();

            // No parameters yields "" with no parentheses at all.
            if (parameters.Count > 0)
            {
                builder.Append("(");

                for (int index = 0; index < parameters.Count; index++)
                {
                    // A separator is written before every parameter but the first, so there is no
                    // trailing comma.
                    if (index > 0) builder.Append(", ");
                    builder.Append(GetSignatureFromParameter(parameters[index]));
                }

                builder.Append(")");
            }

            return builder.ToString();
        }

        private static string GetSignatureFromParameter(IviComParameter parameter)
        {
            return GetSignatureFromType(parameter.Type, parameter.IsArray, parameter.Direction);
        }

        private static string GetSignatureFromType(IviComType type, bool isArray, ParameterDirection direction)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(IviComTypeFormatter.GetDotNetNamespaceQualifiedName(type));

            if (isArray)
            {
                // Arrays always get "@", even for input parameters, because they are passed by
                // reference; an Int32 array gives "System.Int32[]@".
                builder.Append("[]");
                builder.Append("@");
            }
            else
            {
                // Out and in-out parameters are by-reference and are marked with "@", e.g.
                // "System.Double@".
                if (direction != ParameterDirection.In) builder.Append("@");
            }

            return builder.ToString();
        }
    }
}
