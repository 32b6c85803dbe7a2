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

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameConfig(JObject gameConfig) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<GameConfig> GetGameConfig(Session session, string serverType, CancellationToken cancellationToken) {
            // The server type goes through Json.DoubleEncode before being appended to the path.
            // Whatever the request returns, including null, goes straight to the constructor.
            var result = await session.RestApiClient.Request("GET", "getGameConfig/" + Json.DoubleEncode(serverType), null, cancellationToken);
            return new GameConfig(result);
        }
    }
}
