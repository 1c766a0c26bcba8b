/*
 * Builds C-language declaration and call text for IVI-C functions and attributes, either by
 * filling placeholder tokens in IviCTypeTemplate strings or by picking a whole template string
 * based on the attribute's type. A function declaration gets its prefixed name plus a comma-joined
 * parameter list, and each parameter is assembled from IviCTypeFormatter's type name, pointer and
 * array pieces. Attribute getter and setter declarations choose their parameter template by the
 * attribute's "Vi"-prefixed type name, and enums are treated as Int32. Every public method first
 * passes its argument to ValidationHelper.ValidateNotNull.
 */
using System;
using System.Text;
using ZennoVex.Nimbus.IviC;


namespace ZennoVex.Nimbus
{
    public static class IviCTypeUtility
    {
        public static string GetFunctionDeclaration(IviCFunction func)
        {
            ValidationHelper.ValidateNotNull(func, "func");
            
            // StringBuilder.Replace substitutes every occurrence of a token, so a template that
            // names <FUNC_NAME> more than once gets the name in each place.
            StringBuilder builder = new StringBuilder(IviCTypeTemplate.FUNCTION_DECLARATION);

            builder.Replace("<FUNC_NAME>", func.PrefixedName);
            // For a function with no parameters the parameter list is an empty string, so the
            // placeholder is simply removed.
            builder.Replace("<FUNC_PARAMETERS>", GetFunctionDeclarationParameters(func));
            
            return builder.ToString();
        }


        public static string GetAttributeGetterDeclaration(IviCAttribute attr)
        {
            ValidationHelper.ValidateNotNull(attr, "attr");
 
            StringBuilder builder = new StringBuilder(IviCTypeTemplate.ATTRIBUTE_GETTER_DECLARATION);
            
            builder.Replace("<ATTRIBUTE_NAME>", attr.Name);
            builder.Replace("<LIBRARY_PREFIX>", attr.Library.Prefix);
            // An attribute whose type is not one of the six numeric names matched in
            // GetAttributeGetterDeclarationParameters gets an empty string here.
            builder.Replace("<ATTRIBUTE_PARAMETERS>", GetAttributeGetterDeclarationParameters(attr));
            
            return builder.ToString();
        }
        
        public static string GetAttributeSetterDeclaration(IviCAttribute attr)
        {
            ValidationHelper.ValidateNotNull(attr, "attr");
 
            StringBuilder builder = new StringBuilder(IviCTypeTemplate.ATTRIBUTE_SETTER_DECLARATION);
           
            builder.Replace("<ATTRIBUTE_NAME>", attr.Name);
            builder.Replace("<LIBRARY_PREFIX>", attr.Library.Prefix);
            builder.Replace("<ATTRIBUTE_PARAMETERS>", GetAttributeSetterDeclarationParameters(attr));
            
            return builder.ToString();
        }
        
        public static string GetParameterDeclaration(IviCFunctionParameter param)
        {
            ValidationHelper.ValidateNotNull(param, "param");

            StringBuilder builder = new StringBuilder();

            // The pieces are joined in the order type name, pointer suffix, space, name, array
            // suffix; for example, if the formatter gave "ViInt32", "*" and "[]" for a parameter
            // named count, the result would be "ViInt32* count[]".
            builder.Append(IviCTypeFormatter.GetCppName(param.Type, param.Direction));
            builder.Append(IviCTypeFormatter.GetCppPointer(param));
            builder.Append(" ");
            builder.Append(param.Name);
            builder.Append(IviCTypeFormatter.GetCppArray(param));
            
            return builder.ToString();
        }
        

        public static string GetFunctionDeclarationParameters(IviCFunction func)
        {
            ValidationHelper.ValidateNotNull(func, "func");

            StringBuilder builder = new StringBuilder();
            
            foreach (IviCFunctionParameter param in func.Parameters)
            {
                builder.Append(GetParameterDeclaration(param));
                builder.Append(", ");
            }

            // Each parameter is followed by ", ", and Trim strips spaces and commas from both
            // ends, so "ViInt32 a, ViReal64 b, " becomes "ViInt32 a, ViReal64 b"; with no
            // parameters the result is an empty string.
            return builder.ToString().Trim(new char[] {' ',','});
        }

        
        public static string GetAttributeGetterDeclarationParameters(IviCAttribute attr)
        {
            ValidationHelper.ValidateNotNull(attr, "attr");
            
            string builder = string.Empty;
            
            IviCType iviType = attr.Type;

            // The enum is replaced by the Int32 primitive before naming, so any enum attribute
            // selects the ViInt32 template.
            if (iviType is IviCEnum)
            {
                iviType = IviCPrimitiveType.Int32;
            }

            // The "Vi" prefix makes the name match the case labels, so Real64 becomes "ViReal64";
            // any other name falls through the switch and the method returns the empty string.
            string typeName = "Vi" + iviType.Name;

            switch (typeName)
            {
                case ("ViInt8"):
                    builder = IviCTypeTemplate.GETTER_VIINT8_ARRAY;
                    break;
                
                case ("ViInt16"):
                    builder = IviCTypeTemplate.GETTER_VIINT16_ARRAY;
                    break;

                case ("ViInt32"):
                    builder = IviCTypeTemplate.GETTER_VIINT32_ARRAY;
                    break;

                case ("ViInt64"):
                    builder = IviCTypeTemplate.GETTER_VIINT64_ARRAY;
                    break;

                case ("ViReal32"):
                    builder = IviCTypeTemplate.GETTER_VIREAL32_ARRAY;
                    break;

                case ("ViReal64"):
                    builder = IviCTypeTemplate.GETTER_VIREAL64_ARRAY;
                    break;
            }

            return builder;
        }


