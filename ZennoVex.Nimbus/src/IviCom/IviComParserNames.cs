namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Names of parameter tags and of the IVI-COM types they may stand for.
    /// </summary>
    internal static class TagNames
    {
        /// <summary>The tag name that stands for the property value rather than a parameter.</summary>
        public const string Value = "Value";

        public const string TypeBoolean = "bool";
        public const string TypeByte = "byte";
        public const string TypeInt16 = "int16";
        public const string TypeInt32 = "int32";
        public const string TypeInt64 = "int64";
        public const string TypeSingle = "single";
        public const string TypeDouble = "double";
        public const string TypeString = "string";
    }

    /// <summary>
    /// Group names of the parameter tag pattern ("&lt;name&gt;" or "&lt;name:format&gt;").
    /// </summary>
    internal static class TagParser
    {
        public const string ParamName = "paramName";
        public const string ParamFormat = "paramFormat";
    }

    /// <summary>
    /// Group names of the numeric format patterns.
    /// </summary>
    internal static class NumericFormatParser
    {
        /// <summary>The IEEE 488.2 format ("#1", "#2", "#3", "#H", "#Q", "#B").</summary>
        public const string IEEE = "ieee";
        public const string TypeCode = "typeCode";
    }

    /// <summary>
    /// Group names of the numeric array format patterns.
    /// </summary>
    internal static class NumericArrayFormatParser
    {
        public const string AsciiListDelimiter = "separator";
        public const string Size = "size";
        public const string ByteOrder = "byteOrder";
    }

    /// <summary>
    /// The endings that mark a string format in a parameter tag.
    /// </summary>
    internal static class InstrumentCommandStringFormat
    {
        public const string Ascii = "s";
        public const string AsciiList = "S";
        public const string AsciiQuoted = "qs";
        public const string RawBinary = "rs";
    }

    /// <summary>
    /// The type names that error messages list.
    /// </summary>
    internal static class TypeNames
    {
        public const string Integers = "byte, int16, int32, int64";
        public const string FloatingPoints = "single, double";
    }
}
