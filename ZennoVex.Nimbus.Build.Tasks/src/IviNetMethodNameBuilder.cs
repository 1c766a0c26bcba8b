/*
 * Builds name and parameter-signature strings for IviNet type members. A member name is the parent
 * type's namespace-qualified name, a dot and the member's own name, with the implemented interface
 * inserted in between when the member counts as an explicit implementation. A parameter signature
 * lists each parameter's qualified type name in parentheses and marks parameters whose direction
 * is not In with an ampersand.
 */
using System;
using System.Text;
using System.Linq;
using ZennoVex.Nimbus;
using ZennoVex.Nimbus.IviNet;

internal class IviNetMethodNameBuilder
{
    private IviNetDriver Driver { get; set; }

    public IviNetMethodNameBuilder(IviNetDriver driver)
    {
        Driver = driver;
    }

    public string BuildMemberName(IviNetTypeMember member)
    {
        if (member == null)
        {
            throw new ArgumentNullException("member");
        }

        var methodMember = member as IviNetMethod;
        // Constructors are named .ctor, and members that are not methods use their own Name.
        var name = (methodMember != null) ? (methodMember.IsConstructor ? ".ctor" : methodMember.Name) : member.Name;

        var signature = new StringBuilder(member.ParentType.NamespaceQualifiedName + '.');
        IviNetInterface implementedInterface;
        // The interface's own dots become '#': parent A.B.C, interface A.B.IFoo and member Run
        // give A.B.C.A#B#IFoo#Run.
        if (IsExplicitImplementation(member, out implementedInterface))
        {
            signature.Append(implementedInterface.NamespaceQualifiedName.Replace('.', '#'));
            signature.Append('#');
        }
        signature.Append(name);
        return signature.ToString();
    }

    private bool IsExplicitImplementation(IviNetTypeMember member, out IviNetInterface explicitInterface)
    {
        explicitInterface = null;

        // A member implementing no interface, or more than one, is never treated as explicit, so
        // it gets no interface prefix.
        var implementedInterfaces = member.GetImplementedInterfaces().ToList();

        // early out
        if (implementedInterfaces.Count == 0 || implementedInterfaces.Count > 1)
        {
            return false;
        }

        // example: IIviDcPower.OutputEnabled_Read() shouldn't have a special signature
        var implementedInterface = implementedInterfaces[0];
        var parentClass = member.ParentType as IviNetClass;
        // On a driver-node class, implementing the root interface or the IIviDriver type from the
        // driver's type cache keeps the plain name.
        if (parentClass != null && parentClass.IsDriverNode)
        {
            if (implementedInterface.IsRootInterface || implementedInterface == Driver.IviNetTypeCache.InherentTypes.IIviDriver)
            {
                return false;
            }
        }

        // The single remaining interface becomes part of the member name.
        explicitInterface = implementedInterface;
        return true;
    }

    /// <summary>
    /// Gives the same result as GetParameterSignatureText, since both go through
    /// parameterListSignature.
    /// </summary>
    public string GetParameterSignature(IviNetMethodAndPropertyBase method)
    {
        if (method == null)
        {
            throw new ArgumentNullException("method");
        }

        return this.parameterListSignature(method.Parameters);
    }

    public string GetParameterSignatureText(IviNetMethodAndPropertyBase method)
    {
        if (method == null)
        {
            throw new ArgumentNullException("method");
        }

        return this.parameterListSignature(method.Parameters);
    }

    /// <summary>
    /// An empty list gives an empty string with no parentheses; two parameters give a form like
    /// (A.X, B.Y&amp;).
    /// </summary>
    private string parameterListSignature(NamedItemCollection<IviNetParameter> parameters)
    {
        var overload = new StringBuilder();
        if (parameters.Count > 0)
        {
            overload.Append('(');
            for (int i = 0; i < parameters.Count;++i)
            {
                if (i > 0)
                {
                    overload.Append(", ");
                }
                overload.Append(typeSignature(parameters[i]));
            }
            overload.Append(')');
        }
        return overload.ToString();
    }

    private string typeSignature(IviNetParameter type)
    {
        return typeSignature(type.Type, type.Type.IsArray, type.Direction);
    }

    private string typeSignature(IviNetType type, bool isArray, ParameterDirection paramDirection)
    {
        // Any trailing '&' is trimmed first so the marker is never doubled, and every direction
        // other than In then gets exactly one '&'.
        var typeName = new StringBuilder(type.NamespaceQualifiedName.TrimEnd('&'));
        if (paramDirection != ParameterDirection.In)
        {
            typeName.Append("&");
        }
        return typeName.ToString();
    }
}
