// Stand-in for the game server's commands that the client's GameCmdComponent posts (POST
// /gamecmd/<command>, the parameter string in "parameters"): each is done on the caller's stored
// profile (the "game" section that the storage routes keep, read and written back here) and
// answered with the command's result; a command it refuses gets an error status (the client reads
// no result). The shop's items come from the data file ("shop": by item id, the price in soft
// currency and the hero the item gives, as its operators set them).
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        /// <summary>
        /// The shop's items by id: "price" (soft currency, the profile's "Gold") and "hero" (the
        /// hero record the item adds to the profile's "Heroes").
        /// </summary>
        public JObject ShopItems { get; private set; }

        private void AddGameCmdRoutes(JObject data)
        {
            ShopItems = (JObject)data["shop"] ?? new JObject();

            // A shop item bought with soft currency: its price is taken and its hero added, refused
            // for an unknown item or when the player's gold is short.
            On("POST", "/gamecmd/gameCmdLocalBuyItem", call =>
            {
                var id = (call.Field("parameters") ?? string.Empty).Split(',')[0];
                var key = GameSectionKey(call);
                if (!(ShopItems[id] is JObject item) || key == null)
                {
                    return Reply.Error(404, "no shop item " + id + " or no profile");
                }
                var profile = JObject.Parse(Encoding.UTF8.GetString(storage[key]));
                var gold = profile.Value<int?>("Gold") ?? 0;
                var price = (int)item["price"];
                if (gold < price)
                {
                    return Reply.Error(409, "not enough currency for " + id);
                }
                profile["Gold"] = gold - price;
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
    }
}
