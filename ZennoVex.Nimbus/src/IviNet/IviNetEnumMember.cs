/*
 * Models one named member of an IviNetEnum. It holds the member's name and numeric value, its
 * parent enum, a linked IviCEnumMember and a per-model collection of instrument command info.
 * NamespaceQualifiedName builds its path from the parent enum, so ParentEnum must be set before
 * that property is read.
 */
namespace ZennoVex.Nimbus.IviNet
{
    using System;
    using System.Diagnostics;
    using ZennoVex.Nimbus;
    using ZennoVex.Nimbus.IviC;

    [DebuggerDisplay("\\{Name = {Name} Value = {Value}}")]
    public sealed class IviNetEnumMember : IviNetEntity, ICloneable
    {
        private string m_name;
        private IviNetEnum m_parentEnum;
        private long m_value;
        private IviCEnumMember m_iviCEnumMember;
        private ModelSpecificCollection<EnumMemberInstrumentCommandInfo> m_instrumentCommandMap;

        public IviNetEnumMember():base()
        {
            // Starting with an empty string and rejecting null in the setter means Name is never
            // null from construction on.
            this.m_name = string.Empty;
            // Each new member owns a fresh, empty command map. The setter is private, so only this
            // constructor and Clone ever replace it.
            this.InstrumentCommandMap = new ModelSpecificCollection<EnumMemberInstrumentCommandInfo>();
        }

        public override EntityType EntityType
        {
            get
            {
                return ZennoVex.Nimbus.EntityType.IviNetEnumMember;
            }
        }

        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                if (value == null)
                {
                    // Null is rejected here so that Name keeps the non-null guarantee set up by
                    // the constructor.
                    throw new ArgumentNullException("value");
                }
                this.m_name = value;
            }
        }

        public IviNetEnum ParentEnum
        {
            get
            {
                return this.m_parentEnum;
            }
            set
            {
                this.m_parentEnum = value;
            }
        }

        public long Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                this.m_value = value;
            }
        }

        public IviCEnumMember IviCEnumMember
        {
            get
            {
                return this.m_iviCEnumMember;
            }
            set
            {
                this.m_iviCEnumMember = value;
            }
        }

        public ModelSpecificCollection<EnumMemberInstrumentCommandInfo> InstrumentCommandMap
        {
            get
            {
                return this.m_instrumentCommandMap;
            }
            private set
            {
                this.m_instrumentCommandMap = value;
            }
        }

        public string NamespaceQualifiedName
        {
            get
            {
                // Joins the parent's qualified name and this name with a slash. For example,
                // parent "Root/Mode" and name "Fast" give "Root/Mode/Fast". Reading this while
                // ParentEnum is null throws NullReferenceException.
                return this.ParentEnum.NamespaceQualifiedName + "/" + this.Name;
            }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to Validate are left out of builds compiled
        /// without the DEBUG symbol, so this check runs only in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        public void Validate(DriverBase driver, IviNetEnum parentEnum)
        {
            if (parentEnum == null)
            {
                throw new ArgumentNullException("parentEnum");
            }
        }

        /// <summary>
        /// The clone gets its own copy of the InstrumentCommandMap, and shares the parent enum and C
        /// enum member with the original.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field, including the reference to the original's map,
            // which is why the next line swaps in a separate copy.
            var clone = (IviNetEnumMember)this.MemberwiseClone();
            clone.InstrumentCommandMap = (ModelSpecificCollection<EnumMemberInstrumentCommandInfo>)this.InstrumentCommandMap.Clone();
            return clone;
        }
    }
}
