using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using EvneVex.Utility;
using Microsoft.Build.Framework;
using ZennoVex.Nimbus.Build.Tasks.Properties;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Nimbus.Serialization;

namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// Base class for tasks that process the driver object model.
    /// </summary>
    public abstract class ObjectModelTask : NimbusBuildTask
    {
        #region MSBuild Task Parameters

        [Required]
        public string NimbusDesignFilePath { get; set; }
        #endregion

        /// <summary>
        /// The project file is expected beside the design file with the same name and an .nbproj
        /// extension.
        /// </summary>
        internal string NimbusProjectFilePath => Path.ChangeExtension(NimbusDesignFilePath, @"nbproj");

        /// <summary>
        /// Decides whether a missing design file is reported as an error or only as a
        /// high-importance message.
        /// </summary>
        protected abstract bool AlwaysErrorIfNimbusProjectFileDoesNotExist { get; }

        /// <summary>
        /// This is the kind of driver for which this object model exists, e.g., IviCom, IviNet or IviC.
        /// </summary>
        protected DriverKind DriverKind { get; private set; }

        /// <summary>
        /// This is the IVI driver that was loaded for the <see cref="ObjectModelTask"/>.
        /// </summary>
        protected DriverBase Driver { get; private set; }

        protected abstract bool InternalExecute();

        /// <summary>
        /// Sealed so every derived task gets the file check and driver load before InternalExecute
        /// runs.
        /// </summary>
        public sealed override bool Execute()
        {
            if (!File.Exists(NimbusDesignFilePath))
            {
                if (AlwaysErrorIfNimbusProjectFileDoesNotExist)
                {
                    Log.LogError(Resources.Error_NimbusDesignFileDNE, NimbusDesignFilePath);
                }
                else
                {
                    Log.LogMessage(MessageImportance.High, Resources.Warn_SkippingTaskNimbusDesignFileDNE,
                        GetType().Name, NimbusDesignFilePath);
                }

                // True is returned even after LogError; MSBuild still fails the build because an
                // error was logged.
                return true;
            }

            // Load the nimbus project file to determine which driver type (e.g., IviCom, IviNet, etc.) is being built.
            DriverKind = GetDriverKind();

            // Load the driver object model from XML
            Driver = LoadDriver();

            return InternalExecute();
        }

        private DriverKind GetDriverKind()
        {
            // Find the Nimbus Project File's type
            var driverType = XDocument.Load(NimbusProjectFilePath).Descendants()
                .FirstOrDefault(xe => xe.Name.LocalName == @"NimbusProjectType");

            if (driverType == null)
            {
                throw new InvalidOperationException(string.Format(Resources.Debug_NoDriverTypeInDriverProject,
                    NimbusProjectFilePath));
            }

            // The value must match exactly, including case; any other value throws instead of
            // guessing a driver kind.
            switch (driverType.Value)
            {
                case @"IviComDriver":
                    return DriverKind.IviCom;
                case @"IviNetDriver":
                    return DriverKind.IviNet;
                case @"IviCDriver":
                    return DriverKind.IviC;
                default:
                    throw new InvalidOperationException(string.Format(
                            Resources.Debug_UnexpectedDriverTypeInProject,
                            driverType.Value, NimbusProjectFilePath));
            }
        }

        private DriverBase LoadDriver()
        {
            var driverXml = File.ReadAllText(NimbusDesignFilePath);

            switch (DriverKind)
            {
                case DriverKind.IviCom:
                    return XmlImporter.Import<IviComDriver>(driverXml);
                case DriverKind.IviNet:
                    return XmlImporter.Import<IviNetDriver>(driverXml);
                case DriverKind.IviC:
                    return XmlImporter.Import<IviCDriver>(driverXml);
                default:
                    throw new InvalidOperationException(string.Format(Resources.Debug_UnexpectedDriverTypeFile, DriverKind));
            }
        }
    }
}
