// The arena's part of the services stand-in (see ServicesServer.cs): its matchers on the social profiles
// search (the players who keep an arena defence; those who attacked the caller) answered from the game
// sections the players stored, and the arena mission's start, which keeps who attacked whom. Every reply is
// computed from the requests it got.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        /// <summary>
        /// The federation ids of the players who started an arena mission against a player, by the
        /// attacked player's federation id.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> arenaAttackers = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// The level of the arena's fight, as the data's "arena" names it ("level").
        /// </summary>
        public string ArenaLevel { get; private set; }

        private void AddArenaRoutes(JObject data)
        {
            ArenaLevel = (string)data["arena"]?["level"];
            // An arena mission started (parameters: the team's unique ids joined by ';', the opponent's
            // federation id, ...): the opponent keeps the caller as one who attacked it, and the mission
            // is the arena's fight (the stand-in's arena level).
            On("POST", "/gamecmd/gameCmdLocalStartArenaMission", call =>
            {
                var parameters = (call.Field("parameters") ?? string.Empty).Split(',');
                var user = UserOf(call);
                if (parameters.Length < 2 || user == null)
                {
                    return Reply.Error(404, "no opponent or no caller");
                }
                if (!arenaAttackers.TryGetValue(parameters[1], out var attackers))
                    arenaAttackers[parameters[1]] = attackers = new HashSet<string>();
                attackers.Add(FedIdOf(user));
                return Reply.Json(new JObject { { "resultType", "LevelMissionStartResult" }, { "Result", "COMPLETED" }, { "Mission", ArenaLevel }, { "Scenario", "arena" } });
            });
        }

        /// <summary>
        /// The records of an arena matcher: the players (the caller left out) whose stored game section
        /// keeps an arena defence (_dhc.ArenaDefense), or who attacked the player named
        /// (_dhc.ArenaRevenge), at most limit of them, as the game reads a matcher's player: its
        /// federation id, its snapshot (name, level, battle rating) and its defence (each hero's
        /// champion id and level) with its arena score.
        /// </summary>
        private JArray ArenaRecords(Call call, JObject matcher, int limit)
        {
            var caller = UserOf(call);
            var revenged = (string)matcher["_dhc.ArenaRevenge"];
            var records = new JArray();
            foreach (var key in storage.Keys.Where(k => k.StartsWith("plist/") && k.EndsWith("/values/game")).ToList())
            {
                var user = key.Split('/')[1];
                if (user == caller)
                    continue;
                var section = JObject.Parse(Encoding.UTF8.GetString(storage[key]));
                var defence = (section["LoadoutInfos"]?["Defense"]?["TeamIds"] as JArray)?.Select(id => (int)id).ToList() ?? new List<int>();
                if (revenged != null ? !(arenaAttackers.TryGetValue(revenged, out var attackers) && attackers.Contains(FedIdOf(user))) : defence.Count == 0)
                    continue;
                var heroes = new JObject();
                foreach (var hero in (section["Heroes"] as JArray ?? new JArray()).Where(h => defence.Contains((int?)h["UniqueID"] ?? 0)))
                    heroes[heroes.Count.ToString()] = new JObject { { "ChampionID", hero["HeroID"] }, { "Level", hero["Level"] ?? 0 } };
                records.Add(new JObject
                {
                    { "credential", new JObject { { "fed_id", FedIdOf(user) } } },
                    { "_dhc", new JObject
                        {
                            { "snapshot", new JObject { { "PlayerName", ProfileName(FedIdOf(user)) ?? user }, { "Level", section["Level"] ?? 0 }, { "BattleRating", section["BattleRating"] ?? 0 } } },
                            { "ArenaDefense", new JObject { { "HeroesDefenseListV2", heroes }, { "ArenaScore", section["ArenaScore"] ?? 0 } } },
                        }
                    },
                });
                if (records.Count == limit)
                    break;
            }
            return records;
        }
    }
}
