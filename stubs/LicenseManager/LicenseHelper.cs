// Stand-in for the product's licence server (ZennoVex.Nimbus.LicenseManager.LicenseHelper), which is not
// on this machine. It ALWAYS refuses: no key, setting, date or environment makes it pass. The licensed
// tasks (GenerateSetupDefineConstants, GenerateDriverHelp, CompileHelp2x, MergeHelp3Content) therefore
// stop at their licence check; their tests start behind it.
namespace ZennoVex.Nimbus.LicenseManager
{
    /// <summary>
    /// Validates the licences of the build tools.
    /// </summary>
    public static class LicenseHelper
    {
        /// <summary>
        /// The refusal that every validation gives on this machine.
        /// </summary>
        public const string NoLicenseServerMessage =
            "No build or development licence could be validated: the licence server is not available on this machine.";

        /// <summary>
        /// Validates a build or development licence. The stand-in always refuses: it returns false with
        /// <paramref name="error"/> set, and leaves it to the caller to throw, whatever
        /// <paramref name="exceptionOnFailure"/> says, so that the caller's own error report runs.
        /// </summary>
        /// <param name="demand">True to demand a licence (and not only check for one).</param>
        /// <param name="exceptionOnFailure">True if the caller asked for an exception on failure.</param>
        /// <param name="error">The reason for the refusal.</param>
        /// <returns>Always false.</returns>
        public static bool TryValidateBuildOrDevelopmentLicense(bool demand, bool exceptionOnFailure, out string error)
        {
            error = NoLicenseServerMessage;
            return false;
        }
    }
}
