// Stand-in for the game server's commands that the client's GameCmdComponent posts (POST
// /gamecmd/<command>, the parameter string in "parameters"): each is done on the caller's stored
// profile (the "game" section that the storage routes keep, read and written back here) and
// answered with the command's result; a command it refuses gets an error status (the client reads
// no result). The shop's items and the missions come from the data file ("shop": by item id, the
// price in soft currency and the hero the item gives; "missions": by mission id, the energy it
// spends and its cost, the rewards of its success and its loot table, its scenario and the stars
// a win gives; "energies": the amount of each energy a player starts with; "blackMarket": its
// slots, how long its offers last and the offers it rolls them from, each bought once for its
// price; "startingProfile": the game's starting profile file (from the working directory), whose "instance" a new player's
// profile starts from), as its operators set them.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        /// <summary>
        /// The shop's items by id: "price" (soft currency, the profile's "Gold" and its "Currencies"' "Soft") and "hero" (the
        /// hero record the item adds to the profile's "Heroes").
        /// </summary>
        public JObject ShopItems { get; private set; }

        /// <summary>
        /// The missions by id: "energy" (the energy id it spends) and "cost"; "rewards" (the rewards
        /// its success gives, each named by its reward class in "$type") and "loot" (its loot
        /// table: entries of a "weight" and the "reward" it gives, one rolled at each success);
        /// "scenario" (the scenario it belongs to, its missions in the table's order) and "stars"
        /// (the stars a win gives).
        /// </summary>
        public JObject Missions { get; private set; }

        /// <summary>
        /// The amount of each energy (by id) a player has before spending any.
        /// </summary>
        public JObject Energies { get; private set; }

        /// <summary>
        /// The black market: "slots" (how many offers it shows), "hours" (how long they last) and
        /// "offers" (entries of a "weight", the "price" in soft currency and the "item" given, named
        /// by its reward class in "$type").
        /// </summary>
        public JObject BlackMarket { get; private set; }

        /// <summary>
        /// The profile a new player starts with, before storing any: the "instance" of the game's starting profile.
        /// </summary>
        public JObject StartingProfile { get; private set; }

        private readonly Random loots = new Random();

        private void AddGameCmdRoutes(JObject data)
        {
            ShopItems = (JObject)data["shop"] ?? new JObject();
            Missions = (JObject)data["missions"] ?? new JObject();
            Energies = (JObject)data["energies"] ?? new JObject();
            BlackMarket = (JObject)data["blackMarket"] ?? new JObject();
            StartingProfile = data["startingProfile"] == null ? new JObject() : (JObject)JObject.Parse(File.ReadAllText((string)data["startingProfile"]))["instance"];

            // A mission started (parameters: level type, scenario, mission, ...): its energy cost is
            // spent from the profile's energies (kept as the profile's EnergyData), refused for an
            // unknown mission, a mission the stored profile's Scenarios don't hold unlocked, or when
            // the energy is short. A caller who has stored no profile yet is a new player, whose profile
            // the game server holds from the start (the client saves none before its tutorial ends): the
            // starting profile.
            On("POST", "/gamecmd/gameCmdLocalStartMission", call =>
            {
                var parameters = (call.Field("parameters") ?? string.Empty).Split(',');
                var key = GameSectionKey(call) ?? NewSectionKey(call);
                if (parameters.Length < 3 || !(Missions[parameters[2]] is JObject mission) || key == null)
                {
                    return Reply.Error(404, "no mission " + string.Join(",", parameters.Take(3)) + " or no profile");
                }
                var profile = SectionOrStartingProfile(key);
                var story = (profile["Scenarios"]?[parameters[0]]?["Scenarios"] as JArray)?.FirstOrDefault(s => (string)s["Name"] == parameters[1]);
                var open = (story?["Missions"] as JArray)?.Any(m => (string)m["MissionID"] == parameters[2] && (bool?)m["MissionIsUnlocked"] == true) == true;
                if (!open)
                {
                    return Reply.Error(403, parameters[2] + " of " + parameters[1] + " is locked");
                }
                var energies = profile["Energies"] as JObject ?? new JObject();
                var id = (string)mission["energy"];
                var amount = energies[id]?.Value<int?>("LastUpdatedAmount") ?? Energies.Value<int?>(id) ?? 0;
                var cost = (int)mission["cost"];
                if (amount < cost)
                {
                    return Reply.Error(409, "not enough " + id + " for " + parameters[2]);
                }
                energies[id] = new JObject { { "LastUpdatedAmount", amount - cost }, { "LastUpdate", DateTime.UtcNow } };
                profile["Energies"] = energies;
                storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                return Reply.Json(new JObject { { "resultType", "LevelMissionStartResult" }, { "Result", "COMPLETED" }, { "Mission", parameters[2] }, { "Scenario", parameters[1] } });
            });

            // A mission ended (parameters: level type, scenario, mission, difficulty, the status's
            // number, ...): a success (status 0) is answered with the mission's rewards and one entry
            // rolled by weight from its loot table, which the client gives; another status with none.
            // A success also keeps the mission's stars and unlocks the next mission of its scenario in
            // the profile's Scenarios, which the client syncs. Refused for an unknown mission.
            On("POST", "/gamecmd/gameCmdLocalEndMission", call =>
            {
                var parameters = (call.Field("parameters") ?? string.Empty).Split(',');
                if (parameters.Length < 5 || !(Missions[parameters[2]] is JObject mission) || !int.TryParse(parameters[4], out var status))
                {
                    return Reply.Error(404, "no mission " + string.Join(",", parameters.Take(3)));
                }
                var rewards = new JArray();
                if (status == 0)
                {
                    WinMission(GameSectionKey(call), parameters[0], parameters[1], parameters[2], (int)mission["stars"]);
                    foreach (var reward in mission["rewards"] as JArray ?? new JArray())
                        rewards.Add(reward.DeepClone());
                    var loot = (mission["loot"] as JArray ?? new JArray()).ToList();
                    var roll = loots.NextDouble() * loot.Sum(e => (double)e["weight"]);
                    var rolled = loot.FirstOrDefault(e => (roll -= (double)e["weight"]) < 0);
                    if (rolled != null)
                        rewards.Add(rolled["reward"].DeepClone());
                }
                return Reply.Json(new JObject { { "resultType", "MissionResult" }, { "StatusCode", status }, { "Rewards", rewards } });
            });

            // The black market opened (parameter 1: a forced refresh): while its offers last and no
            // refresh is forced they stay (NotExpiredYet); else each slot gets an offer rolled by
            // weight, kept in the profile's BlackMarket until they expire (a new player's too, who has
            // stored no profile yet, beside the starting profile).
            On("POST", "/gamecmd/gameCmdLocalOpenBlackMarket", call =>
            {
                var key = GameSectionKey(call) ?? NewSectionKey(call);
                if (key == null)
                {
                    return Reply.Error(404, "no profile");
                }
                var profile = SectionOrStartingProfile(key);
                var market = profile["BlackMarket"] as JObject;
                if (market != null && call.Field("parameters") != "1" && (DateTime)market["SlotExpiration"] > DateTime.UtcNow)
                {
                    return Reply.Json(new JObject { { "resultType", "OpenBlackMarketResult" }, { "SubResult", "NotExpiredYet" } });
                }
                var offers = (BlackMarket["offers"] as JArray ?? new JArray()).ToList();
                var slots = new JArray();
                for (var i = 0; i < (BlackMarket.Value<int?>("slots") ?? 0) && offers.Count > 0; i++)
                {
                    var roll = loots.NextDouble() * offers.Sum(e => (double)e["weight"]);
                    var offer = offers.FirstOrDefault(e => (roll -= (double)e["weight"]) < 0) ?? offers.Last();
                    slots.Add(new JObject { { "Available", true }, { "SellPrice", offer["price"] }, { "Item", offer["item"].DeepClone() } });
                }
                profile["BlackMarket"] = new JObject { { "NumSlots", slots.Count }, { "SlotExpiration", DateTime.UtcNow.AddHours(BlackMarket.Value<double?>("hours") ?? 0) }, { "Slots", slots } };
                storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                return Reply.Json(new JObject { { "resultType", "OpenBlackMarketResult" }, { "SubResult", "Success" } });
            });

            // A black market offer bought (parameter: its slot's index): its price is taken from the
            // player's gold and the slot is sold; refused for a slot not offered or already sold, or
            // when the gold is short.
            On("POST", "/gamecmd/gameCmdLocalBuyBlackMarketItem", call =>
            {
                var key = GameSectionKey(call);
                int.TryParse(call.Field("parameters"), out var index);
                var profile = key == null ? null : JObject.Parse(Encoding.UTF8.GetString(storage[key]));
                var slots = profile?["BlackMarket"]?["Slots"] as JArray;
                if (slots == null || index < 0 || index >= slots.Count || !(bool)slots[index]["Available"])
                {
                    return Reply.Error(404, "no black market offer " + index + " or no profile");
                }
                var gold = profile.Value<int?>("Gold") ?? 0;
                var price = (int)slots[index]["SellPrice"];
                if (gold < price)
                {
                    return Reply.Error(409, "not enough currency for black market offer " + index);
                }
                profile["Gold"] = gold - price;
                if (profile["Currencies"] is JObject currencies)
                    currencies["Soft"] = gold - price;
                slots[index]["Available"] = false;
                storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                return Reply.Json(new JObject { { "resultType", "UserInterfaceRequestResponse" }, { "Status", "Success" } });
            });

            // A shop item bought with soft currency: its price is taken and its hero added, refused
            // for an unknown item or when the player's gold is short (a new player's, who has stored no
            // profile yet, from the starting profile).
            On("POST", "/gamecmd/gameCmdLocalBuyItem", call =>
            {
                var id = (call.Field("parameters") ?? string.Empty).Split(',')[0];
                var key = GameSectionKey(call) ?? NewSectionKey(call);
                if (!(ShopItems[id] is JObject item) || key == null)
                {
                    return Reply.Error(404, "no shop item " + id + " or no profile");
                }
                var profile = SectionOrStartingProfile(key);
                var gold = profile.Value<int?>("Gold") ?? 0;
                var price = (int)item["price"];
                if (gold < price)
                {
                    return Reply.Error(409, "not enough currency for " + id);
                }
                profile["Gold"] = gold - price;
                if (profile["Currencies"] is JObject currencies)
                    currencies["Soft"] = gold - price;
                if (item["hero"] is JObject hero)
                {
                    var heroes = profile["Heroes"] as JArray ?? new JArray();
                    var unique = 1 + heroes.Select(h => h.Value<int?>("UniqueID") ?? 0).Concat(new[] { profile.Value<int?>("InventoryInstanceGenerator") ?? 0 }).Max();
                    heroes.Add(new JObject(hero) { ["UniqueID"] = unique });
                    profile["Heroes"] = heroes;
                    profile["InventoryInstanceGenerator"] = unique;
                }
                storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                return Reply.Json(new JObject { { "result", "OK" } });
            });

            // A tutorial step reached (parameters: the step, the player's name): kept as the
            // profile's "TutorialStep" (a new player's too, who has stored none yet, beside the starting
            // profile) and answered with the step now recorded.
            On("POST", "/gamecmd/gameCmdLocalChangeTutorialStep", call =>
            {
                var step = (call.Field("parameters") ?? string.Empty).Split(',')[0];
                var key = GameSectionKey(call) ?? NewSectionKey(call);
                if (key == null)
                {
                    return Reply.Error(404, "no profile");
                }
                var profile = SectionOrStartingProfile(key);
                profile["TutorialStep"] = step;
                storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                return Reply.Json(new JObject { { "resultType", "GameCmdLocalChangeTutorialStepResult" }, { "message", step } });
            });

            // A name change (parameters: the name, after the old name ciphered when the client
            // applies it): answered "OK" with the name; one applied is kept as the profile's "PlayerName".
            On("POST", "/gamecmd/gameCmdLocalChangePlayername", call =>
            {
                var parameters = call.Field("parameters") ?? string.Empty;
                var name = parameters.Substring(parameters.IndexOf(',') + 1);
                var key = GameSectionKey(call);
                if (key == null)
                {
                    return Reply.Error(404, "no profile");
                }
                if (parameters.Contains(','))
                {
                    var profile = JObject.Parse(Encoding.UTF8.GetString(storage[key]));
                    profile["PlayerName"] = name;
                    storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                }
                return Reply.Json(new JObject { { "resultType", "GameCmdLocalChangePlayernameResult" }, { "result", "OK" }, { "valid_player_name", name } });
            });
        }

        /// <summary>
        /// In the stored profile's Scenarios (by level type, a scenario's missions in order), the won
        /// mission stays open with its best stars and the mission after it in the scenario (the next of the
        /// missions table with that "scenario") is unlocked; a scenario or mission not there yet is added.
        /// </summary>
        private void WinMission(string key, string levelType, string scenarioId, string missionId, int stars)
        {
            if (key == null)
                return;
            var profile = JObject.Parse(Encoding.UTF8.GetString(storage[key]));
            var categories = profile["Scenarios"] as JObject ?? (JObject)(profile["Scenarios"] = new JObject());
            var category = categories[levelType] as JObject ?? (JObject)(categories[levelType] = new JObject());
            var all = category["Scenarios"] as JArray ?? (JArray)(category["Scenarios"] = new JArray());
            var scenario = all.FirstOrDefault(s => (string)s["Name"] == scenarioId);
            if (scenario == null)
                all.Add(scenario = new JObject { { "Name", scenarioId }, { "Missions", new JArray() } });
            JToken Entry(string id)
            {
                var missions = (JArray)scenario["Missions"];
                var entry = missions.FirstOrDefault(m => (string)m["MissionID"] == id);
                if (entry == null)
                    missions.Add(entry = new JObject { { "MissionID", id }, { "MissionIsUnlocked", false }, { "StarsCount", 0 } });
                return entry;
            }
            var won = Entry(missionId);
            won["MissionIsUnlocked"] = true;
            won["StarsCount"] = Math.Max((int?)won["StarsCount"] ?? 0, stars);
            var next = Missions.Properties().SkipWhile(m => m.Name != missionId).Skip(1).FirstOrDefault(m => (string)m.Value["scenario"] == scenarioId);
            if (next != null)
                Entry(next.Name)["MissionIsUnlocked"] = true;
            storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>
        /// The storage key of the caller's game section (plist/{user}/{scope}/values/game), null when
        /// the caller has stored none.
        /// </summary>
        private string GameSectionKey(Call call)
        {
            var user = UserOf(call);
            return user == null ? null : storage.Keys.FirstOrDefault(k => k.StartsWith("plist/" + user + "/") && k.EndsWith("/values/game"));
        }

        /// <summary>
        /// The game section stored under key, or for a new player, who has stored none yet, a copy of
        /// the starting profile.
        /// </summary>
        private JObject SectionOrStartingProfile(string key)
        {
            return storage.TryGetValue(key, out var stored) ? JObject.Parse(Encoding.UTF8.GetString(stored)) : (JObject)StartingProfile.DeepClone();
        }

        /// <summary>
        /// The storage key the caller's client keeps its game section under (plist/{user}/{client id}:user/values/game),
        /// null when the caller is not logged in or names no client.
        /// </summary>
        private string NewSectionKey(Call call)
        {
            var user = UserOf(call);
            return user == null || call.ClientId == null ? null : "plist/" + user + "/" + call.ClientId + ":user/values/game";
        }
    }
}
