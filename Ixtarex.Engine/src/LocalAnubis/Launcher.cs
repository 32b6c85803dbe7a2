using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The launcher service of this machine. Asked to launch a round (LAUNCH_SHARED_SERVER, or
    /// LAUNCHER_RUN_SERVER for one user), it starts the program itself as a game server (the
    /// configuration's ANUBIS_LAUNCHER_PROGRAM with -Headless -Server on a free port of its host,
    /// the level the server settings name and this run's game definition) and answers the address
    /// the round is joined at. The rounds it started end when it stops.
    /// </summary>
    public class Launcher : BaseServer
    {
        private readonly List<Process> rounds = new List<Process>();

        public Launcher(Session session, IPAddress host, int port, int backlog)
            : base(session, host, port, backlog)
        {
        }

        public override Task<JObject> DoRequest(JObject request, ConnectionContext connectionContext, CancellationToken ct)
        {
            var body = request["body"] as JObject;
            var procedure = body == null ? null : body.Value<string>("procedure");
            if (procedure != "LAUNCH_SHARED_SERVER" && procedure != "LAUNCHER_RUN_SERVER")
            {
                return base.DoRequest(request, connectionContext, ct);
            }
            var port = FreePort();
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = AppContext.BaseDirectory };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, Global.Data.String("ANUBIS_LAUNCHER_PROGRAM")));
            foreach (var arg in new[] { "-Headless", "-Server", "-Port", port.ToString() })
            {
                start.ArgumentList.Add(arg);
            }
            var level = body["serverSettings"] is JObject settings ? settings.Value<string>("level") : null;
            if (level != null)
            {
                start.ArgumentList.Add("-Level");
                start.ArgumentList.Add(level);
            }
            var setupFile = GameApplication.Instance != null ? GameApplication.Instance.Args.SetupFile : null;
            if (setupFile != null)
            {
                start.ArgumentList.Add("-SetupFile");
                start.ArgumentList.Add(setupFile);
            }
            lock (rounds)
            {
                rounds.Add(Process.Start(start));
            }
            var address = Host + ":" + port;
            Log.Info(procedure + ": a game server runs at " + address + (body["user_ip"] != null ? " for " + body["user_ip"] : ""));
            return Task.FromResult(new JObject
            {
                { "type", "response" },
                { "body", new JObject { { "result", "success" }, { "address", address } } },
            });
        }

        private int FreePort()
        {
            var probe = new TcpListener(Host, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public override void Stop()
        {
            base.Stop();
            lock (rounds)
            {
                foreach (var round in rounds)
                {
                    if (!round.HasExited)
                    {
                        round.Kill(true);
                    }
                    round.Dispose();
                }
                rounds.Clear();
            }
        }
    }
}
