namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Text;
    using ZennoVex.Nimbus.IviC;

    /// <summary>
    /// A parameter of a .NET method or property (indexer).
    /// </summary>
    [DebuggerDisplay("\\{Name = {Name} Type = {Type}}")]
    public sealed class IviNetParameter : IviNetEntity
    {
        private string name;
        private IviNetType type;
        private bool isOut;
        private bool isVarArgs;
        private bool allowNull;
        private ParameterKind kind;
        private IviCFunctionParameter iviCParameter;
        private IviNetMethodAndPropertyBase parentMethodOrProperty;
        private ParameterInfo importedParameter;

        public IviNetParameter()
            : this(null)
        {
        }

        public IviNetParameter(ParameterInfo importedParameter)
        {
            this.importedParameter = importedParameter;
            this.name = (importedParameter != null) ? importedParameter.Name : string.Empty;
            this.kind = ParameterKind.Normal;
        }

        public override EntityType EntityType
        {
            get { return EntityType.IviNetParameter; }
        }

        public ParameterInfo ImportedParameter
        {
            get { return this.importedParameter; }
        }

        public bool IsImported
        {
            get { return this.importedParameter != null; }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameter type. An out or ref parameter has a by-ref type.
        /// </summary>
        public IviNetType Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        public bool IsOut
        {
            get { return this.isOut; }
            set { this.isOut = value; }
        }

        /// <summary>
        /// Gets or sets whether this is a "params" parameter.
        /// </summary>
        public bool IsVarArgs
        {
            get { return this.isVarArgs; }
            set { this.isVarArgs = value; }
        }

        public bool AllowNull
        {
            get { return this.allowNull; }
            set { this.allowNull = value; }
        }

        public ParameterKind Kind
        {
            get { return this.kind; }
            set { this.kind = value; }
        }

        /// <summary>
        /// Gets the direction: out parameters are Out, other by-ref parameters InOut, the rest In.
        /// </summary>
        public ParameterDirection Direction
        {
            get
            {
                if (this.IsOut)
                {
                    return ParameterDirection.Out;
                }
                if ((this.Type != null) && this.Type.IsByRef)
                {
                    return ParameterDirection.InOut;
                }
                return ParameterDirection.In;
            }
        }

        public bool IsArray
        {
            get
            {
                IviNetType t = ((this.Type != null) && this.Type.IsByRef) ? this.Type.ElementType : this.Type;
                return (t != null) && t.IsArray;
            }
        }

        public IviCFunctionParameter IviCParameter
        {
            get { return this.iviCParameter; }
            set { this.iviCParameter = value; }
        }

        public IviNetMethodAndPropertyBase ParentMethodOrProperty
        {
            get { return this.parentMethodOrProperty; }
            set { this.parentMethodOrProperty = value; }
        }

        /// <summary>
        /// Gives the parameter as C# writes it, e.g. "out Int32 count" or "params String[] names".
        /// </summary>
        public string GetCSharpName(FormatOptions options)
        {
            StringBuilder builder = new StringBuilder();
            if (options.HasFlag(FormatOptions.ParameterTypes))
            {
                if (this.Direction == ParameterDirection.Out)
                {
                    builder.Append("out ");
                }
                else if (this.Direction == ParameterDirection.InOut)
                {
                    builder.Append("ref ");
                }
                else if (this.IsVarArgs)
                {
                    builder.Append("params ");
                }
                builder.Append(this.Type.GetCSharpName(options));
            }
            if (options.HasFlag(FormatOptions.ParameterNames))
            {
                if (builder.Length > 0)
                {
                    builder.Append(' ');
                }
                builder.Append(this.Name);
            }
            return builder.ToString();
        }

        public IviNetParameter Clone()
        {
            IviNetParameter clone = (IviNetParameter)this.InternalClone();
            clone.importedParameter = null;
            return clone;
        }
    }
}
