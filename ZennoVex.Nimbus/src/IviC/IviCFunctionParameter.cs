/*
 * Describes one parameter of an IVI-C function: its name, direction, type, array flag and kind,
 * plus links to the owning function, to related size parameters and to the matching IVI-COM and
 * IVI.NET parameters. A new instance starts as a scalar input Real64 parameter with an empty name,
 * and callers then fill it in through the setters. CreateSessionParameter builds the fixed session
 * parameter instead. The static helpers list the selectable primitive types, decide whether an
 * IVI-COM type can map to an IVI-C parameter, and check parameter names.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.IviC
{
    [DebuggerDisplay("\\{Name = {Name} Type = {Type.Name} IsArray = {IsArray} Direction = {Direction}}")]
    public sealed class IviCFunctionParameter : IviCEntity
    {
        private string myName;
        private ParameterDirection myDirection;
        private IviCType myType;
        private bool myIsArray;
        private ParameterKind myParameterKind;
        private IviCFunction myParentFunction;
        private IviCFunctionParameter myBufferSizeParameter;
        private IviCFunctionParameter myActualSizeParameter;
        private IviComParameter myIviComParameter;
        private bool myAllowNull;

        public IviCFunctionParameter()
            : base()
        {
            // Name starts empty rather than null, so the getter never returns null. The setter
            // keeps this by rejecting null. An empty name is still allowed here even though
            // IsValidName rejects it.
            this.myName = String.Empty;
            this.Direction = ParameterDirection.In;
            this.Kind = ParameterKind.Normal;
            // Until a caller sets the properties, a parameter is a scalar input of type Real64
            // with Normal kind.
            this.Type = IviCPrimitiveType.Real64;
        }

        public override EntityType EntityType
        {
            get { return EntityType.IviCFunctionParameter; }
        }

        public string Name
        {
            get { return this.myName; }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                
                this.myName = value; 
            }
        }

        public ParameterDirection Direction
        {
            get { return this.myDirection; }
            set { this.myDirection = value; }
        }

        /// <summary>
        /// The SuppressMessage attribute is kept in the compiled output only when CODE_ANALYSIS is
        /// defined, which the #define at the top of the file ensures.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public IviCType Type
        {
            get { return this.myType; }
            set { this.myType = value; }
        }

        public bool IsArray
        {
            get { return this.myIsArray; }
            set { this.myIsArray = value; }
        }

        public ParameterKind Kind
        {
            get { return this.myParameterKind; }
            set { this.myParameterKind = value; }
        }

        public IviCFunction ParentFunction
        {
            get { return this.myParentFunction; }
            set { this.myParentFunction = value; }
        }

        public IviCFunctionParameter BufferSizeParameter
        {
            get { return this.myBufferSizeParameter; }
            set { this.myBufferSizeParameter = value; }
        }

        public IviCFunctionParameter ActualSizeParameter
        {
            get { return this.myActualSizeParameter; }
            set { this.myActualSizeParameter = value; }
        }

        public IviComParameter IviComParameter
        {
            get { return this.myIviComParameter; }
            set { this.myIviComParameter = value; }
        }

        /// <summary>
        /// Gets or sets the IVI.NET parameter this parameter was made for.
        /// </summary>
        public ZennoVex.Nimbus.IviNet.IviNetParameter IviNetParameter { get; set; }

        /// <summary>
        /// Makes the "Vi" session parameter that every IVI-C function takes first (FindSessionParameter finds it).
        /// </summary>
        public static IviCFunctionParameter CreateSessionParameter(IviCFunction parentFunction)
        {
            IviCFunctionParameter param = new IviCFunctionParameter();
            param.Name = "Vi";
            param.Type = IviCPrimitiveType.Session;
            param.Direction = ParameterDirection.In;
            param.Kind = ParameterKind.Normal;
            param.HelpSummary = HelpSummaries.IviCSessionParameter;
            param.ParentFunction = parentFunction;
            return param;
        }

        public bool AllowNull
        {
            get { return this.myAllowNull; }
            set { this.myAllowNull = value; }
        }

        public static IviCType[] GetAvailablePrimitiveTypes()
        {
            // Each call builds a new array, so a caller can change the result without affecting
            // later calls. The order of the Add calls is the order returned.
            List<IviCType> types = new List<IviCType>();
            types.Add(IviCPrimitiveType.Boolean);
            types.Add(IviCPrimitiveType.Byte);
            types.Add(IviCPrimitiveType.String);
            types.Add(IviCPrimitiveType.Rsrc);
            types.Add(IviCPrimitiveType.Int16);
            types.Add(IviCPrimitiveType.Int32);
            types.Add(IviCPrimitiveType.Int64);
            types.Add(IviCPrimitiveType.Real32);
            types.Add(IviCPrimitiveType.Real64);
            types.Add(IviCPrimitiveType.Session);
            return types.ToArray();
        }

        public static bool IsCompatibleType(IviComType type, bool isArray)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Any IVI-COM enum maps, whether it is a scalar or an array.
            if (type is IviComEnum)
                return true;

            // NOTE: These need to match what is found in GetAvailablePrimitiveTypes,
            // except the unique rules for Rsrc and Session.
            switch (type.Name)
            {
                // These primitive names map both as scalars and as arrays.
                case "Boolean":
                case "Byte":
                case "Int16":
                case "Int32":
                case "Int64":
                case "Real32":
                case "Real64":
                case "String":
                    return true;


                // Rsrc maps only as a scalar. For a type named Rsrc, isArray true returns false
                // and isArray false returns true.
                case "Rsrc":
                    return !isArray;
            }

            // Every other name gives false. This includes Session, even though Session is in
            // GetAvailablePrimitiveTypes, so no IVI-COM type is accepted as a session type by this
            // check.
            return false;
        }

        public static bool IsValidName(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            // A null name throws, but an empty name just returns false.
            if (name.Length == 0)
                return false;

            // First character must be an uppercase letter.
            if (!Char.IsLetter(name[0]))
                return false;
            // Together with the IsLetter check, this requires the first character to be an
            // uppercase letter. For example, "Vi" passes, while "vi" and "_Vi" fail.
            if (!Char.IsUpper(name[0]))
                return false;

            // The middle and end may be letters, digits, or underscores.
            for (int i = 1; i < name.Length; i++)
            {
                char c = name[i];
                // Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII ones.
                // For example, "Max_Count2" passes, but "Max-Count" fails on the hyphen.
                if (!Char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to Validate are removed from callers compiled
        /// without DEBUG, so it runs only in debug builds. There, both arguments must be non-null.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviCFunction parentFunc)
        {
            if (driver == null)
                throw new ArgumentNullException("driver");
            if (parentFunc == null)
                throw new ArgumentNullException("parentFunc");

            object temp;
            temp = this.ActualSizeParameter;
            temp = this.BufferSizeParameter;
        }
    }
}
