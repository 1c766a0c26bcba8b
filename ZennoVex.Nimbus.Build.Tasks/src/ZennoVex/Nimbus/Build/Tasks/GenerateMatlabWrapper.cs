/*
 * Writes the Matlab wrapper files for the driver's IVI COM view into OutputFolder, creating that
 * folder first if needed; the base task loads Driver before InternalExecute runs.
 */
using EvneVex.Utility;

using Microsoft.Build.Framework;
using ZennoVex.Nimbus.Build.Tasks.Properties;

namespace ZennoVex.Nimbus.Build.Tasks
{
    /// <summary>
    /// Generates the Matlab wrapper files for an IVI Nimbus COM driver project.
    /// </summary>
    public sealed class GenerateMatlabWrapper : ObjectModelTask
    {
        [Required]
        public string OutputFolder { get; set; }

        /// <summary>
        /// False means a missing design file makes the base task log a high-importance message and
        /// skip this step instead of logging an error.
        /// </summary>
        protected override bool AlwaysErrorIfNimbusProjectFileDoesNotExist => false;

        protected override bool InternalExecute()
        {
            Log.LogMessage(MessageImportance.High, Resources.Status_GeneratingMatlabWrapperFiles);
            FolderUtility.EnsureExists(OutputFolder);
            new MatlabBuilder().BuildMatlab(Driver.IviCom, OutputFolder);

            return true;
        }
    }
}
