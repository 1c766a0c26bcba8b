/*
 * Models one method of a .NET driver API description: its return type, generic arguments,
 * visibility, its two-way links to a C-level function and that function's parameters, and a
 * per-model map of instrument command and response strings. Display names and C# signatures are
 * built from the name, generic arguments and parameters. Classifying properties recognise
 * constructors, standard root-class constructors, direct I/O methods, repeated-capability name
 * getters and overloads. Signature matching counts generic arguments first, then hands parameter
 * comparison to a nested comparer that pairs method generic parameters by position. Cloning builds
 * fresh method-level generic parameters and routes every type that refers to them through a shared
 * old-to-new type dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.VisaNet;
using System.Text;

namespace ZennoVex.Nimbus.IviNet
{
   public sealed class IviNetMethod : IviNetMethodAndPropertyBase, IStateCacheInvalidator
   {
      public const string ConstructorName = ".ctor";

      /// <summary>
      /// Never null: the constructor sets it to an empty string and the property setter rejects
      /// null.
      /// </summary>
      private string mReturnValueHelpSummary;
      /// <summary>
      /// Cache used only for imported methods. It is filled on the first read of
      /// NameWithGenericArguments.
      /// </summary>
      private string mNameWithGenericArguments;
      /// <summary>
      /// Cache used only for imported methods. It is filled on the first read of
      /// NameWithGenericArgumentsAndParameters.
      /// </summary>
      private string mNameWithGenericArgumentsAndParameters;
      private IviNetType mReturnValueType;
      private FunctionKind mKind;
      private IviCFunction mIviCFunction;
      private IviCFunctionParameter mReturnValueIviCParameter;
      private IviNetTypeMemberVisibility mVisibility;
      private Collection<IviNetGenericParameter> mGenericArguments;
      /// <summary>
      /// Command and response strings per instrument model. Each pair's Key becomes the key of the
      /// change records that TransformCommands and TransformResponses produce.
      /// </summary>
      private ModelSpecificCollection<MethodInstrumentCommandInfo> mInstrumentCommandMap;

      /// <summary>
      /// Passes a null reflection member, so the method starts out hand-authored rather than
      /// imported.
      /// </summary>
      public IviNetMethod() : this(null) {}

      public IviNetMethod(MethodBase importedMethod) : base(importedMethod)
      {
         // NOTE When adding properties to this type, make sure to update the CopyImplementationFrom method.
         Kind = FunctionKind.Normal;
         // Collections are created here so that CopyImplementationFrom, Clone and the signature
         // code can use them without null checks.
         InstrumentCommandMap = new ModelSpecificCollection<MethodInstrumentCommandInfo>();
         GenericArguments = new Collection<IviNetGenericParameter>();
         Visibility = IviNetTypeMemberVisibility.Public;
         mReturnValueHelpSummary = string.Empty;
      }

      public override EntityType EntityType
      {
         get { return EntityType.IviNetMethod; }
      }

      public MethodBase ImportedMethod
      {
         // A plain cast of the base member, so a method built without an imported member yields
         // null here.
         get { return (MethodBase)ImportedMember; }
      }

      private string GetNameWithGenericArguments()
      {
         // Appends the generic argument list to the bare name. For a method with no generic
         // arguments, the result depends on what CreateGenericArgumentList returns for an empty
         // collection.
         return (Name + IviNetType.CreateGenericArgumentList(GenericArguments));
      }

      public string NameWithGenericArguments
      {
         get
         {
            // Imported methods store the string after the first build. Hand-authored methods
            // rebuild it on every read, so edits to Name or GenericArguments show up at once. An
            // empty result is never treated as cached and is rebuilt each time.
            if (IsImported)
            {
               if (string.IsNullOrEmpty(mNameWithGenericArguments))
               {
                  mNameWithGenericArguments = GetNameWithGenericArguments();
               }
               return mNameWithGenericArguments;
            }
            else
            {
               return GetNameWithGenericArguments();
            }
         }
      }

      private string GetNameWithGenericArgumentsAndParameters()
      {
         // Builds on NameWithGenericArguments, so for imported methods both caches are involved.
         return (NameWithGenericArguments + CreateParameterList(Parameters));
      }

      public string NameWithGenericArgumentsAndParameters
      {
         get
         {
            // Same caching rule as NameWithGenericArguments. For an imported method, a cached
            // string is not rebuilt after later changes to Parameters.
            if (IsImported)
            {
               if (string.IsNullOrEmpty(mNameWithGenericArgumentsAndParameters))
               {
                  mNameWithGenericArgumentsAndParameters = GetNameWithGenericArgumentsAndParameters();
               }
               return mNameWithGenericArgumentsAndParameters;
            }
            else
            {
               return GetNameWithGenericArgumentsAndParameters();
            }
         }
      }

      /// <summary>
      /// Builds a compact parameter list used for display names. An empty collection gives an empty
      /// string, not "()". The direction prefix wins over "params", so an out varargs parameter
      /// gets only "out ". Example: an In parameter of type A, then an Out parameter of type B,
      /// produces "(A, out B, " before trimming and "(A, out B)" after it.
      /// </summary>
      public static string CreateParameterList(NamedItemCollection<IviNetParameter> parameters)
      {
         if (parameters == null)
            throw new ArgumentNullException("parameters");

         string retVal = string.Empty;
         if (parameters.Count > 0)
         {
            retVal += "(";
            foreach (IviNetParameter p in parameters)
            {
               if (p.Direction == ParameterDirection.InOut)
               {
                  retVal += "inout ";
               }
               else if (p.Direction == ParameterDirection.Out)
               {
                  retVal += "out ";
               }
               else if (p.IsVarArgs)
               {
                  retVal += "params ";
               }
               retVal += IviNetType.GetNameForList(p.Type, true, true);
               retVal += ", ";
            }
            // Strips the trailing ", " left by the last iteration before the parenthesis is
            // closed.
            retVal = retVal.TrimEnd(',', ' ') + ")";
         }
         return retVal;
      }

      public IviNetType ReturnValueType
      {
         get {return mReturnValueType;}
         set {mReturnValueType = value;}
      }

      public FunctionKind Kind
      {
         get {return mKind;}
         set {mKind = value;}
      }

      public IviCFunction IviCFunction
      {
         get {return mIviCFunction;}
         set {mIviCFunction = value;}
      }

      public IviCFunctionParameter ReturnValueIviCParameter
      {
         get {return mReturnValueIviCParameter;}
         set {mReturnValueIviCParameter = value;}
      }

      public string ReturnValueHelpSummary
      {
         get {return mReturnValueHelpSummary;}
         set
         {
            if (value == null)
            {
               throw new ArgumentNullException("ReturnValueHelpSummary");
            }
            mReturnValueHelpSummary = value;
         }
      }

      public IviNetTypeMemberVisibility Visibility
      {
         get {return mVisibility;}
         set {mVisibility = value;}
      }

      public Collection<IviNetGenericParameter> GenericArguments
      {
         get {return mGenericArguments;}
         private set {mGenericArguments = value;}
      }

      /// <summary>
      /// Throws when more than one interface member is implemented. Callers that can hit that case
      /// must read ImplementedInterfaceMembers themselves. Otherwise returns the first implemented
      /// member that is an IviNetMethod, or null.
      /// </summary>
      public IviNetMethod ImplementedMethod
      {
         get
         {
            if (ImplementedInterfaceMembers.Count > 1)
            {
               throw new AmbiguousMatchException(
                  "Multiple interface methods are implemented by this method. " +
                  "This exception works around a .NET bug. See the function for a workaround."
               );
            }

            return ImplementedInterfaceMembers.OfType<IviNetMethod>().FirstOrDefault();
         }
      }

      public IviNetMethod GetInterfaceMethod()
      {
         // Constructors have no interface counterpart. Any other method returns the base lookup
         // cast to IviNetMethod, and a null result passes through the cast unchanged.
         if (IsConstructor)
            return null;

         return (IviNetMethod)GetInterfaceMember();
      }

      public IviNetMethod GetImplementationMethod(IviNetDriver driver)
      {
         return (IviNetMethod)GetImplementationMember(driver);
      }

      /// <summary>
      /// Each FormatOptions flag adds one part of the signature, in a fixed order: return type,
      /// parent type with a dot, name, generic arguments, then parameters. Example: with only
      /// ReturnType and GenericArguments set, a method Get with one generic argument T yields the
      /// return type name, a space, then "Get&lt;T&gt;", and no parentheses.
      /// </summary>
      public override string GetCSharpSignature(FormatOptions options)
      {
         StringBuilder signature = new StringBuilder();

         if (options.HasFlag(FormatOptions.ReturnType))
         {
            signature.Append(ReturnValueType.GetCSharpName(options));
            signature.Append(' ');
         }
         if (options.HasFlag(FormatOptions.ParentType))
         {
            signature.Append(ParentType.GetCSharpName(options));
            signature.Append('.');
         }
         signature.Append(Name);
         if (GenericArguments.Count > 0 && options.HasFlag(FormatOptions.GenericArguments))
         {
            signature.Append('<');
            bool first = true;
            foreach (IviNetGenericParameter genericArg in GenericArguments)
            {
               if (!first)
               {
                  signature.Append(", ");
               }
               else
               {
                  first = false;
               }
               // Generic arguments are always written with FormatOptions.None, whatever options
               // the caller passed.
               signature.Append(genericArg.GetCSharpName(FormatOptions.None));
            }
            signature.Append('>');
         }
         if (options.Some(FormatOptions.ParameterTypes | FormatOptions.ParameterNames))
         {
            // We always include the parentheses and a space after each comma regardless of the contents, 
            // because otherwise getters look like they don't take parameters. It's an edge case and 
            // this makes it easier for the end user to understand the signature.
            signature.Append('(');
            if (Parameters.Count > 0)
            {
               bool first = true;
               foreach (IviNetParameter p in Parameters)
               {
                  if (!first)
                  {
                     signature.Append(", ");
                  }
                  else
                  {
                     first = false;
                  }
                  // Each parameter formats itself with the caller's options, so the type and name
                  // flags decide what appears for each entry.
                  signature.Append(p.GetCSharpName(options));
               }
            }
            signature.Append(')');
         }

         return signature.ToString();
      }

      public bool IsGenericMethod
      {
         get {return (GenericArguments.Count > 0);}
      }

      public ModelSpecificCollection<MethodInstrumentCommandInfo> InstrumentCommandMap
      {
         get {return mInstrumentCommandMap;}
         private set {mInstrumentCommandMap = value;}
      }

      public bool IsConstructor
      {
         get
         {
            // Hand-authored methods count as constructors only when their name is exactly ".ctor",
            // compared case-sensitively. Imported methods defer to reflection.
            if (!IsImported)
               return (Name == ConstructorName);
            else
               return ImportedMethod.IsConstructor;
         }
      }

      public bool IsOverloaded
      {
         get
         {
            // Only siblings that implement the same first interface are compared, so same-named
            // methods belonging to different interfaces are not counted as overloads. Two methods
            // that implement no interface both yield null and so count as the same group. Names
            // are compared ignoring case.
            foreach (IviNetMethod m in ParentType.Methods.Where(m => AreSameInterfaceMember(m)))
            {
               if ((m != this) && (string.Equals(m.Name, Name, StringComparison.OrdinalIgnoreCase)))
                  return true;
            }

            return false;
         }
      }

      public bool IsStandardConstructor
      {
         get { return (IsStandardRequiredConstructor || IsStandardOptionalConstructor); }
      }

      public bool IsStandardRequiredConstructor
      {
         get 
         {
            // Matches a root class constructor taking (string, bool, bool) or (string, bool, bool,
            // string). Any non-class parent gives false.
            IviNetClass c = ParentType as IviNetClass;
            return ((c != null) &&
            (
               (c.IsRootClass &&
               (Parameters.Count == 3) &&
               (Parameters[0].Type == IviNetPrimitiveType.String) &&
               (Parameters[1].Type == IviNetPrimitiveType.Boolean) &&
               (Parameters[2].Type == IviNetPrimitiveType.Boolean))
               ||
               (c.IsRootClass &&
               (Parameters.Count == 4) &&
               (Parameters[0].Type == IviNetPrimitiveType.String) &&
               (Parameters[1].Type == IviNetPrimitiveType.Boolean) &&
               (Parameters[2].Type == IviNetPrimitiveType.Boolean) &&
               (Parameters[3].Type == IviNetPrimitiveType.String))
            ));
         }
      }

      public bool IsStandardOptionalConstructor
      {
         get 
         {
            // Matches a root class constructor taking six parameters whose fourth parameter type
            // has the qualified name "IviDriverOptionsDictionary", compared as an exact string.
            // The other five parameters must be string, bool, bool, string, string.
            IviNetClass c = ParentType as IviNetClass;
            return ((c != null) && 
            (
               c.IsRootClass &&
               (Parameters.Count == 6) &&
               (Parameters[0].Type == IviNetPrimitiveType.String) &&
               (Parameters[1].Type == IviNetPrimitiveType.Boolean) &&
               (Parameters[2].Type == IviNetPrimitiveType.Boolean) &&
               (Parameters[3].Type.NamespaceQualifiedName == "IviDriverOptionsDictionary") &&
               (Parameters[4].Type == IviNetPrimitiveType.String) &&
               (Parameters[5].Type == IviNetPrimitiveType.String)
            )
            );
         }
      }

      public bool IsRepeatedCapabilityManagementMethod
      {
         get {return (Kind == FunctionKind.RepCapGetName);}
      }

      public bool IsRepeatedCapabilityGetNameMethod
      {
         get
         {
            // All four conditions must hold: an associated repeated capability, the RepCapGetName
            // kind, a string return and exactly one parameter.
            return (AssociatedRepeatedCapability != null &&
                    Kind == FunctionKind.RepCapGetName &&
                    ReturnValueType == IviNetPrimitiveType.String &&
                    Parameters.Count == 1);
         }
      }

      public override bool IsDirectIOMember
      {
         get
         {
            // True when any one of the four direct I/O shape checks below matches.
            return (IsDirectIOReadBytesMethod || IsDirectIOReadStringMethod || IsDirectIOWriteBytesMethod || IsDirectIOWriteStringMethod);
         }
      }

      public bool IsDirectIOReadBytesMethod
      {
         get 
         {
            // When the method is declared on a class, the first implemented interface stands in
            // for the parent. The I/O interface must come from an assembly that is not imported.
            IviNetInterface iface = ParentType as IviNetInterface;
            if (iface == null)
               iface = GetImplementedInterfaces().FirstOrDefault();
            return (
               (iface != null) &&
               // OK to use the NameWithoutPrefix to check the name
               // here because it just has to work dynamically, 
               // not for all future NI-IviDriver interop updates.
               !iface.Assembly.IsImported &&
               (iface.NameWithoutPrefix == "IInstrumentIO") &&
               (Name == "DirectIOReadBytes") &&
               (Parameters.Count == 0) &&
               ReturnValueType.IsArray &&
               ReturnValueType.ElementType == IviNetPrimitiveType.Byte
            );
         }
      }

      public bool IsDirectIOReadStringMethod
      {
         get 
         {
            // Same interface lookup as the read-bytes check. Matches a parameterless method
            // returning string.
            IviNetInterface iface = ParentType as IviNetInterface;
            if (iface == null)
               iface = GetImplementedInterfaces().FirstOrDefault();
            return (
               (iface != null) &&
               // OK to use the NameWithoutPrefix to check the name
               // here because it just has to work dynamically, 
               // not for all future NI-IviDriver interop updates.
               !iface.Assembly.IsImported &&
               (iface.NameWithoutPrefix == "IInstrumentIO") &&
               (Name == "DirectIOReadString") &&
               (Parameters.Count == 0) &&
               (ReturnValueType == IviNetPrimitiveType.String)
            );
         }
      }

      public bool IsDirectIOWriteBytesMethod
      {
         get 
         {
            // Matches a method taking a single byte-array parameter and returning void.
            IviNetInterface iface = ParentType as IviNetInterface;
            if (iface == null)
               iface = GetImplementedInterfaces().FirstOrDefault();
            return (
               (iface != null) &&
               // OK to use the NameWithoutPrefix to check the name
               // here because it just has to work dynamically, 
               // not for all future NI-IviDriver interop updates.
               !iface.Assembly.IsImported &&
               (iface.NameWithoutPrefix == "IInstrumentIO") &&
               (Name == "DirectIOWriteBytes") &&
               (Parameters.Count == 1) &&
               Parameters[0].Type.IsArray &&
               Parameters[0].Type.ElementType == IviNetPrimitiveType.Byte &&
               (ReturnValueType == IviNetPrimitiveType.Void)
            );
         }
      }

      public bool IsDirectIOWriteStringMethod
      {
         get
         {
            // Matches a method taking a single string parameter. The return type is not checked
            // here.
            IviNetInterface iface = ParentType as IviNetInterface;
            if (iface == null)
               iface = GetImplementedInterfaces().FirstOrDefault();
            return (
               (iface != null) &&
               // OK to use the NameWithoutPrefix to check the name
               // here because it just has to work dynamically, 
               // not for all future NI-IviDriver interop updates.
               !iface.Assembly.IsImported &&
               (iface.NameWithoutPrefix == "IInstrumentIO") &&
               (Name == "DirectIOWriteString") &&
               (Parameters.Count == 1) &&
               (Parameters[0].Type == IviNetPrimitiveType.String)
            );
         }
      }

      public IviNetParameter FindRepCapIdentifierParameter()
      {
         // Returns the first parameter marked as a repeated-capability identifier, or null when no
         // parameter has that kind.
         return Parameters.FirstOrDefault(p => p.Kind == ParameterKind.RepCapIdentifier);
      }

      /// <summary>
      /// Breaks both directions of every link to the C-level model. On each side, the back pointer
      /// is cleared before this side's reference is dropped, because once the reference is null the
      /// other object can no longer be reached.
      /// </summary>
      public void UnlinkIviC()
      {
         foreach (IviNetParameter p in Parameters)
         {
            if (p.IviCParameter != null)
            {
               p.IviCParameter.IviNetParameter = null;
               p.IviCParameter = null;
            }
         }

         if (ReturnValueIviCParameter != null)
         {
            ReturnValueIviCParameter.IviNetParameter = null;
            ReturnValueIviCParameter = null;
         }

         if (IviCFunction != null)
         {
            IviCFunction.IviNetMethod = null;
            IviCFunction = null;
         }
      }

      protected internal override bool IsReferencingType(IviNetType type, HashSet<IviNetType> visitedTypes)
      {
         // Adds the return type to what the base check covers. ReturnValueType must be set, or
         // this throws a NullReferenceException.
         return (base.IsReferencingType(type, visitedTypes) ||
                 ReturnValueType.IsReferencingType(type, false, visitedTypes));
      }

      protected internal override void GetAllReferencedTypesFromAssembly(IviNetAssembly asm, HashSet<IviNetType> resultSet, HashSet<IviNetType> visitedTypes)
      {
         base.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
         // The return type is walked after the base members, feeding the same result and visited
         // sets.
         ReturnValueType.GetAllReferencedTypesFromAssembly(asm, resultSet, visitedTypes);
      }

      public override bool HasOutput
      {
         get
         {
            if (ReturnValueType == IviNetPrimitiveType.Void)
            {
               // If the return value type is void, then the method produces output only if there is at least one output parameter.
               return Parameters.Any(p => p.Direction != ParameterDirection.In);
            }
            else
            {
               // If the return value type is not void, then the method produces output.
               return true;
            }
         }
      }

      public override bool HasSignature(IviNetTypeMember typeMember, bool ignoreImplementedInterfaces, IEnumerable<IviNetGenericParameter> wildcardTypes)
      {
         if (typeMember == null)
         {
            throw new ArgumentNullException("typeMember");
         }

         // A member that is not a method never matches. For a method, its parameter types, generic
         // arguments and first implemented interface are compared against this method.
         IviNetMethod typeMemberAsMethod = typeMember as IviNetMethod;
         if (typeMemberAsMethod != null)
         {
            return HasSignature(
                typeMemberAsMethod.Name,
                typeMemberAsMethod.Parameters.Select(p => p.Type).ToList(),
                typeMemberAsMethod.GenericArguments,
                typeMemberAsMethod.GetImplementedInterfaces().FirstOrDefault(),
                ignoreImplementedInterfaces,
                wildcardTypes
            );
         }

         return false;
      }

      public override bool HasSignature(string name, IList<IviNetType> paramTypes, IList<IviNetGenericParameter> genericParameters, IviNetInterface implementedInterface, bool ignoreImplementedInterfaces, IEnumerable<IviNetGenericParameter> wildcardTypes)
      {
         if (name == null)
         {
            throw new ArgumentNullException("name");
         }
         if (paramTypes == null)
         {
            throw new ArgumentNullException("paramTypes");
         }
         if (genericParameters == null)
         {
            throw new ArgumentNullException("genericParameters");
         }
         // Generic arity is checked before anything else. Example: Foo<T>(T) compared with
         // Foo(int) has counts 1 and 0, so the result is false without any parameter comparison.
         if (GenericArguments.Count != genericParameters.Count)
         {
            return false;
         }

         return base.HasSignature(name, paramTypes, genericParameters, implementedInterface, ignoreImplementedInterfaces, wildcardTypes);
      }

      protected override IEqualityComparer<IviNetType> GetParameterTypeComparer(IList<IviNetGenericParameter> genericParameters, IEnumerable<IviNetGenericParameter> wildcardTypes)
      {
         // Pairs this method's generic arguments (x side) with the candidate's (y side), so that T
         // in one method can equal U in the other.
         return new CustomGenericTypeComparer(GenericArguments, genericParameters, wildcardTypes);
      }

      /// <summary>
      /// Treats two method-level generic parameters as equal when they sit at the same position in
      /// their methods' lists. Arrays, pointers, by-ref types and constructed generic types are
      /// compared structurally by recursing into their parts.
      /// </summary>
      private sealed class CustomGenericTypeComparer : IEqualityComparer<IviNetType>
      {
         IList<IviNetGenericParameter> xMethodGenericParameters;
         IList<IviNetGenericParameter> yMethodGenericParameters;
         IEnumerable<IviNetGenericParameter> mWildcardTypes;

         internal CustomGenericTypeComparer(IList<IviNetGenericParameter> xMethodGenericParameters, IList<IviNetGenericParameter> yMethodGenericParameters, IEnumerable<IviNetGenericParameter> wildcardTypes)
         {
            this.xMethodGenericParameters = xMethodGenericParameters;
            this.yMethodGenericParameters = yMethodGenericParameters;
            this.mWildcardTypes = wildcardTypes;
         }

         public bool Equals(IviNetType x, IviNetType y)
         {
            if (x == null)
               throw new ArgumentNullException("x");
            if (y == null)
               throw new ArgumentNullException("y");

            // Identical objects match at once. After that, a type listed in the wildcard set
            // matches anything on the other side.
            if (x == y)
            {
               return true;
            }
            if (mWildcardTypes != null)
            {
               if (mWildcardTypes.Contains(x) || mWildcardTypes.Contains(y))
               {
                  return true;
               }
            }

            var xAsGeneric = x as IviNetGenericParameter;
            var yAsGeneric = y as IviNetGenericParameter;

            if (xAsGeneric != null)
            {
               // A generic parameter only matches another generic parameter at the same index.
               // Example: T at index 0 of the x method and U at index 0 of the y method are equal;
               // U at index 1 would not be.
               return ((yAsGeneric != null)
                       && (xMethodGenericParameters.IndexOf(xAsGeneric) == yMethodGenericParameters.IndexOf(yAsGeneric))
               );
            }
            else
            {
               if (yAsGeneric != null)
               {
                  return false;
               }

               if (x.IsArray)
               {
                  // Arrays need the same rank and equal element types. For example, T[] and U[,]
                  // differ by rank even when T and U match.
                  return ((y.IsArray)
                          && x.ArrayRank == y.ArrayRank
                          && Equals(x.ElementType, y.ElementType)
                  );
               }
               else if (x.IsPointer)
               {
                  return ((y.IsPointer)
                          && Equals(x.ElementType, y.ElementType)
                  );
               }
               else if (x.IsByRef)
               {
                  return ((y.IsByRef)
                          && Equals(x.ElementType, y.ElementType)
                  );
               }
               else
               {
                  // Anything else that is not the identical object matches only if both sides are
                  // constructed from the same generic definition. Their arguments are then
                  // compared with this same comparer, so List<T> and List<U> can match.
                  return ((x.IsGenericType && y.IsGenericType)
                          && x.GenericTypeDefinition == y.GenericTypeDefinition
                          && x.GenericArguments.SequenceEqual(y.GenericArguments, this)
                  );
               }
            }
         }

         /// <summary>
         /// A constant hash sends every type to one bucket, so hash-based lookups always fall
         /// through to Equals. Types that Equals treats as the same (such as T and U at the same
         /// index) are distinct objects, so any identity-based hash would disagree with Equals.
         /// </summary>
         public int GetHashCode(IviNetType obj)
         {
            return 1;
         }
      }

      /// <summary>
      /// Only the return type and each parameter's own type are compared with ==. An array or
      /// generic type that merely contains the given type does not count.
      /// </summary>
      public bool IsTypeInUse(IviNetType type)
      {
         if (this.ReturnValueType == type)
            return true;
         if (this.Parameters.Any(p => p.Type == type))
            return true;
         return false;
      }

      public IviNetType FindType(string namespaceQualifiedNameWithGenericArgs)
      {
         // Generic arguments are searched first; SingleOrDefault throws if two of them share the
         // name. When no generic argument matches, the first parameter whose type has that name is
         // used. The return type is not searched, and null is returned when nothing matches.
         IviNetType retType = this.GenericArguments.SingleOrDefault(ga => ga.NamespaceQualifiedNameWithGenericArguments == namespaceQualifiedNameWithGenericArgs);
         if (retType == null)
         {
            IviNetParameter param = this.Parameters.FirstOrDefault(p => p.Type.NamespaceQualifiedNameWithGenericArguments == namespaceQualifiedNameWithGenericArgs);
            if (param != null)
            {
               retType = param.Type;
            }
         }
         return retType;
      }

      public override void CopyImplementationFrom(IviNetTypeMember member)
      {
         base.CopyImplementationFrom(member);

         // The member must be an IviNetMethod, or the cast throws. The command map is set from
         // Clone() of the source's map rather than from the source's collection itself.
         this.InstrumentCommandMap = (ModelSpecificCollection<MethodInstrumentCommandInfo>)((IviNetMethod)member).InstrumentCommandMap.Clone();
      }

      public override IList<InstrumentCommandChange> TransformCommands<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
      {
         // Every changed entry is recorded whether or not apply is set, so calling with apply
         // false gives a preview of the same changes.
         List<InstrumentCommandChange> changes = new List<InstrumentCommandChange>();
         foreach (var pair in this.InstrumentCommandMap)
         {
            string transformedCommand = InstrumentCommandOrResponseParser<IviNetInstrumentCommandSpecifier, IviNetInstrumentCommandParamTag, PrintfToken, IviNetParameter, IviNetType, PrintfNumericToken, ScanfStringToken>.Transform(pair.Value.Command, selector, transform);
            if (transformedCommand != pair.Value.Command)
            {
               // The old text is captured before assignment so that the change record keeps the
               // value from before the edit.
               var oldCommand = pair.Value.Command;
               if (apply)
               {
                  pair.Value.Command = transformedCommand;
               }
               changes.Add(new InstrumentCommandChange(pair.Key, oldCommand, transformedCommand, InstrumentCommandChangeKind.MethodCommand));
            }
         }

         return changes;
      }

      public override IList<InstrumentCommandChange> TransformResponses<TToken>(bool apply, Predicate<TToken> selector, Func<TToken, string> transform)
      {
         // Mirrors TransformCommands but parses the response strings with the scanf-style token
         // types, and records MethodResponse changes.
         List<InstrumentCommandChange> changes = new List<InstrumentCommandChange>();
         foreach (var pair in this.InstrumentCommandMap)
         {
            string transformedResponse = InstrumentCommandOrResponseParser<IviNetInstrumentResponseSpecifier, IviNetInstrumentResponseParamTag, ScanfToken, IviNetParameter, IviNetType, ScanfNumericToken, ScanfStringToken>.Transform(pair.Value.Response, selector, transform);
            if (transformedResponse != pair.Value.Response)
            {
               var oldResponse = pair.Value.Response;
               if (apply)
               {
                  pair.Value.Response = transformedResponse;
               }
               changes.Add(new InstrumentCommandChange(pair.Key, oldResponse, transformedResponse, InstrumentCommandChangeKind.MethodResponse));
            }
         }

         return changes;
      }

      public override void Validate(HashSet<IviNetType> validatedTypes, IviNetTypeMemberContainer parentType, DriverBase driver)
      {
         // Only the parentType argument is checked here.
         if (parentType == null)
         {
            throw new ArgumentNullException("parentType");
         }
      }

      internal override void ReplaceGenericParametersInTypes(IDictionary<IviNetGenericParameter, IviNetType> argMap, HashSet<IviNetType> visitedTypes, IviNetTypeCache typeCache)
      {
         foreach (IviNetParameter p in Parameters)
         {
            // Rewrites each parameter type and then the return type, passing the same visited set
            // and type cache through every call.
            p.Type = p.Type.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
         }
         this.ReturnValueType = this.ReturnValueType.ReplaceGenericParametersInType(argMap, visitedTypes, typeCache);
      }

      internal object Clone(bool generic, IviNetTypeCache typeCache)
      {
         // Starts a fresh old-to-new type map for a standalone clone of this method.
         return Clone(generic, new Dictionary<IviNetType, IviNetType>(), typeCache);
      }

      internal override object Clone(Dictionary<IviNetType, IviNetType> clonedTypeCache, IviNetTypeCache typeCache)
      {
         // The override used by base cloning always clones generic arguments as new objects.
         return Clone(true, clonedTypeCache, typeCache);
      }

      internal object Clone(bool generic, Dictionary<IviNetType, IviNetType> clonedTypeCache, IviNetTypeCache typeCache)
      {
         IviNetMethod method = (IviNetMethod)base.Clone(clonedTypeCache, typeCache);
         // New generic parameters keep each BaseName but are declared on the clone and its parent.
         // base.Clone must already have set method.ParentType, because its Assembly is read here.
         if (generic == true)
         {
            method.GenericArguments = new Collection<IviNetGenericParameter>();
            foreach (IviNetGenericParameter ga in this.GenericArguments)
            {
               IviNetGenericParameter newGenericArg = new IviNetGenericParameter()
               {
                  Assembly = method.ParentType.Assembly,
                  BaseName = ga.BaseName,
                  DeclaringMethod = method,
                  DeclaringType = method.ParentType,
               };
               method.GenericArguments.Add(newGenericArg);
               // Registers each old-to-new pair before any type remapping, so that GetCloneType
               // can swap references to the old parameters. Dictionary.Add throws if a parameter
               // is already in the map.
               clonedTypeCache.Add(ga, newGenericArg);
            }

            for (int i = 0; i < this.GenericArguments.Count; i++)
            {
               // Only parameter types that contain a method-declared generic parameter
               // (DeclaringMethod set) are remapped. Types that mention only type-level parameters
               // are left as base.Clone produced them.
               foreach (var param in method.Parameters.Where(p => p.Type.GetContainedGenericParameters().Any(g => g.DeclaringMethod != null)))
               {
                  param.Type = IviNetType.GetCloneType(typeCache, param.Type, clonedTypeCache);
               }
            }

            if (method.ReturnValueType.GetContainedGenericParameters().Any(g => g.DeclaringMethod != null))
            {
               method.ReturnValueType = IviNetType.GetCloneType(typeCache, method.ReturnValueType, clonedTypeCache);
            }
         }
         else
         {
            // The Collection constructor wraps the list it is given, so in this branch the clone
            // and the original share one underlying list of generic parameter objects.
            method.GenericArguments = new Collection<IviNetGenericParameter>(this.GenericArguments);
         }

         method.InstrumentCommandMap = (ModelSpecificCollection<MethodInstrumentCommandInfo>)this.InstrumentCommandMap.Clone();
      
         return method;
      }

      string IStateCacheInvalidator.DisplayName
      {
         // Produces text such as "IviNetMethod 'Parent.Name'" using the invariant culture.
         // ParentType must not be null.
         get {return string.Format(CultureInfo.InvariantCulture, "IviNetMethod '{0}.{1}'", this.ParentType.Name, this.Name);}
      }

      private bool AreSameInterfaceMember(IviNetMethod member)
      {
         // Compares only the first implemented interface of each method. Two methods that
         // implement no interface are treated as the same.
         return (member.GetImplementedInterfaces().FirstOrDefault() == this.GetImplementedInterfaces().FirstOrDefault());
      }
   }
}
