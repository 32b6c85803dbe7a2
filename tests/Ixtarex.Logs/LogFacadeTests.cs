/*
 * Tests the static Log facade by wrapping each call in Capture. Capture registers a MemoryLogger
 * for the call's duration and keeps only entries holding a fresh Guid marker. The tests flip
 * global switches: the level whitelist, per-category filters, caller fields and stack traces. Most
 * restore the defaults in finally blocks, because Log's state outlives each test and the "Log"
 * collection runs them one at a time. Capture is internal so LoggerTests can reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex;
using Ixtarex.Logs;
using Xunit;

namespace Tests.Logs
{
    // Log's state is static: every test touching it runs in this one collection, apart from the
    // other tests, which log while it adds and removes loggers.
    [CollectionDefinition("Log", DisableParallelization = true)]
    public class LogCollection { }

    [Collection("Log")]
    public class LogFacadeTests
    {
        // Registers a MemoryLogger around the action and returns the entries whose message holds the
        // marker, so entries other tests log meanwhile don't count.
        internal static List<LogEntry> Capture(string marker, Action action)
        {
            var memory = new MemoryLogger();
            Log.Settings.AddLogger(memory);
            // Removal sits in finally, so an action that throws does not leave the memory logger
            // registered for later tests.
            try { action(); }
            finally { Log.Settings.RemoveLogger(memory); }
            // Entries with a null Message are skipped before Contains is called on them.
            return memory.Entries.Where(e => e.Message != null && e.Message.Contains(marker)).ToList();
        }

        /// <summary>
        /// A 32-digit hex Guid per call makes each marker unique, so matching entries come only
        /// from this test's own calls.
        /// </summary>
        static string Marker() => Guid.NewGuid().ToString("N");

        [Fact]
        public void InfoReachesARegisteredLoggerWithCategoryTagsAndCaller()
        {
            var m = Marker();
            var entries = Capture(m, () =>
            {
                // Tags pushed A then B come back as "B/A", newest first and joined by a slash.
                // Both pops run in finally, so Log.Tags is null again afterwards.
                Log.PushTag("A");
                Log.PushTag("B");
                try { Log.Info<LogFacadeTests>(m); }
                finally { Log.PopTag(); Log.PopTag(); }
            });

            var e = Assert.Single(entries);
            Assert.Equal(LogLevel.Info, e.Level);
            Assert.Equal(LogCategory.Custom, e.Category);
            // The generic argument sets CategoryName to the type's short name, while Category
            // stays Custom.
            Assert.Equal("LogFacadeTests", e.CategoryName);
            Assert.Equal("B/A", e.Tags);
            Assert.Equal(nameof(InfoReachesARegisteredLoggerWithCategoryTagsAndCaller), e.Member);
            Assert.EndsWith("LogFacadeTests.cs", e.File);
            Assert.Null(Log.Tags);
        }

        [Fact]
        public void LevelWhitelistHoldsBackDisabledLevelsAndServerByDefault()
        {
            var m = Marker();
            try
            {
                Log.DisableLogCategory(LogLevel.Info);
                Assert.Empty(Capture(m, () => Log.Info(m)));
                Assert.Empty(Capture(m, () => Log.Server(m)));
                // Server is off by default, so it needs an explicit enable; the finally disables
                // it again to restore that default.
                Log.EnableLogCategory(LogLevel.Server);
                Assert.Single(Capture(m, () => Log.Server(m)));
            }
            finally
            {
                Log.EnableLogCategory(LogLevel.Info);
                Log.DisableLogCategory(LogLevel.Server);
            }
            Assert.Single(Capture(m, () => Log.Info(m)));
        }

        [Fact]
        public void SetLogCategoryFilterReplacesTheWhitelistByName()
        {
            var m = Marker();
            try
            {
                // Names match regardless of case ("error" enables Error), and the unknown "Bogus"
                // is accepted without error. Info is left out, so only Warning and Error pass.
                Log.SetLogCategoryFilter("error|Warning|Bogus");
                var entries = Capture(m, () => { Log.Info(m); Log.Warning(m); Log.Error(m); });
                Assert.Equal(new[] { LogLevel.Warning, LogLevel.Error }, entries.Select(e => e.Level));
            }
            finally
            {
                // Re-enabling all levels also turns Server on, so it is disabled again to match
                // the default whitelist.
                Log.EnableAllLogCategoryFilter();
                Log.DisableLogCategory(LogLevel.Server);
            }
        }

        [Fact]
        public void CategoryDisableHoldsBackOnlyThatCategorysLevel()
        {
            // Tutorial and UI are left disabled for these levels: nothing else logs on them.
            var m = Marker();
            Log.DisableLogLevelForCategory(LogCategory.Tutorial, LogLevel.Info);
            // Of these entries the test checks only "ui:debug", which holds back Debug for UI;
            // Info for UI and other categories still pass.
            Log.DisableLogLevelsForCategories("ui:debug|NoSuch:Info|Gameplay");

            Assert.Empty(Capture(m, () => LogCategory.Tutorial.Log(LogLevel.Info, m)));
            Assert.Empty(Capture(m, () => LogCategory.UI.Log(LogLevel.Debug, m)));
            var passed = Capture(m, () =>
            {
                LogCategory.Tutorial.Log(LogLevel.Warning, m);
                LogCategory.UI.Log(LogLevel.Info, m);
                Log.Info(m);
            });
            // A Tutorial Warning, a UI Info and a Custom Info each pass, showing the disables
            // apply per category and per level.
            Assert.Equal(new[] { LogCategory.Tutorial, LogCategory.UI, LogCategory.Custom }, passed.Select(e => e.Category));
        }

        [Fact]
        public void AppendAndChannelLogAtTheLevelsTheirCallersName()
        {
            var m = Marker();
            var entries = Capture(m, () =>
            {
                Log.Append(m, LogSeverity.Warn);
                Log.Append(m, true);
                Log.Append(m);
                // Verbose is off by default, so this channel call logs nothing and only the three
                // Append entries are captured. Severity Warn maps to Warning, true to Error, and
                // no argument to Info.
                LogChannel.Core.Log(LogLevel.Verbose, m);
            });
            Assert.Equal(new[] { LogLevel.Warning, LogLevel.Error, LogLevel.Info }, entries.Select(e => e.Level));

            try
            {
                Log.EnableLogCategory(LogLevel.Verbose);
                var data = new Uri("http://127.0.0.1/" + m);
                // With Verbose enabled, a non-string object passed to the channel is kept as Data,
                // and its ToString becomes the message.
                var e = Assert.Single(Capture(m, () => LogChannel.Core.Log(LogLevel.Verbose, data)));
                Assert.Equal(LogCategory.Core, e.Category);
                Assert.Same(data, e.Data);
                Assert.Equal(data.ToString(), e.Message);
            }
            finally { Log.DisableLogCategory(LogLevel.Verbose); }
        }

        [Fact]
        public void FailedAssertThrowsAndLogsNothing()
        {
            var m = Marker();
            // A false condition throws AssertException before any entry is logged; a true one
            // still logs a single entry.
            Assert.Empty(Capture(m, () => Assert.Throws<AssertException>(() => Log.Assert(false, m))));
            Assert.Single(Capture(m, () => Log.Assert(true, m)));
        }

        [Fact]
        public void DisableLogFileMemberLineClearsCallerFields()
        {
            var m = Marker();
            List<LogEntry> entries;
            try
            {
                // The flag is reset in finally so later tests get caller fields again; the
                // LogContext value still arrives while it is set.
                Log.DisableLogFileMemberLine = true;
                entries = Capture(m, () => Log.Error(m, new LogContext("user", 7)));
            }
            finally { Log.DisableLogFileMemberLine = false; }

            var e = Assert.Single(entries);
            Assert.Null(e.File);
            Assert.Null(e.Member);
            Assert.Equal(0, e.Line);
            Assert.Equal(7, e.LogContext["user"]);
        }

        [Fact]
        public void StackTraceIsKeptOnlyWhenEnabled()
        {
            var m = Marker();
            // By default no stack trace is captured; enabling the setting fills StackTrace on the
            // next entry.
            Assert.Null(Assert.Single(Capture(m, () => Log.Info(m))).StackTrace);
            try
            {
                Log.Settings.StackTraceEnabled = true;
                Assert.NotNull(Assert.Single(Capture(m, () => Log.Info(m))).StackTrace);
            }
            finally { Log.Settings.StackTraceEnabled = false; }
        }
    }
}
