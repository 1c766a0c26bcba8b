/*
 * Gives the tasks in this library a shared base: a static constructor that calls
 * EmbeddedAssemblyResolver.Initialize before the base type is first used, a license check that
 * logs and throws on failure, and a timing scope whose disposal logs how long the wrapped work
 * took.
 */
using System;
using System.Diagnostics;
using Microsoft.Build.Utilities;

namespace ZennoVex.Nimbus.Build.Tasks
{
    public abstract class NimbusBuildTask : Task
    {
        static NimbusBuildTask()
        {
            EmbeddedAssemblyResolver.Initialize();
        }

        #region Protected Methods

        protected void ValidateLicense()
        {
            string error;
            if (!LicenseManager.LicenseHelper.TryValidateBuildOrDevelopmentLicense(demand: true, exceptionOnFailure: true, error: out error))
            {
                Log.LogError(error);
                throw new InvalidOperationException(error);
            }
        }

        protected StopwatchTimer StartStopwatch()
        {
            return new StopwatchTimer(this);
        }

        #endregion

        protected class StopwatchTimer : IDisposable
        {
            #region Members

            private NimbusBuildTask Task { get; set; }
            private Stopwatch Watch { get; set; }

            #endregion

            internal StopwatchTimer(NimbusBuildTask task)
            {
                Task = task;
                Watch = Stopwatch.StartNew();
            }

            #region IDisposable Members

            /// <summary>
            /// Disposal stops the watch and logs the elapsed TimeSpan through the owning task's
            /// logger, so the message appears when the using block ends, including on an early
            /// return or an exception.
            /// </summary>
            public void Dispose()
            {
                Watch.Stop();
                Task.Log.LogMessage("Operation completed after {0} time", Watch.Elapsed);
            }

            #endregion
        }
    }
}
