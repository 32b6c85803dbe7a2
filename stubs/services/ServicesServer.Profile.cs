// Stand-in for the player service's requests on the player's gear and outfits that the profile posts
// (POST /player/<request>, the request's data as JSON). Part of the services stand-in (see
// ServicesServer.cs); every reply is computed from the requests it got and the data file
// ("gearReroll": the range [min, max] a rerolled sub-stat's value is drawn from, as its operators
// set it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        private readonly Dictionary<string, JObject> rerolledGear = new Dictionary<string, JObject>();
        private readonly Random rerolls = new Random();

        private void AddProfileRoutes(JObject data)
        {
            var range = data["gearReroll"] as JArray;

            // A gear's sub-stats rerolled: the same types get values drawn anew, kept as the player's
            // candidate for that gear (refused without the data file's range); the player's choice
            // then answers that candidate (refused when none is kept).
            On("POST", "/player/reroll_gear_sub_stats", call =>
            {
                var request = (JObject)call.Json;
                var key = UserOf(call) + "/" + request.Value<int>("gearUID");
                if (request["choice"] is JObject)
                {
                    if (!rerolledGear.TryGetValue(key, out var candidate))
                        return Reply.Error(404, "no reroll of gear " + key);
                    rerolledGear.Remove(key);
                    return Reply.Json(new JObject { { "rewards", new JObject { { "objective", candidate } } } });
                }
                if (range == null)
                    return Reply.Error(404, "no gear reroll range in the data file");
                var types = request["subStatsTypes"] as JArray ?? new JArray();
                rerolledGear[key] = new JObject
                {
                    { "UniqueID", request["gearUID"] },
                    { "SubStats", new JArray(types.Select(type => new JObject { { "Type", type }, { "Value", rerolls.Next((int)range[0], (int)range[1] + 1) } })) },
                };
                return Reply.Json(new JObject { { "rewards", new JObject { { "objective", rerolledGear[key] } } } });
            });

            // An outfit unlocked: it joins the Outfits of the caller's stored profile (by OutfitID, as
            // the profile keeps them) unless it is there, and the stored list is answered; refused
            // without a stored profile.
            On("POST", "/player/unlock_outfit", call =>
            {
                var key = GameSectionKey(call);
                var id = ((JObject)call.Json).Value<string>("id");
                if (key == null || id == null)
                    return Reply.Error(404, "no profile or no outfit");
                var profile = JObject.Parse(Encoding.UTF8.GetString(storage[key]));
                var outfits = profile["Outfits"] as JArray ?? new JArray();
                if (!outfits.Any(outfit => (string)outfit["OutfitID"] == id))
                    outfits.Add(new JObject { { "OutfitID", id } });
                profile["Outfits"] = outfits;
                storage[key] = Encoding.UTF8.GetBytes(profile.ToString(Newtonsoft.Json.Formatting.None));
                return Reply.Json(new JObject { { "Outfits", outfits } });
            });
        }
    }
}
