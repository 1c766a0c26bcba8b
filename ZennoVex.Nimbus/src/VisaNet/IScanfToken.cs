/*
 * Base scanf token, which declares only its settable token kind.
 */
namespace ZennoVex.Nimbus.VisaNet
{
    public interface IScanfToken
    {
        ScanfTokenType TokenType { get; set; }
    }
}
