/*
 * Turns each log entry into a one-line JSON record and sends it two ways: through the SyslogLogger
 * given to the constructor, with the level's integer value as priority, and appended to a file.
 * EntryAdded builds the record from level and message, then AddAutomaticFields adds a per-instance
 * sequence number and a UTC timestamp. All three steps are virtual, so a subclass can add fields
 * or redirect either sink. The file is Filename joined to OutputDirectory, which start as Elk in
 * the process's current directory.
 */
using System;
using System.IO;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable CS0109 // Member does not hide an inherited member; new keyword is not required
#pragma warning disable CA1707 // Identifiers should not contain underscores
#pragma warning disable CA1069 // Allow enum value duplicates for magic numbers
#pragma warning disable CA1031 // Disable catching general exceptions
#pragma warning disable CA1401 // Disable check for accesible of fields in interop types

namespace Ixtarex
{
    namespace Engine
    {
        public class EngineElkLogger : ILogger
        {
            private string filename;
            private string outputDirectory;
            private int sequence;
            private readonly string prefix;
            private SyslogLogger syslogLogger;

            /// <summary>
            /// Enabled and WriteToFile are get-only auto-properties, so only this class's
            /// constructor can set them, and it sets both to true.
            /// </summary>
            public bool Enabled { get; }

            public bool WriteToFile { get; }

            public string Filename
            {
                get { return filename; }
                protected set { filename = value; }
            }

            public string OutputDirectory
            {
                get { return outputDirectory; }
                protected set { outputDirectory = value; }
            }

            public string OutputPath
            {
                // Nulls become empty strings so Path.Combine does not throw. With both null the
                // path is empty.
                get { return Path.Combine(outputDirectory ?? string.Empty, filename ?? string.Empty); }
            }

            public EngineElkLogger(SyslogLogger logger)
            {
                Filename = "Elk";
                Enabled = true;
                WriteToFile = true;
                // The directory is captured once, so later changes to the current directory do not
                // move the file.
                OutputDirectory = Environment.CurrentDirectory;
                this.syslogLogger = logger;
            }

            public void EntryAdded(Ixtarex.Logs.LogEntry logEntry)
            {
                // A struct is never null: the reference check of the native binding never fires.
                if ((object)logEntry == null)
                    throw new ArgumentNullException("logEntry", "Cannot be null because it is a C++ reference (&).");
                if (!Enabled)
                    return;

                var entry = new JObject();
                entry["level"] = logEntry.Level.ToString();
                entry["message"] = logEntry.Message;
                AddAutomaticFields(entry);

                // Formatting.None keeps the record on one line, and JSON escapes any newline in
                // the message, so the file holds exactly one record per line.
                var message = entry.ToString(Formatting.None);
                Syslog(logEntry.Level, message);
                if (WriteToFile)
                    LogToFile(logEntry.Level, message);
            }

            protected virtual void AddAutomaticFields(JObject entry)
            {
                if (ReferenceEquals(entry, null))
                    throw new global::System.ArgumentNullException("entry", "Cannot be null because it is a C++ reference (&).");

                // Because of the post-increment, the first record gets 0, the next 1, and so on
                // for each logger instance. The "o" format is the ISO 8601 round-trip form.
                entry["sequence"] = sequence++;
                entry["timestamp"] = DateTime.UtcNow.ToString("o");
            }

            protected virtual void Syslog(LogLevel level, string message)
            {
                var arg0 = level;
                {
                    var __arg0 = (int) arg0;
                    var __arg1 = message;
                    // With no syslog logger, the record reaches only the file.
                    if (syslogLogger != null)
                        syslogLogger.Syslog(__arg0, __arg1);
                }
            }

            protected virtual void LogToFile(LogLevel level, string message)
            {
                {
                    var __arg1 = message;
                    // AppendAllText creates the file if it is missing, and it opens and closes the
                    // file for every record.
                    File.AppendAllText(OutputPath, __arg1 + Environment.NewLine);
                }
            }
        }
    }
}
