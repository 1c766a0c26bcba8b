/*
 * Represents a delegate type as a class whose signature lives in a single method named by
 * IviNetDelegate_InvokeMethodName. The InvokeMethod properties look that method up again on every
 * read and fall back to defaults when it is absent: a new empty parameter collection, Void, or
 * string.Empty.
 */
using System.Linq;

namespace ZennoVex.Nimbus.IviNet
{
	public class IviNetDelegate : IviNetClass
	{
		/// <summary>
		/// For internal use only.
		/// </summary>
		public IviNetDelegate(params string[] genericParamName) : base(genericParamName)
		{
			
		}

		public IviNetDelegate(System.Type importedType) : base(importedType)
		{

		}

		public override EntityType EntityType
		{
			get
			{
				return EntityType.IviNetDelegate;
			}
		}

		new public IviNetDelegate GenericTypeDefinition
		{
			get
			{
				return (IviNetDelegate) base.GenericTypeDefinition;
			}
			set
			{
				base.GenericTypeDefinition = value;
			}
		}

		public NamedItemCollection<IviNetParameter> InvokeMethodParameters
		{
			get
			{
				IviNetMethod invokeMethod = GetInvokeMethod();
				if(invokeMethod != null)
					return invokeMethod.Parameters;
				else
					return new NamedItemCollection<IviNetParameter>(x => x.Name);
			}
		}

		public IviNetType InvokeMethodReturnValueType
		{
			get
			{
				IviNetMethod invokeMethod = GetInvokeMethod();
				if(invokeMethod != null)
					return invokeMethod.ReturnValueType;
				else
					return IviNetPrimitiveType.Void;
			}
		}

		public string InvokeMethodReturnValueHelpSummary
		{
			get
			{
				IviNetMethod invokeMethod = GetInvokeMethod();
				if(invokeMethod != null)
					return invokeMethod.ReturnValueHelpSummary;
				else
					return string.Empty;
			}
		}

		public override string CSharpDeclarationKeyword
		{
			get { return ObjectModelResources.IviNetDelegate_CSharpDeclKeyword; }
		}

		public IviNetMethod GetInvokeMethod()
		{
			// SingleOrDefault returns null when no method has this name and throws
			// InvalidOperationException when more than one does.
			return Methods.SingleOrDefault(q => q.Name == ObjectModelResources.IviNetDelegate_InvokeMethodName);
		}

		protected override void InternalValidate(System.Collections.Generic.HashSet<IviNetType> validatedTypes, DriverBase driver)
		{
			// make sure Invoke method exists
			if(driver != null && Assembly == driver.IviNet.Assembly)
				GetInvokeMethod();
		}

	}
}
