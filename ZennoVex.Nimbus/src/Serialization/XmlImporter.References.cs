/*
 * Turns placeholder objects that carry only a name into the matching objects already in the Driver
 * model, and throws XmlImportUnresolvedReferenceException with a formatted resource message when a
 * name cannot be matched. The resolvers that take a placeholder return null for a null input, and
 * the IVI-C and COM ones also return null when Driver has no model for that driver kind. COM names
 * are split by ParseIviComFullTypeName or ParseIviComFullTypeMemberName before the lookup through
 * Driver.IviComTypeCache. The nested classes are the placeholder types: each is built with
 * IsResolved set to false, and all but the assembly and type-library ones keep the reference
 * string in BaseName.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Serialization
{
    public abstract partial class XmlImporter
    {
        /// <summary>
        /// If Driver.IviC is null, no lookup happens and null is returned, even for a non-null
        /// input. Only a failed lookup throws.
        /// </summary>
        protected virtual IviCAttribute ResolveIviCAttributeReference(IviCAttribute unresolvedAttr)
        {
            // unresolvedAttr may be null

            IviCAttribute resolvedAttr = null;

            if (unresolvedAttr != null && Driver.IviC != null)
            {
                resolvedAttr = Driver.IviC.Library.FindAttributeByName(unresolvedAttr.Name, false);

                if (resolvedAttr == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_IviCAttribute,
                            unresolvedAttr.Name));
                }
            }

            return resolvedAttr;
        }

        /// <summary>
        /// Follows the same steps as the attribute resolver but searches the library's functions
        /// instead.
        /// </summary>
        protected virtual IviCFunction ResolveIviCFunctionReference(IviCFunction unresolvedFunc)
        {
            // unresolvedFunc may be null

            IviCFunction resolvedFunc = null;

            if (unresolvedFunc != null && Driver.IviC != null)
            {
                resolvedFunc = Driver.IviC.Library.FindFunctionByName(unresolvedFunc.Name, false);

                if (resolvedFunc == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_IviCFunction,
                            unresolvedFunc.Name));
                }
            }

            return resolvedFunc;
        }

        /// <summary>
        /// The instrument classes are scanned in order and the first name match is kept. The
        /// IviLxiSync check runs after that scan and replaces any class match that has the same
        /// name.
        /// </summary>
        protected virtual SpecificationInfo ResolveIviSpecificationReference(SpecificationInfo unresolvedSpecInfo)
        {
            // unresolvedSpecInfo may be null

            SpecificationInfo resolvedSpecInfo = null;

            // search for IVI instrument class spec
            if (unresolvedSpecInfo != null)
            {
                foreach (var intfClass in Driver.IviInstrumentClasses)
                {
                    if (intfClass.Name == unresolvedSpecInfo.Name)
                    {
                        resolvedSpecInfo = intfClass;
                        break;
                    }
                }

                // search for IviLxiSync spec
                if (Driver.Lxi.IviLxiSync != null && Driver.Lxi.IviLxiSync.Name == unresolvedSpecInfo.Name)
                {
                    resolvedSpecInfo = Driver.Lxi.IviLxiSync;
                }

                // This throws only when neither the instrument classes nor IviLxiSync had the
                // name.
                if (resolvedSpecInfo == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_Specification,
                            unresolvedSpecInfo.Name));
                }
            }

            return resolvedSpecInfo;
        }

        protected virtual RepeatedCapability ResolveRepeatedCapabilityReference(RepeatedCapability unresolvedRepCap)
        {
            // unresolvedRepCap may be null

            RepeatedCapability resolvedRepCap = null;

            if (unresolvedRepCap != null)
            {
                // A null from the name indexer is what sends control to the exception below.
                resolvedRepCap = Driver.RepeatedCapabilities[unresolvedRepCap.Name];

                if (resolvedRepCap == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_RepeatedCapability,
                            unresolvedRepCap.Name));
                }
            }

            return resolvedRepCap;
        }

        protected virtual CapabilityGroup ResolveCapabilityGroupReference(CapabilityGroup unresolvedCapabilityGroup)
        {
            // unresolvedCapabilityGroup may be null

            CapabilityGroup resolvedCapabilityGroup = null;

            if (unresolvedCapabilityGroup != null)
            {
                // search for IVI instrument class cap group
                foreach (var intfClass in Driver.IviInstrumentClasses)
                {
                    // Each class's capability groups are tried in turn, and the first non-null
                    // result ends the loop.
                    resolvedCapabilityGroup = intfClass.CapabilityGroups[unresolvedCapabilityGroup.Name];

                    if (resolvedCapabilityGroup != null)
                    {
                        break;
                    }
                }

                // else search for IviLxiSync cap group
                if (resolvedCapabilityGroup == null && Driver.Lxi != null && Driver.Lxi.IviLxiSync != null)
                {
                    resolvedCapabilityGroup = Driver.Lxi.IviLxiSync.CapabilityGroups[unresolvedCapabilityGroup.Name];
                }

                if (resolvedCapabilityGroup == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_CapabilityGroup,
                            unresolvedCapabilityGroup.Name));
                }
            }

            return resolvedCapabilityGroup;
        }

        /// <summary>
        /// Unlike the other resolvers, this one never throws for a missing target. It returns null
        /// when the name is malformed, the library is not cached, or the interface or member is
        /// missing. A null fullName makes the parser throw ArgumentNullException.
        /// </summary>
        protected virtual IviComMethodAndPropertyBase ResolveIviComMethodOrPropertyReference(string fullName)
        {
            IviComMethodAndPropertyBase method = null;

            string typeLibName;
            string typeName;
            string memberName;

            // For example, "Lib;IFoo.Bar" gives library "Lib", interface "IFoo" and member "Bar".
            ParseIviComFullTypeMemberName(fullName, out typeLibName, out typeName, out memberName);

            var typeLib = Driver.IviComTypeCache.TryGetTypeLibrary(typeLibName);

            if (typeLib != null)
            {
                var type = typeLib.Interfaces[typeName];

                if (type != null)
                {
                    // Properties are searched before methods, so if a property and a method share
                    // a name, the property wins. The cast on the first operand gives the ??
                    // expression one common type.
                    method = (IviComMethodAndPropertyBase)type.Properties[memberName] ??
                             type.Methods[memberName];
                }
            }

            return method;
        }

        protected virtual IviComType ResolveIviComTypeReference(IviComType unresolvedType)
        {
            // unresolvedType may be null

            IviComType resolvedType = null;

            if (unresolvedType != null && Driver.IviCom != null)
            {
                string typeLibName;
                string typeName;

                // For example, "Lib;IFoo" gives library "Lib" and type "IFoo", while "Long" has no
                // ';' and gives an empty library name and type "Long".
                ParseIviComFullTypeName(unresolvedType.Name, out typeLibName, out typeName);

                // An empty type name, as in "Lib;", skips both lookups and leads to the exception.
                if(typeName.Length > 0)
                {                
                    if (typeLibName.Length > 0)
                    {
                        // non-primitive type
                        var typeLib = Driver.IviComTypeCache.TryGetTypeLibrary(typeLibName);

                        if (typeLib != null)
                        {
                            resolvedType = typeLib.FindType(typeName);
                        }
                    }
                    else
                    {
                        // primitive type
                        resolvedType = IviComPrimitiveType.LookupByName(unresolvedType.Name);
                    }
                }

                if (resolvedType == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_IviComType,
                            unresolvedType.Name));
                }
            }

            return resolvedType;
        }

        protected virtual IviComInterface ResolveIviComInterfaceReference(IviComInterface unresolvedIntf)
        {
            // unresolvedIntf may be null

            IviComInterface resolvedIntf = null;

            if (unresolvedIntf != null && Driver.IviCom != null)
            {
                string typeLibName;
                string typeName;

                ParseIviComFullTypeName(unresolvedIntf.Name, out typeLibName, out typeName);

                // Interfaces must be qualified by a library, so an unqualified name can never
                // resolve and always throws.
                if (typeLibName.Length > 0 && typeName.Length > 0)
                {
                    var typeLib = Driver.IviComTypeCache.TryGetTypeLibrary(typeLibName);

                    if (typeLib != null)
                    {
                        resolvedIntf = typeLib.Interfaces[typeName];
                    }
                }

                if (resolvedIntf == null)
                {
                    throw new XmlImportUnresolvedReferenceException(
                        string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.UnresolvedReference_IviComInterface,
                            unresolvedIntf.Name));
                }
            }

            return resolvedIntf;
        }

        /// <summary>
        /// The driver's own assembly is checked first. Only when the name differs is the lookup
        /// passed to its referenced assemblies, whose result is returned as-is without an exception
        /// here.
        /// </summary>
        protected virtual IviNetAssembly FindIviNetAssembly(string name)
        {
            IviNetAssembly refdAssembly = null;

            if (Driver.IviNet.Assembly.Name == name)
            {
                refdAssembly = Driver.IviNet.Assembly;
            }
            else
            {
                refdAssembly = Driver.IviNet.Assembly.FindReferencedAssembly(name);
            }

            return refdAssembly;
        }

        protected virtual void ParseIviComFullTypeName(string fullName, out string typeLibName, out string typeName)
        {
            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            // see if the name is fully qualified to the type lib
            var delimiterPos = fullName.IndexOf(';');
            // Only the first ';' splits the name, so "A;B;C" gives library "A" and type "B;C".
            if (delimiterPos >= 0)
            {
                // fully qualified
                typeLibName = fullName.Substring(0, delimiterPos);
                typeName = fullName.Substring(delimiterPos + 1);
            }
            else
            {
                // not qualified means this is a type lib primitive
                typeLibName = string.Empty;
                typeName = fullName;
            }
        }

        protected virtual void ParseIviComFullTypeMemberName(string fullName, out string typeLibName, out string typeName, out string memberName)
        {
            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            // All three outputs default to empty, so a name that lacks ';' or a '.' after it
            // leaves every output empty.
            typeLibName = string.Empty;
            typeName = string.Empty;
            memberName = string.Empty;

            // see if the name is fully qualified to the type lib
            var delimiterPos = fullName.IndexOf(';');
            if (delimiterPos >= 0)
            {
                // fully qualified

                var itfDelimiterPos = fullName.IndexOf('.', delimiterPos+1);
                if (itfDelimiterPos >= 0)
                {
                    typeLibName = fullName.Substring(0, delimiterPos);
                    // The length is the gap between the two delimiters. For "Lib;IFoo.Bar",
                    // delimiterPos is 3 and itfDelimiterPos is 8, so the length is 8 - 4 = 4,
                    // which gives "IFoo".
                    typeName = fullName.Substring(delimiterPos + 1, itfDelimiterPos - (delimiterPos + 1));
                    memberName = fullName.Substring(itfDelimiterPos + 1);
                }
            }
        }

        protected virtual void ParseIviCFullEnumMemberName(string fullName, out string typeName, out string memberName)
        {
            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            typeName = string.Empty;
            memberName = string.Empty;

            // For IVI-C enums, the enum member form is <EnumName>.<MemberName>
            var delimiterPos = fullName.IndexOf('.');

            if (delimiterPos >= 0)
            {               
                typeName = fullName.Substring(0, delimiterPos);
                memberName = fullName.Substring(delimiterPos + 1);
            }
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are dropped when the calling code
        /// is compiled without the DEBUG symbol, so the null check does not run there.
        /// </summary>
        [Conditional("DEBUG")]
        protected virtual void Validate(DriverBase driver)
        {
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
        }

        /// <summary>
        /// A placeholder assembly that holds the raw reference string and an imported flag. Both
        /// values have private setters, so they are fixed once construction ends.
        /// </summary>
        protected class IviNetAssemblyReference : IviNetAssembly
        {
            private string m_Reference;
            private bool m_IsImported;

            public IviNetAssemblyReference(string reference, bool isImported, IviNetTypeCache typeCache)
                : base(typeCache)
            {
                Reference = reference;
                IsImported = isImported;

                IsResolved = false;
            }

            public string Reference
            {
                get
                {
                    return m_Reference;
                }

                private set
                {
                    m_Reference = value;
                }
            }

            public bool IsImported
            {
                get
                {
                    return m_IsImported;
                }

                private set
                {
                    m_IsImported = value;
                }
            }
        }

        /// <summary>
        /// The (Type)null cast chooses the base constructor overload that takes a Type. The
        /// reference string is stored in BaseName, and Reference reads it back from there.
        /// </summary>
        protected class IviNetTypeReference : IviNetType, IIviNetTypeReference
        {
            public IviNetTypeReference(string reference)
                : base((Type)null)
            {
                IsResolved = false;
                BaseName = reference;
            }

            public override EntityType EntityType
            {
                get { return EntityType.IviNetTypeReference; }
            }

            public string Reference
            {
                get { return BaseName; }
            }

            /// <summary>
            /// This returns an empty keyword, since a placeholder type has no declaration of its
            /// own.
            /// </summary>
            public override string CSharpDeclarationKeyword
            {
                get { return string.Empty; }
            }
        }

        /// <summary>
        /// The class, enum, delegate and interface placeholders below all follow one pattern: each
        /// derives from the real kind, so it can sit wherever that kind is expected until it is
        /// resolved.
        /// </summary>
        protected class IviNetClassReference : IviNetClass, IIviNetTypeReference
        {
            public IviNetClassReference(string reference)
                : base()
            {
                IsResolved = false;
                BaseName = reference;
            }

            public string Reference
            {
                get { return BaseName; }
            }
        }

        protected class IviNetEnumReference : IviNetEnum, IIviNetTypeReference
        {
            public IviNetEnumReference(string reference)
                : base()
            {
                IsResolved = false;
                BaseName = reference;
            }

            public string Reference
            {
                get { return BaseName; }
            }
        }


        protected class IviNetDelegateReference : IviNetDelegate, IIviNetTypeReference
        {
            public IviNetDelegateReference(string reference)
                : base()
            {
                IsResolved = false;
                BaseName = reference;
            }

            public string Reference
            {
                get { return BaseName; }
            }
        }

        protected class IviNetInterfaceReference : IviNetInterface, IIviNetTypeReference
        {
            public IviNetInterfaceReference(string reference)
                : base()
            {
                IsResolved = false;
                BaseName = reference;
            }

            public string Reference
            {
                get { return BaseName; }
            }
        }

        /// <summary>
        /// An empty subclass whose only role is to be told apart by its type from a real type
        /// library.
        /// </summary>
        protected class IviComUnresolvedTypeLibrary : IviComTypeLibrary
        {
            public IviComUnresolvedTypeLibrary()
                : base()
            {

            }
        }
    }
}
