/*
 * Base for named COM types: it holds a Name that is never null, a NamespaceQualifiedName that
 * returns Name unless a derived type overrides it, and a protected identifier rule that derived
 * types use to validate names, as IviComEnum.IsValidName does.
 */
using System;
using System.Diagnostics;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    [DebuggerDisplay(@"\{Name = {Name}}")]
    public abstract class IviComType : IviComEntity
    {
        [DebuggerStepThrough]
        protected IviComType()
        {
            name = string.Empty;
        }


        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return name;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                name = value;
            }
        }

        /// <summary>
        /// Gets the namespace-qualified name. This is the same as the base name, unless
        /// overriden by a derived class.
        /// </summary>
        public virtual string NamespaceQualifiedName
        {
            [DebuggerStepThrough]
            get
            {
                return Name;
            }
        }


        [DebuggerStepThrough]
        protected static bool IsValidTypeName(string name)
        {
            // "Mode_2" passes; "mode", "2Mode" and "Mo-de" fail because the first character must
            // be an upper-case letter and the rest letters, digits or underscores. An empty name
            // returns false and null throws.
            if (name == null) throw new ArgumentNullException("name");
            if (name.Length == 0) return false;
            if (!char.IsLetter(name[0])) return false;
            if (!char.IsUpper(name[0])) return false;
            for (int i = 1; i < name.Length; i++)
            {
                char c = name[i];
                if ((!char.IsLetterOrDigit(c)) && (c != '_')) return false;
            }
            return true;
        }


        private string name;
    }
}
