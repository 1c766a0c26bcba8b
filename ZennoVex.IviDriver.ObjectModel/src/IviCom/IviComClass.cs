/*
 * Models a COM class in a type library: a default interface, a collection of base interfaces keyed
 * by name, and a ProgID. Whether the class is the root or a repeated-capability class is decided
 * only by comparing its name with the owning type library's name. The parent in the
 * repeated-capability tree is found by scanning every class of the library for a flagged item
 * property whose type is one of this class's base interfaces, and children are found by running
 * that search from every class. These lookups read ParentTypeLibrary, so the class must be
 * attached to a library before they are used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
    public sealed class IviComClass : IviComUserDefinedType
    {
        [DebuggerStepThrough]
        public IviComClass()
        {
            // The key selector makes the collection key interfaces by Name, and Clone rebuilds it
            // the same way; progId starts empty and its setter rejects null, so ProgId is never
            // null.
            this.BaseInterfaces = new NamedItemCollection<IviComInterface>(intf => intf.Name);
            this.progId = string.Empty;
        }


        public override EntityType EntityType
        {
            [DebuggerStepThrough]
            get
            {
                return EntityType.IviComClass;
            }
        }


        public IviComInterface DefaultInterface
        {
            [DebuggerStepThrough]
            get
            {
                return this.defaultInterface;
            }
            set
            {
                this.defaultInterface = value;
            }
        }

        public NamedItemCollection<IviComInterface> BaseInterfaces
        {
            [DebuggerStepThrough]
            get
            {
                return this.baseInterfaces;
            }
            [DebuggerStepThrough]
            private set
            {
                this.baseInterfaces = value;
            }
        }


        public string ProgId
        {
            [DebuggerStepThrough]
            get
            {
                return this.progId;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                this.progId = value;
            }
        }

        public string VersionDependentProgId
        {
            [DebuggerStepThrough]
            get
            {
                // Appends ".1" to whatever ProgId holds, e.g. "Abc.Abc" becomes "Abc.Abc.1".
                return this.ProgId + ".1";
            }
        }

        public string NameWithoutPrefix
        {
            [DebuggerStepThrough]
            get
            {
                // Ordinal, case-sensitive match: with prefix "Xy", "XyDriver" gives "Driver",
                // while "xyDriver" is returned unchanged.
                if (Name.StartsWith(ParentTypeLibrary.TypeNamePrefix, StringComparison.Ordinal))
                    return Name.Substring(ParentTypeLibrary.TypeNamePrefix.Length);
                else
                    return Name;
            }
        }

        public bool IsRootClass
        {
            [DebuggerStepThrough]
            get
            {
                // With library name "Abc", only classes named "Abc" or "AbcBase" are roots.
                return (Name == ParentTypeLibrary.Name) || (Name + "Base" == ParentTypeLibrary.Name);
            }
        }

        public bool IsRepCapClass
        {
            [DebuggerStepThrough]
            get
            {
                // Every non-root class counts here, including one that no item property refers to;
                // FindParentClass returns null for such a class.
                return !IsRootClass;
            }
        }


        public IviComClass FindParentClass()
        {
            if (!IsRootClass)
            {
                // Root classes skip the scan and get null; otherwise the first class in library
                // order wins. The cast assumes every property flagged as a repeated-capability
                // item has an interface type.
                foreach (IviComClass cl1 in ParentTypeLibrary.Classes)
                {
                    foreach (IviComInterface intf in cl1.BaseInterfaces)
                    {
                        foreach (IviComProperty prop in intf.Properties)
                        {
                            if (prop.IsRepeatedCapabilityItemProperty && (BaseInterfaces.IndexOf((IviComInterface)prop.Type) >= 0))
                            {
                                return cl1;
                            }
                        }
                    }
                }
            }

            return null;
        }


        public IviComClass[] GetChildRepCaps()
        {
            List<IviComClass> childRepCaps = new List<IviComClass>();

            // Calls FindParentClass on every class, which scans the whole library each time, so
            // cost grows with the square of the class count; the array holds only direct children
            // and is empty when there are none.
            foreach (IviComClass repCapClass in ParentTypeLibrary.Classes)
            {
                if (repCapClass.FindParentClass() == this) childRepCaps.Add(repCapClass);
            }

            return childRepCaps.ToArray();
        }

        [DebuggerStepThrough]
        public override void Validate(DriverBase driver, IviComTypeLibrary parentTypeLib)
        {
            // Only the arguments are checked; nothing about the class itself is validated.
            if (driver == null) throw new ArgumentNullException("driver");
            if (parentTypeLib == null) throw new ArgumentNullException("parentTypeLib");
        }

        [DebuggerStepThrough]
        public override object Clone()
        {
            IviComClass clone = (IviComClass)base.Clone();

            // The copy gets its own collection, so adding or removing base interfaces on it leaves
            // this instance's collection alone; the interface objects are added as they are, not
            // cloned.
            clone.BaseInterfaces = new NamedItemCollection<IviComInterface>(intf => intf.Name);
            foreach (IviComInterface msBaseIntf in this.BaseInterfaces) clone.BaseInterfaces.Add(msBaseIntf);

            return clone;
        }


        private string progId;

        private IviComInterface defaultInterface;
        private NamedItemCollection<IviComInterface> baseInterfaces;
    }
}
