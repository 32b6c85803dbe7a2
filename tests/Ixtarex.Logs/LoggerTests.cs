/*
 * Tests concrete loggers by feeding them through the static Log facade: a StreamLogger writing to
 * memory, a SysLogLogger sending UDP to a loopback listener, and the event hub raising per-level
 * and catch-all events. Each test registers its logger or handlers only around its own call. Each
 * also filters by a fresh marker, since other tests log at the same time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Ixtarex;
using Ixtarex.Logs;
using Xunit;

namespace Tests.Logs
{
    [Collection("Log")]
    public class LoggerTests
    {
        static string Marker() => Guid.NewGuid().ToString("N");

        [Fact]
        public void StreamLoggerWritesTheFormattedLine()
        {
            var m = Marker();
            var stream = new MemoryStream();
            var logger = new StreamLogger(stream);
            // Capture runs alongside the stream logger so the entry's Time can be read back and
            // compared with the written text.
            var entries = LogFacadeTests.Capture(m, () =>
            {
                Log.Settings.AddLogger(logger);
                try { Log.Warning(m, "Net", exception: new InvalidOperationException("boom")); }
                finally { Log.Settings.RemoveLogger(logger); }
            });

            var e = Assert.Single(entries);
            var text = new UTF8Encoding(true).GetString(stream.ToArray());
            // The stream starts with a byte order mark, then "time - Level: category: message
            // (ExceptionType: message)" and a newline.
            Assert.Equal("\uFEFF" + e.Time + " - Warning: Net: " + m + " (InvalidOperationException: boom)\n", text);
        }

        [Fact]
        public void SysLogLoggerSendsADatagramToItsServer()
        {
            var m = Marker();
            using var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // Receive throws after five seconds instead of blocking the test when no datagram
            // arrives.
            server.Client.ReceiveTimeout = 5000;
            // Binding to port 0 lets the system pick a free port, which the logger is then pointed
            // at.
            int port = ((IPEndPoint)server.Client.LocalEndPoint).Port;
            var logger = new SysLogLogger("127.0.0.1", port);
            try
            {
                Assert.True(logger.IsActive);
                Log.Settings.AddLogger(logger);
                try { Log.Error("sent " + m); }
                finally { Log.Settings.RemoveLogger(logger); }

                var remote = new IPEndPoint(IPAddress.Any, 0);
                var text = Encoding.ASCII.GetString(server.Receive(ref remote));
                // Fields are split on single spaces; the asserts fix which positions hold the
                // domain, local address, file and member.
                var fields = text.Split(' ');
                Assert.Equal("<25>1", fields[0]);
                Assert.Equal(LogContext.Domain, fields[2]);
                Assert.StartsWith(LogContext.LocalIPAddress, fields[4]);
                Assert.EndsWith("LoggerTests.cs", fields[5]);
                Assert.Equal(nameof(SysLogLoggerSendsADatagramToItsServer), fields[7]);
                Assert.EndsWith(" - Error: sent " + m + "\n", text);
            }
            finally { logger.Close(); }
            // Close leaves the logger inactive.
            Assert.False(logger.IsActive);
        }

        [Fact]
        public void EventLoggerRaisesAnyAndTheLevelsEvent()
        {
            var m = Marker();
            int any = 0, warning = 0, info = 0;
            Action<LogEntry> onAny = e => { if (e.Message == m) any++; };
            Action<LogEntry> onWarning = e => { if (e.Message == m) warning++; };
            Action<LogEntry> onInfo = e => { if (e.Message == m) info++; };
            var events = Log.Settings.Events;
            events.Any += onAny;
            events.Warning += onWarning;
            events.Info += onInfo;
            try { Log.Warning(m); }
            finally
            {
                events.Any -= onAny;
                events.Warning -= onWarning;
                events.Info -= onInfo;
            }
            // One Warning raises Any and Warning once each and leaves Info untouched.
            Assert.Equal((1, 1, 0), (any, warning, info));
        }
    }
}
