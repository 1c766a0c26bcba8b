/*
 * Computes the constants the WiX setup project needs from the driver model that the base task
 * loads: a two-digit hex version, the vendor, and, for COM and .NET drivers, an absolute key file
 * path and its public key token. NimbusProjectType chooses which driver view supplies the version.
 * An unrecognized type, or a key file that cannot be found, logs an error and returns false. For C
 * drivers, both key outputs are set to empty strings.
 */
using System;
using System.IO;

using EvneVex.Utility;

using Microsoft.Build.Framework;
using ZennoVex.Nimbus.Build.Tasks.Properties;
using ZennoVex.Utility;
using static System.String;

namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// Computes the values which are used to define constants in the setup project (WiX project).
    /// </summary>
    public class GenerateSetupDefineConstants : ObjectModelTask
    {
        #region MSBuildProperties
        /// <summary>
        /// Read only for COM and .NET projects; a relative value is resolved against the directory
        /// of DriverProjectFilePath.
        /// </summary>
        public string DriverKeyFilePath { private get; set; }

        [Required]
        public string NimbusProjectType { private get; set; }

        [Required]
        public string DriverProjectFilePath { private get; set; }

        /// <summary>
        /// Chooses whether the token is read from a public-key-only file (true) or from a key pair
        /// file (false).
        /// </summary>
        public bool DelaySign { private get; set; }
        #endregion

        #region MSBuild Outputs
        /// <summary>
        /// This is the driver key file path, made absolute in the event that it is not fully qualified.
        /// </summary>
        [Output]
        public string DriverKeyFilePathAbsolute { get; private set; }

        [Output]
        public string DriverPublicKeyToken { get; private set; }

        [Output]
        public string DriverTwoDigitVersionHex { get; private set; }

        [Output]
        public string DriverVendor { get; private set; }
        #endregion

        /// <summary>
        /// True makes the base task log an error when the design file is missing, instead of
        /// silently skipping.
        /// </summary>
        protected override bool AlwaysErrorIfNimbusProjectFileDoesNotExist => true;

        protected override bool InternalExecute()
        {
            Log.LogMessage(Resources.Status_LoadingDriverProject, NimbusDesignFilePath);

            ValidateLicense();

            // The default branch returns, so every path that reaches the code below has set both
            // locals.
            SetupProjectKind setupProjectKind;
            Version driverVersion;
            switch (NimbusProjectType)
            {
                case @"IviComDriver":
                    setupProjectKind = SetupProjectKind.IviCom;
                    driverVersion = Driver.IviCom.Version;
                    break;
                case @"IviNetDriver":
                    setupProjectKind = SetupProjectKind.IviNet;
                    driverVersion = Driver.IviNet.Version;
                    break;
                case @"IviCDriver":
                    setupProjectKind = SetupProjectKind.IviC;
                    driverVersion = Driver.IviC.Version;
                    break;
                default:
                    Log.LogError(Resources.Debug_UnexpectedNimbusProjectType, NimbusProjectType);
                    return false;
            }

            // Major is written in plain hex and Minor is padded to two hex digits. For example,
            // version 10.11 gives "a.0b" and version 1.2 gives "1.02".
            DriverTwoDigitVersionHex = Format(@"{0}.{1:x2}", driverVersion.Major.ToString("x"), driverVersion.Minor);

            DriverVendor = Driver.Vendor;

            #region Get driver key goo
            if (setupProjectKind == SetupProjectKind.IviCom
                    || setupProjectKind == SetupProjectKind.IviNet)
            {
                DriverKeyFilePathAbsolute = DriverKeyFilePath;
                // Rooted paths are used unchanged.
                if (!Path.IsPathRooted(DriverKeyFilePath))
                {
                    var projDirPath = Path.GetDirectoryName(DriverProjectFilePath);
                    DriverKeyFilePathAbsolute = NimbusPathUtility.AbsolutePathFromRelativePath(DriverKeyFilePath, projDirPath);
                }

                // On this failure path the token output stays unset.
                if (!File.Exists(DriverKeyFilePathAbsolute))
                {
                    Log.LogError(Resources.Error_KeyFileNotFound, DriverKeyFilePathAbsolute);
                    return false;
                }
                
                DriverPublicKeyToken = DelaySign
                    ? KeyUtility.CreateTokenStringFromPublicKeyFile(DriverKeyFilePathAbsolute)
                    : KeyUtility.CreateTokenStringFromPrivateKeyFile(DriverKeyFilePathAbsolute);
            }
            else if (setupProjectKind == SetupProjectKind.IviC)
            {
                // C drivers are not signed here, so empty strings give the setup project defined
                // but blank constants.
                DriverKeyFilePathAbsolute = Empty;
                DriverPublicKeyToken = Empty;
            }
            #endregion

            return true;
        }
    }
}