        public static string GetAttributeSetterDeclarationParameters(IviCAttribute attr)
        {
            ValidationHelper.ValidateNotNull(attr, "attr");

            string builder = string.Empty;

            IviCType iviType = attr.Type;

            // This mirrors the getter logic, including the enum-to-Int32 mapping, but picks the
            // SETTER templates.
            if (iviType is IviCEnum)
            {
                iviType = IviCPrimitiveType.Int32;
            }

            string typeName = "Vi" + iviType.Name;

            switch (typeName)
            {
                case ("ViInt8"):
                    builder = IviCTypeTemplate.SETTER_VIINT8_ARRAY;
                    break;

                case ("ViInt16"):
                    builder = IviCTypeTemplate.SETTER_VIINT16_ARRAY;
                    break;

                case ("ViInt32"):
                    builder = IviCTypeTemplate.SETTER_VIINT32_ARRAY;
                    break;

                case ("ViInt64"):
                    builder = IviCTypeTemplate.SETTER_VIINT64_ARRAY;
                    break;

                case ("ViReal32"):
                    builder = IviCTypeTemplate.SETTER_VIREAL32_ARRAY;
                    break;

                case ("ViReal64"):
                    builder = IviCTypeTemplate.SETTER_VIREAL64_ARRAY;
                    break;
            }
            
            return builder;
        }


        public static string GetFunctionCallParameters(IviCFunction func)
        {
            ValidationHelper.ValidateNotNull(func, "func");

            StringBuilder builder = new StringBuilder();

            foreach (IviCFunctionParameter param in func.Parameters)
            {
                builder.Append(param.Name);
                builder.Append(", ");
            }

            // Only the names are listed, for example "a, b"; the same trim removes the final ", ".
            return builder.ToString().Trim(new char[] { ' ', ',' });
        }


        public static string GetFunctionParameterTypes(IviCFunction func)
        {
            ValidationHelper.ValidateNotNull(func, "func");

            StringBuilder builder = new StringBuilder();

            foreach (IviCFunctionParameter param in func.Parameters)
            {
                builder.Append(GetFunctionParameterType(param));
                builder.Append(", ");
            }

            return builder.ToString().Trim(new char[] { ' ', ',' });
        }


        public static string GetFunctionParameterType(IviCFunctionParameter param)
        {
            ValidationHelper.ValidateNotNull(param, "param");

            StringBuilder builder = new StringBuilder();

            builder.Append(IviCTypeFormatter.GetCppName(param.Type, param.Direction));
            builder.Append(IviCTypeFormatter.GetCppPointer(param));

            // This yields the same text as GetParameterDeclaration without the space and the name,
            // so only the type, the pointer and the array parts remain.
            builder.Append(IviCTypeFormatter.GetCppArray(param));

            return builder.ToString();
        }


        public static string GetAttributeGetterCallParameters(IviCAttribute attr)
        {
            ValidationHelper.ValidateNotNull(attr, "attr");

            string builder = string.Empty;

            // Unlike the declaration helpers, enums are not mapped to Int32 here; only a type
            // named "String" selects the string template, and every other type shares the void
            // declaration template.
            string typeName = "Vi" + attr.Type.Name;

            if (typeName == "ViString")
            {
                builder = IviCTypeTemplate.GETTER_VISTRING;
            }
            else
            {
                builder = IviCTypeTemplate.ATTRIBUTE_GETTER_VOID_DECLARATION;
            }

            return builder;
        }


        public static string GetAttributeSetterCallParameters(IviCAttribute attr)
        {
            ValidationHelper.ValidateNotNull(attr, "attr");

            // The same template is returned for every attribute, and attr is used only for the
            // null check.
            return IviCTypeTemplate.ATTRIBUTE_SETTER_VOID_DECLARATION;
        }
    }
}
