/*
 * Fetches the game configuration for one server type through the session's REST client and exposes
 * its JSON fields as read-only properties. The constructor is private, so GetGameConfig is the
 * only way to build one: it passes the request result straight to the constructor, which reads
 * every property once. Missing keys fall back to defaults instead of throwing, so a config can be
 * built even from an empty or null result.
 */
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    /// <summary>
    /// Game configuration for one server type, as returned by the REST API.
    /// </summary>
    public class GameConfig {
        /// <summary>
        /// Holds the object as given, or an empty one; every property below is read from it once in
        /// the constructor.
        /// </summary>
        private JObject json;

        public JObject Game {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public JObject Automatchers {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public string ServerType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool RoomInfoOnStart {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool MidgameJoin {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int RoomCapacity {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int MaxTags {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int RoomTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int RoomLaunchTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int ReconnectGracePeriod {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int SocketTimeout {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public string CmdArgs {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Who hosts the game of a room launched with this config; a config that names none is
        /// client-hosted.
        /// </summary>
        public GameServerType GameServerType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// The settings handed to the game server the room launches.
        /// </summary>
        public JObject PlatformSettings {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameConfig(JObject gameConfig) {
            // Turning null into an empty object means each Value lookup below returns null instead
            // of failing on a null receiver.
            json = gameConfig ?? new JObject();
            Game = json.Value<JObject>("game");
            Automatchers = json.Value<JObject>("automatchers");
            ServerType = json.Value<string>("server_type");
            // A missing or null key gives false through the nullable read and ??, so a config
            // without room_info_on_start has RoomInfoOnStart false.
            RoomInfoOnStart = json.Value<bool?>("room_info_on_start") ?? false;
            MidgameJoin = json.Value<bool?>("midgame_join") ?? false;
            // Absent numeric keys give 0, so a RoomCapacity of 0 cannot be told apart from an
            // unset capacity.
            RoomCapacity = json.Value<int?>("room_capacity") ?? 0;
            MaxTags = json.Value<int?>("max_tags") ?? 0;
            RoomTimeout = json.Value<int?>("room_timeout") ?? 0;
            RoomLaunchTimeout = json.Value<int?>("room_launch_timeout") ?? 0;
            ReconnectGracePeriod = json.Value<int?>("reconnect_grace_period") ?? 0;
            SocketTimeout = json.Value<int?>("socket_timeout") ?? 0;
            CmdArgs = json.Value<string>("cmd_args");
            GameServerType serverType;
            // Parsing ignores case. A missing key, an empty string or a name that is not in the
            // enum leaves ClientHosted.
            GameServerType = Enum.TryParse(json.Value<string>("game_server_type"), true, out serverType) ? serverType : GameServerType.ClientHosted;
            // This one defaults to an empty object, unlike Game and Automatchers, which stay null
            // when their keys are absent.
            PlatformSettings = json.Value<JObject>("platform_settings") ?? new JObject();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<GameConfig> GetGameConfig(Session session, string serverType, CancellationToken cancellationToken) {
            // The server type goes through Json.DoubleEncode before being appended to the path.
            // Whatever the request returns, including null, goes straight to the constructor.
            var result = await session.RestApiClient.Request("GET", "getGameConfig/" + Json.DoubleEncode(serverType), null, cancellationToken);
            // A null result still yields a non-null config with every default, so callers cannot
            // spot a failed lookup with a null check.
            return new GameConfig(result);
        }
    }
}
