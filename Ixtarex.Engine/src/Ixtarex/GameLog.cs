/*
 * Registers the program's loggers with DebugLogger and unregisters them, keeping each one in a
 * static field so the same instance can be removed later. AddLoggers adds the console, device,
 * syslog and ELK loggers unconditionally. The Crashlytics logger is added and removed only in
 * builds that define ENABLE_LOGGER, because calls to Conditional methods are dropped otherwise.
 * The syslog logger is also handed to the ELK logger, which sends its JSON records through it
 * while the syslog logger stays registered on its own.
 */
using Ixtarex.Logs;

#pragma warning disable CS0109 // Member does not hide an inherited member; new keyword is not required
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CA1069 // Allow enum value duplicates for magic numbers
#pragma warning disable CA1031 // Disable catching general exceptions
#pragma warning disable CA1401 // Disable check for accesible of fields in interop types

namespace Ixtarex
{
    namespace Engine
    {
        internal static class GameLog
        {
            static CrashlyticsLogger crashlyticsLogger;

            static Ixtarex.Logs.ConsoleLogger consoleLogger;

            static Ixtarex.Engine.DeviceLogger deviceLogger;

            static Ixtarex.Engine.SyslogLogger syslogLogger;

            static Ixtarex.Engine.EngineElkLogger elkLogger;

            public static void AddLoggers()
            {
                AddDiagnosticLoggers();
                AddDevelopmentLoggers();
            }

            public static void RemoveLoggers()
            {
                RemoveDiagnosticLoggers();
                RemoveDevelopmentLoggers();
            }

            static void AddDiagnosticLoggers()
            {
                consoleLogger = new ConsoleLogger();
                DebugLogger.AddLogger(consoleLogger);
                deviceLogger = new DeviceLogger();
                DebugLogger.AddLogger(deviceLogger);
                // The syslog logger is created first because the ELK logger takes it in its
                // constructor.
                syslogLogger = new SyslogLogger();
                DebugLogger.AddLogger(syslogLogger);
                elkLogger = new EngineElkLogger(syslogLogger);
                DebugLogger.AddLogger(elkLogger);
            }

            static void RemoveDiagnosticLoggers()
            {
                DebugLogger.RemoveLogger(consoleLogger);
                consoleLogger = null;
                DebugLogger.RemoveLogger(deviceLogger);
                deviceLogger = null;
                // The ELK logger is removed before the syslog logger that it sends through.
                DebugLogger.RemoveLogger(elkLogger);
                DebugLogger.RemoveLogger(syslogLogger);
                elkLogger = null;
                syslogLogger = null;
            }

            /// <summary>
            /// The attribute removes the call sites, not the method itself, so a build without
            /// ENABLE_LOGGER never runs it.
            /// </summary>
            [System.Diagnostics.Conditional("ENABLE_LOGGER")]
            static void AddDevelopmentLoggers()
            {
                crashlyticsLogger = new CrashlyticsLogger();
                DebugLogger.AddLogger(crashlyticsLogger);
            }

            [System.Diagnostics.Conditional("ENABLE_LOGGER")]
            static void RemoveDevelopmentLoggers()
            {
                DebugLogger.RemoveLogger(crashlyticsLogger);
                crashlyticsLogger = null;
            }
        }
    }
}
