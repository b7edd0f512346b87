using System;
using System.Diagnostics;
using System.Reflection;

namespace Torrimex.LoggingUtils
{
    /// <summary>
    /// A named switch, set in the application's config file, that writes through Trace only
    /// the lines its level admits.
    /// </summary>
    public class TraceFilter : TraceSwitch
    {
        public TraceFilter(string displayName, string description)
            : base(displayName, description)
        {
        }

        public void WriteLine(TraceLevel level, string message)
        {
            if (level <= Level)
                Trace.WriteLine(message, DisplayName);
        }
    }

    public static class ExceptionLogger
    {
        public static void HandleException(TraceFilter traceFilter, string moduleName, MethodBase method, Exception e)
        {
            traceFilter.WriteLine(TraceLevel.Error, moduleName + "." + method.Name + ": " + e);
        }
    }
}
