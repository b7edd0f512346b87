/*
 * Wraps the native health module in a controller that callers can start, stop and query. Start and
 * Stop run under one lock and share the running flag, so the native Start is called only once per
 * running period and the native Stop is called only after a successful start. Disposal and the
 * finalizer both stop the module, and they do so at most once. Exceptions leaving Start or Stop
 * are passed through SerializableException.ConvertException before being rethrown.
 */
using System;
using System.Timers;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;

using Torrimex.LoggingUtils;
using Torrimex.InteropCommon;
using Torrimex.RemotingCommon;
using Torrimex.Cip.RemotingInterfaces;

// Helper types
using iController = Torrimex.Cip.RemotingInterfaces.IController;
using TraceFilter = Torrimex.LoggingUtils.TraceFilter;

namespace Torrimex.Health
{
    /// <summary>
    /// Controller class for Health Module, to be used by other applications. 
    /// </summary>
    public class HealthController : LiveForeverMarshalByRefObject, iController, IDisposable
    {
        private const string ModuleName = "HealthController";

        internal static TraceFilter TraceFilter = new TraceFilter("HealthController", "");

        /// <summary>
        /// Guarded by _StartupLock and set only after the native Start reports success.
        /// </summary>
        private bool _IsRunning = false;
        private object _StartupLock = new object();

        /// <summary>
        /// Makes Dispose and the finalizer call Stop at most once between them.
        /// </summary>
        private bool disposed = false;

        #region Ctor/Destructor functionality

        public HealthController(Form marshallingForm)
        {
            TraceFilter.WriteLine(TraceLevel.Info, "Instantiating HealthController");
        }

        ~HealthController()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool explicitDisposing)
        {
            if (!disposed)
            {
                // Set before calling Stop, so a Stop that throws is not retried by a later Dispose
                // or by the finalizer.
                disposed = true;
                try
                {
                    Stop();
                }
                catch (Exception e)
                {
                    // Stop failures are logged here rather than thrown, so Dispose and the
                    // finalizer do not throw.
                    ExceptionLogger.HandleException(TraceFilter, ModuleName, MethodBase.GetCurrentMethod(), e);
                }
            }
        }

        #endregion

        #region iController Implementation

        public void Start()
        {
            try
            {
                lock (_StartupLock)
                {
                    if (_IsRunning)
                        return;

                    TraceFilter.WriteLine(TraceLevel.Info, "Starting HealthController");

                    try
                    {
                        // if module is not found, just quietly go away
                        if (!ModuleChecker.Exists(Health.ModuleFileName))
                        {
                            TraceFilter.WriteLine(TraceLevel.Info, "health.dll was not found");
                            // Returning here leaves _IsRunning false, so a later Start checks for
                            // the file again and Stop skips the native call.
                            return;
                        }


                        // A false result becomes an exception, which the catch below logs and
                        // rethrows.
                        if (!Health.Start())
                            throw new Exception("Cannot start HealthController");
                    }
                    catch (Exception)
                    {
                        TraceFilter.WriteLine(TraceLevel.Info, "Failed to start HealthController");
                        throw;
                    }

                    TraceFilter.WriteLine(TraceLevel.Info, "Started HealthController");
                    _IsRunning = true;
                }
            }
            catch (Exception e)
            {
                throw SerializableException.ConvertException(e);
            }
        }

        public void Stop()
        {
            try
            {
                lock (_StartupLock)
                {
                    if (!_IsRunning)
                        return;

                    TraceFilter.WriteLine(TraceLevel.Info, "Stopping HealthController");

                    Health.Stop();

                    TraceFilter.WriteLine(TraceLevel.Info, "Stopped HealthController");
                    // Cleared only after the native Stop returns, so if it throws, the flag stays
                    // true and a later Stop tries again.
                    _IsRunning = false;
                }
            }
            catch (Exception e)
            {
                throw SerializableException.ConvertException(e);
            }
        }

        public bool IsRunning
        {
            get
            {
                lock (_StartupLock)
                {
                    return _IsRunning;
                }
            }
        }

        #endregion
    }
}
