// The services the engine's online components reach beyond the online platform's own calls: the messaging
// inbox, tracking, clan membership, the lobby's game configs, coupons, the redeem service's bundles, the downloadable content and the territory rules. Part of the services
// stand-in (see ServicesServer.cs); every reply is computed from the requests and the packs set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        private readonly Dictionary<string, List<JObject>> inboxes = new Dictionary<string, List<JObject>>();
        private readonly Dictionary<string, HashSet<string>> claimedCoupons = new Dictionary<string, HashSet<string>>();
        private readonly HashSet<string> redeemedBundles = new HashSet<string>();

        /// <summary>
        /// The downloadable packs, by file name.
        /// </summary>
        public Dictionary<string, byte[]> Packs { get; } = new Dictionary<string, byte[]>();

        /// <summary>
        /// The legal groups of the territory rules (name, type, age, regions), as the operators set them.
        /// </summary>
        public JArray TerritoryRegions { get; private set; }

        /// <summary>
        /// The lobby's game config of each server type, as its operators set them.
        /// </summary>
        public JObject GameConfigs { get; private set; }

        /// <summary>
        /// What the tracking received: "events", "hits" and "loading" entries, in order.
        /// </summary>
        public List<JObject> Tracked { get; } = new List<JObject>();

        private List<JObject> Inbox(string user)
        {
            if (!inboxes.TryGetValue(user, out var inbox))
                inboxes[user] = inbox = new List<JObject>();
            return inbox;
        }

        private void AddOnlineRoutes(JObject data)
        {
            foreach (var pack in (JObject)data["packs"] ?? new JObject())
                Packs[pack.Key] = Encoding.UTF8.GetBytes((string)pack.Value);
            TerritoryRegions = (JArray)data["territory_regions"] ?? new JArray();
            GameConfigs = (JObject)data["game_configs"] ?? new JObject();

            // The lobby's REST API: the game config of a server type (named in the path escaped twice).
            On("GET", "/lobby/getGameConfig/(?<type>[^/]+)", call =>
                GameConfigs[Uri.UnescapeDataString(call["type"])] is JObject config ? Reply.Json(config) : Reply.Error(404, "no game config " + call["type"]));

            // Messages: one sent to a player lands in that player's inbox, with an alert for them
            // that brings it (its data: the update's date, the last id and the updated messages);
            // one without a recipient is a control message of the sender's.
            On("POST", "/message/messages/(?<transport>[^/]+)", call =>
            {
                var from = UserOf(call);
                // A player named by its federation id gets it in the inbox of its login.
                var to = fedIds.FirstOrDefault(f => f.Value == call.Field("to")).Key ?? call.Field("to");
                var message = new JObject
                {
                    { "id", NextId("message-") }, { "message", call.Field("message") }, { "from", from }, { "type", call.Field("type") ?? call["transport"] },
                    { "creation_date", DateTime.UtcNow }, { "data", call.Json?["data"] },
                };
                Inbox(to ?? "control:" + from).Add(message);
                if (to != null)
                    Alerts.Add(new JObject { { "type", "message" }, { "to", to },
                        { "data", new JObject { { "update_date", message["creation_date"] }, { "last_id", message["id"] }, { "updated", new JArray(message.DeepClone()) } } } });
                return Reply.Json(message);
            });
            On("GET", "/message/messages/(?<transport>[^/]+)", call =>
            {
                var inbox = Inbox(UserOf(call) ?? string.Empty);
                var after = call.Field("after");
                var start = after == null ? 0 : inbox.FindIndex(m => (string)m["id"] == after) + 1;
                return Reply.Json(new JArray(inbox.Skip(start)));
            });

            // Tracking: packages of events, hits and the loading hit are kept as they come.
            On("POST", "/tracking/(?<what>events|hits)", call =>
            {
                var events = call.Json as JArray ?? new JArray(call.Json ?? new JObject());
                Tracked.Add(new JObject { { "kind", call["what"] }, { "user", UserOf(call) }, { "events", events } });
                return Reply.Json(new JObject { { "received", events.Count } });
            });
            On("GET", "/tracking/redir/iphoneloading.php", call =>
            {
                Tracked.Add(new JObject { { "kind", "loading" }, { "reason", call.Field("reason") } });
                return Reply.Json(new JObject { { "reason", call.Field("reason") } });
            });

            // Clan membership: the caller joins or leaves; a full clan refuses.
            On("POST", "/clan/(?<id>[^/]+)/members", call =>
            {
                if (!clans.TryGetValue(call["id"], out var clan))
                    return Reply.Error(640, "Clan ID Incorrect");
                var members = (JArray)clan["members"] ?? new JArray();
                if (clan.Value<int?>("clanMaxSize") is int max && members.Count >= max)
                    return Reply.Error(641, "Clan is full");
                members.Add(MemberId(call));
                clan["members"] = members;
                clan["memberCount"] = members.Count;
                return Reply.Json(clan);
            });
            On("DELETE", "/clan/(?<id>[^/]+)/members/me", call =>
            {
                if (!clans.TryGetValue(call["id"], out var clan))
                    return Reply.Error(640, "Clan ID Incorrect");
                var members = (JArray)clan["members"] ?? new JArray();
                foreach (var member in members.Where(m => (string)m == MemberId(call)).ToList())
                    member.Remove();
                clan["memberCount"] = members.Count;
                return Reply.Json(clan);
            });

            // Ranks: the first member leads (1), officers are 2, members 3; one of a higher rank
            // moves a member (by its federation credential) a step up, not above officer, or down.
            On("POST", "/clan/(?<id>[^/]+)/members/(?<member>[^/]+)/(?<change>promote|demote)", call =>
            {
                if (!clans.TryGetValue(call["id"], out var clan))
                    return Reply.Error(640, "Clan ID Incorrect");
                var members = ((JArray)clan["members"] ?? new JArray()).Values<string>().ToList();
                var target = call["member"].Substring(call["member"].IndexOf(':') + 1);
                if (!members.Contains(target))
                    return Reply.Error(404, "not a member");
                var ranks = (JObject)clan["ranks"] ?? new JObject();
                Func<string, int> rankOf = m => ranks.Value<int?>(m) ?? (members.IndexOf(m) == 0 ? 1 : 3);
                var rank = Math.Min(3, Math.Max(2, rankOf(target) + (call["change"] == "promote" ? -1 : 1)));
                if (!members.Contains(MemberId(call)) || rankOf(MemberId(call)) >= rank)
                    return Reply.Error(403, "rank too low");
                ranks[target] = rank;
                clan["ranks"] = ranks;
                return Reply.Json(new JObject { { "credential", call["member"] }, { "rank", rank } });
            });

            // Gifts: a member sends one to a member (by its federation credential) or to every other
            // member; one a day from a sender to a member (refused when that member already has it).
            On("POST", "/clan/(?<id>[^/]+)/gifts", call =>
            {
                if (!clans.TryGetValue(call["id"], out var clan))
                    return Reply.Error(640, "Clan ID Incorrect");
                var members = ((JArray)clan["members"] ?? new JArray()).Values<string>().ToList();
                var to = call.Field("credential");
                var targets = to == null ? members.Where(m => m != MemberId(call)).ToList() : new List<string> { to.Substring(to.IndexOf(':') + 1) };
                var gifts = (JObject)clan["gifts"] ?? new JObject();
                var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
                if (!members.Contains(MemberId(call)) || targets.Any(t => !members.Contains(t)))
                    return Reply.Error(404, "not a member");
                if (targets.Any(t => (string)gifts[MemberId(call) + ">" + t] == today))
                    return Reply.Error(409, "gift already sent");
                foreach (var target in targets)
                    gifts[MemberId(call) + ">" + target] = today;
                clan["gifts"] = gifts;
                return Reply.Json(new JObject { { "sent", new JArray(targets) } });
            });

            // Coupons: a code claimed once by a player is refused to them after.
            On("POST", "/asset/coupons/(?<code>[^/]+)", call =>
            {
                var user = UserOf(call) ?? string.Empty;
                if (!claimedCoupons.TryGetValue(user, out var claimed))
                    claimedCoupons[user] = claimed = new HashSet<string>();
                if (!claimed.Add(call["code"]))
                    return Reply.Error(409, "coupon already claimed");
                return Reply.Json(new JObject { { "coupon", call["code"] }, { "user", user } });
            });

            // The redeem service's bundles (data "redeemBundles": code -> coins, boosts and rewards): a code it
            // holds grants its bundle once; an unknown or used code is refused.
            var bundles = (JObject)data["redeemBundles"] ?? new JObject();
            On("POST", "/ws/ixtarexRedeem.asmx/redeemBundle", call =>
            {
                var code = call.Field("couponCode") ?? string.Empty;
                if (!(bundles[code] is JObject bundle))
                    return Reply.Json(new JObject { { "success", false }, { "invalidDevice", false }, { "verbose", "unknown code" } });
                if (!redeemedBundles.Add(code))
                    return Reply.Json(new JObject { { "success", false }, { "alreadyUsed", true }, { "verbose", "code already used" } });
                var granted = (JObject)bundle.DeepClone();
                granted["success"] = true;
                granted["verbose"] = "redeemed";
                return Reply.Json(granted);
            });

            // The same bundles asked for through the game server's command (parameters: the code), answered as
            // a redeem's sub-status (TwitchRedeemStatus: 0 redeemed, 1 unknown code, 2 already used) and, once
            // redeemed, the bundle's rewards ("Soft.30": a currency and its amount, entries separated by ',').
            On("POST", "/gamecmd/gameCmdLocalTwitchBundleInfo(JSON)?", call =>
            {
                var code = call.Field("parameters") ?? string.Empty;
                int status = !(bundles[code] is JObject) ? 1 : !redeemedBundles.Add(code) ? 2 : 0;
                var rewards = new JArray();
                if (status == 0)
                    foreach (var entry in ((string)bundles[code]["rewards"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
                        rewards.Add(new JObject { { "$type", "Game.CurrencyReward, 006_Game" }, { "Id", entry.Split('.')[0] }, { "Amount", int.Parse(entry.Split('.')[1]) } });
                return Reply.Json(new JObject { { "resultType", "TwitchRedeemRequestResponse" }, { "SubStatus", status }, { "Rewards", rewards } });
            });

            // The territory rules the CRM's game parameters point at.
            On("GET", "/legal/territory_regions", call => Reply.Json(TerritoryRegions));

            // Downloadable content: the packs, the list of their hashes and an index a pack.
            On("GET", "/update/(?<file>.+)", call =>
            {
                var file = call["file"];
                if (file == "serverFileList.json")
                    return Reply.Json(new JObject(Packs.Select(p => new JProperty(p.Key, Hash(p.Value)))));
                if (file.EndsWith(".idx") && Packs.TryGetValue(file.Substring(0, file.Length - 4), out var indexed))
                    return new Reply { Body = Encoding.UTF8.GetBytes(Hash(indexed)), ContentType = "text/plain" };
                return Packs.TryGetValue(file, out var pack) ? new Reply { Body = pack, ContentType = "application/octet-stream" } : Reply.Error(404, "no file " + file);
            });
        }

        /// <summary>
        /// A clan lists its members by their federation ids.
        /// </summary>
        private string MemberId(Call call)
        {
            var fedId = FedIdOf(UserOf(call) ?? string.Empty);
            return fedId.Substring(fedId.IndexOf(':') + 1);
        }

        private static string Hash(byte[] data)
        {
            return Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant();
        }
    }
}
