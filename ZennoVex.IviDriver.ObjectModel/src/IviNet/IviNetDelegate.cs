using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZennoVex.Utility;

namespace ZennoVex.IviDriver.ObjectModel.IviNet
{
    /// <summary>
    /// Type metadata for IVI.NET instrument driver delegates.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// Delegates occur in IVI.NET driver assemblies in several places.  They can occur verbatim in
    /// residence as a object in the driver assembly as first class types... or they can be embedded
    /// inside a class, interface, or struct.
    /// </para>
    /// </remarks>
    /// 
    /// <threadsafety static="true" instance="false"/>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class IviNetDelegate : IviNetClass
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IviNetDelegate"/> class.
        /// </summary>
        /// 
        /// <param name="genericParamName">
        /// Optional names of the type parameters for this generic type.
        /// </param>
        /// 
        /// <remarks>
        /// This constructor is only meant for use by <see cref="IviDriverParser"/> and by the
        /// <see cref="Clone"/> method.
        /// </remarks>
        public IviNetDelegate(params string[] genericParamName) : base(genericParamName)
        {
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="IviNetDelegate"/> class from a
        /// <see cref="System.Type"/> object.
        /// </summary>
        /// 
        /// <param name="importedType">
        /// The CLR type being imported.
        /// </param>
        public IviNetDelegate(System.Type importedType) : base(importedType)
        {
        }


        /// <summary>
        /// Returns the type of this entity.
        /// </summary>
        /// 
        /// <returns>
        /// Returns an <see cref="EntityType"/> value that specifies the type of this entity.
        /// </returns>
        /// 
        /// <remarks>
        /// <para>
        /// The <see cref="EntityType"/> enumeration contains values that uniquely specify all
        /// existing IVI.NET object model types (<see cref="IviNetEnum"/>, <see cref="IviNetMethod"/>,
        /// etc.).  This method allows clients to discover the IVI.NET object model type of an entity.
        /// </para>
        /// 
        /// <para>
        /// The IVI.NET object model does not urilize inheritance for the top-level object type
        /// hierarchy, and so this method gives a (relatively) efficient way to determine the
        /// IVI.NET object model type that an entity derives from.
        /// </para>
        /// </remarks>
        public override EntityType EntityType
        {
            get
            {
                return EntityType.IviNetDelegate;
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="IviNetDelegate"/> object corresponding to the generic type
        /// definition from which this type was constructed.
        /// </summary>
        /// 
        /// <remarks>
        /// This property must be null if <see cref="IsTypeDefinition"/> is true.  Otherwise,
        /// this property must refer to a valid containing type.
        /// </remarks>
        public new IviNetDelegate GenericTypeDefinition
        {
            get
            {
                return (IviNetDelegate)base.GenericTypeDefinition;
            }
            set
            {
                base.GenericTypeDefinition = value;
            }
        }


        /// <summary>
        /// Gets the <see cref="NamedItemCollection{IviNetParameter}"/> on the <see cref="Invoke"/>
        /// method of this delegate.
        /// </summary>
        public NamedItemCollection<IviNetParameter> InvokeMethodParameters
        {
            get
            {
                IviNetMethod invokeMethod = this.GetInvokeMethod();

                if (invokeMethod != null)
                {
                    return invokeMethod.Parameters;
                }

                // A fresh empty collection is returned on each call when Invoke is missing, so
                // additions to it are lost and never reach the delegate.
                return new NamedItemCollection<IviNetParameter>(p => p.Name);
            }
        }


        /// <summary>
        /// Gets the <see cref="IviNetType"/> on the return value of the
        /// <see cref="Invoke"/>
        /// method of this delegate.  If this delegate has no Invoke method, the void type is
        /// returned.
        /// </summary>
        /// <returns>
        /// Returns an <see cref="IviNetType"/> object that describes this
        /// IviNetDelegate's return type.
        /// </returns>
        public IviNetType InvokeMethodReturnValueType
        {
            get
            {
                IviNetMethod invokeMethod = this.GetInvokeMethod();

                if (invokeMethod != null)
                {
                    return invokeMethod.ReturnValueType;
                }

                // A delegate with no Invoke method is reported as returning void, so generated
                // code still has a signature to emit.
                return IviNetPrimitiveType.Void;
            }
        }



        /// <summary>
        /// Gets the return value help summary of the <see cref="Invoke"/>
        /// method of this delegate.
        /// </summary>
        public string InvokeMethodReturnValueHelpSummary
        {
            get
            {
                IviNetMethod invokeMethod = this.GetInvokeMethod();

                if (invokeMethod != null)
                {
                    return invokeMethod.ReturnValueHelpSummary;
                }

                // This is empty rather than null, so callers can format it directly.
                return String.Empty;
            }
        }


        /// <summary>
        /// Gets the C# keyword which should be used to declare this type in C#.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// This property is mostly intended for use by the IviDriverScriptingCodeGenerator
        /// class in the IVI.NET buildtask CodeDom generation visitor implementation.
        /// </para>
        /// 
        /// <para>
        /// This property returns the string "delegate".
        /// </para>
        /// </remarks>
        /// <value>A value indicating the keyword to be used in C# to declare an IviNetDelegate</value>
        public override string CSharpDeclarationKeyword
        {
            get
            {
                return DriverScriptingCoreStrings.delegateKeyword;
            }
        }


        /// <summary>
        /// Gets a reference to the method on this delegate named "Invoke".
        /// </summary>
        public IviNetMethod GetInvokeMethod()
        {
            // SingleOrDefault throws InvalidOperationException if more than one method is named
            // Invoke, such as overloads. It returns null when there is none.
            return this.Methods.SingleOrDefault(q => q.Name == DriverScriptingCoreStrings.InvokeMethodName);
        }


        protected override void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
        {
            // The check runs only for delegates defined in the driver's own assembly. Imported
            // delegates are not checked.
            if (driver != null && ParentAssembly == driver.IviNet.Assembly)
            {
                // The result is discarded. The call exists so the SingleOrDefault check throws
                // when a driver delegate declares more than one Invoke.
                this.GetInvokeMethod();
            }
        }
    }
}
