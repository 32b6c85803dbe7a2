/*
 * Runs a set of local services on this machine: a TCP lobby with its controller, an HTTP lobby, a
 * finder and a launcher, all held in static fields of one class. Start passes the value _session
 * holds at that moment to every service, so the static setters (Session above all) are meant to be
 * set before it runs. Start then records the ports the services report, and Stop tears them down
 * in reverse order. The static constructor reads a string from "LocalAnubis.bin" into _userId when
 * that file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine.LocalAnubis;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Federation;
using Ixtarex.Util;
using HttpLobby = Ixtarex.Engine.LocalAnubis.HttpLobby;

namespace Ixtarex.Engine
{
    public partial class LocalAnubisManager : IDisposable
    {
        /// <summary>
        /// These are only the values asked for when no LocalAnubis* argument overrides them. Start
        /// reads each port back from the started service, so LobbyPort and the others hold what the
        /// service reports, not necessarily these numbers.
        /// </summary>
        public const int DefaultLobbyPort = 0;
        public const int DefaultLobbyBacklog = 20;
        public const int DefaultControllerPort = 0;
        public const int DefaultControllerBacklog = 20;
        public const int DefaultFinderPort = 51750;
        public const int DefaultHttpLobbyPort = 51760;
        public const int DefaultLauncherPort = 0;
        public const int DefaultLauncherBacklog = 20;

        private static string ServerInfosPath;
        private static string _userId;
        /// <summary>
        /// The InitialScopes setter stores the caller's list by reference, so later changes to that
        /// list are seen here too.
        /// </summary>
        private static List<string> _initialScopes = new List<string> { "cloud.player-profiles", "cloud.session-manager", "cloud.conversations", "cloud.readers" };

        /// <summary>
        /// In milliseconds; DefaultFedRequestTimeoutMS overwrites it.
        /// </summary>
        private static int _fedRequestTimeoutMs = 10000;
        static Protocol _protocol;
        static Ixtarex.OnlinePlatform.Session _session;

        public static Credential SuperCredential { set; private get; }
        public static string SuperPassword { set; private get; }
        public static string DeviceId { get; }
        public static List<string> InitialScopes { set { _initialScopes = value; } }
        public static string Datacenter { get; }
        public static string ClientId { get; }
        public static string EnvironmentSwitcherUrl { get; }
        public static int DefaultFedRequestTimeoutMS { set { _fedRequestTimeoutMs = value; } }
        public static Protocol DefaultProtocol { set { _protocol = value; } }
        public static Ixtarex.OnlinePlatform.Session Session { set { _session = value; } }

        public static IPAddress Host { get; private set; }
        public static string PublicHost { get; private set; }
        /// <summary>
        /// These setters let a caller swap an instance. Stop disposes whatever instance the fields
        /// hold when it runs, and the next Start overwrites them with new ones.
        /// </summary>
        public static Lobby Lobby { get { return lobby; } set { lobby = value; } }
        public static HttpLobby HttpLobby { get { return httpLobby; } set { httpLobby = value; } }
        public static Finder Finder { get { return finder; } set { finder = value; } }
        public static int LobbyPort { get; private set; }
        public static int HttpLobbyPort { get; private set; }
        public static int FinderPort { get; private set; }
        public static int ControllerPort { get; private set; }
        public static int LauncherPort { get; private set; }

        /// <summary>
        /// Where the launcher service of this machine is reached ("host:port"); null until the lobby starts.
        /// </summary>
        public static string LauncherAddress { get { return Started ? PublicHost + ":" + LauncherPort : null; } }

        /// <summary>
        /// Set only at the very end of Start and cleared at the end of Stop. It keeps both from
        /// running twice and keeps LauncherAddress null until every port has been recorded.
        /// </summary>
        public static bool Started { get; private set; }

        static Lobby lobby;
        static HttpLobby httpLobby;
        static Finder finder;
        static Controller controller;
        static LocalAnubis.Launcher launcher;

        static LocalAnubisManager()
        {
            // Read once, when the class is first used, and not refreshed afterwards.
            DeviceId = GameOptionManager.DeviceId;

            var storagePath = TalrolinStream.SavePath;
            ServerInfosPath = Path.Combine(storagePath, "LocalAnubis.bin");
            // The existence check goes through TalrolinStream but the bytes come from an
            // AssetStream opened by file name. ServerInfosPath is computed above but not used for
            // this read.
            Stream serverInfos = TalrolinStream.Exists("LocalAnubis.bin") ? new AssetStream("LocalAnubis.bin") : null;
            if(serverInfos != null)
            {
                var serverInfosData = new TalrolinMemoryStream((uint)serverInfos.Length);
                serverInfos.CopyTo(serverInfosData);
                // CopyTo leaves the position at the end, where ReadString would hit end of stream
                // at once, so the stream is rewound before reading.
                serverInfosData.Position = 0;
                serverInfos.Dispose();

                var binReader = new BinaryReader(serverInfosData);
                // The file holds one length-prefixed string in the form BinaryWriter.Write(string)
                // produces. An empty or truncated file, like no file, leaves _userId
                // null.
                try
                {
                    _userId = binReader.ReadString();
                }
                catch (EndOfStreamException)
                {
                    _userId = null;
                }
                // BinaryReader.Dispose also disposes serverInfosData. TalrolinMemoryStream nulls
                // its fields on the first disposal, so the second call below only repeats the base
                // Stream disposal.
                binReader.Dispose();

                serverInfosData.Dispose();
            }
        }

        /// <summary>
        /// Starts the local lobby on this machine: the lobby and its controller (TCP), the HTTP
        /// lobby, the finder and the launcher service, on the host and ports the program was started
        /// with (the LocalAnubis* arguments), else on the loopback address and the default ports.
        /// </summary>
        public static void Start()
        {
            if (Started)
            {
                return;
            }
            // Without a running GameApplication every argument is null, and the ?? fallbacks pick
            // the Default* ports and the loopback host. IPAddress.Parse throws FormatException on
            // an unparsable LocalAnubisHost before any service is created.
            var arguments = GameApplication.Instance != null ? GameApplication.Instance.Args : null;
            Host = arguments != null && arguments.LocalAnubisHost != null ? IPAddress.Parse(arguments.LocalAnubisHost) : IPAddress.Loopback;
            PublicHost = Host.ToString();

            // Lobby and controller refer to each other: the controller is built with the lobby,
            // and the lobby gets the controller before either starts. HttpLobby and Finder are
            // built afterwards, share the same lobby and take PublicHost as a string, while lobby,
            // controller and launcher take the IPAddress Host.
            lobby = new Lobby(_session, Host, arguments?.LocalAnubisLobbyPort ?? DefaultLobbyPort, DefaultLobbyBacklog);
            controller = new Controller(_session, Host, arguments?.LocalAnubisControllerPort ?? DefaultControllerPort, DefaultControllerBacklog, lobby);
            lobby.Controller = controller;
            lobby.Start();
            controller.Start();
            httpLobby = new HttpLobby(_session, lobby, PublicHost, arguments?.LocalAnubisHttpLobbyPort ?? DefaultHttpLobbyPort);
            httpLobby.Start();
            finder = new Finder(_session, lobby, PublicHost, arguments?.LocalAnubisFinderPort ?? DefaultFinderPort);
            finder.Start();
            // The launcher has no command-line override and always asks for DefaultLauncherPort.
            launcher = new LocalAnubis.Launcher(_session, Host, DefaultLauncherPort, DefaultLauncherBacklog);
            launcher.Start();

            LobbyPort = lobby.Port;
            ControllerPort = controller.Port;
            // HttpLobby and Finder expose PublicPort, and that is the value recorded for them.
            HttpLobbyPort = httpLobby.PublicPort;
            FinderPort = finder.PublicPort;
            LauncherPort = launcher.Port;
            Started = true;
        }

        public static void Stop()
        {
            if (!Started)
            {
                return;
            }
            // Reverse of the start order, so the services built on the lobby go before the lobby
            // itself is closed and disposed. The fields are not cleared; the next Start replaces
            // them.
            launcher.Dispose();
            finder.Dispose();
            httpLobby.Dispose();
            controller.Dispose();
            lobby.Close();
            lobby.Dispose();
            Started = false;
        }

        private static async Task CheckAndFixSession(CancellationToken ct)
        {
            // Exceptions and cancellation from Refresh pass straight to the awaiting caller, and
            // nothing is retried here.
            await _session.Refresh(ct);
        }

        /// <summary>
        /// A downloaded pack joins the files the game (and the local lobby's games) read.
        /// </summary>
        public static void AddToPackSearchPath(string packName)
        {
            // Registration goes to FileSystemDLC. PackManager calls this once a pack and its index
            // have both downloaded.
            FileSystemDLC.AddFile(packName);
        }


#region IDisposable Support
        /// <summary>
        /// Only this flag changes on Dispose. The running services are static and are shut down by
        /// Stop, not by disposing an instance.
        /// </summary>
        private bool disposedValue = false; // Pour détecter les appels redondants

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        // Ce code est ajouté pour implémenter correctement le modèle supprimable.
        public void Dispose()
        {
            // Ne modifiez pas ce code. Placez le code de nettoyage dans Dispose(bool disposing) ci-dessus.
            Dispose(true);
        }
#endregion
    }
}
