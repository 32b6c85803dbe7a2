/*
 * Builds a social event from service JSON in one of two shapes. The string constructor reads the
 * id, name, leaderboard settings, absolute start and end dates and revision, and copies
 * fields.item.data into Fields. When tournament_method is one of the mixed methods, it also builds
 * LeaderboardRewards, sorted by starting rank or by percentile. The JToken constructor computes
 * its dates from created_date plus the start and duration offsets, hands the basics to the plain
 * constructor and then fills only Fields. Properties have private setters, so only the
 * constructors assign them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    public partial class SocialEvent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialEvent(string roomObj)
        {
            // Parse throws on malformed text. The explicit string casts below give null when a
            // property is missing.
            JObject jobj = JObject.Parse(roomObj);
            Id = (string)jobj.Property("id");
            Name = (string)jobj.Property("name");
            LeaderboardId = (string)jobj.Property("leaderboard_id");
            LeaderboardSort = (string)jobj.Property("leaderboard_sort");
            StartDate = jobj.Value<DateTime>("start_date");
            EndDate = jobj.Value<DateTime>("end_date");
            Revision = jobj.Value<int>("rev");

            // Fields is always created here, so it is empty rather than null when there is no
            // data. The JSON must contain a fields object; item and data inside it are optional.
            Fields = new Dictionary<string, JToken>();
            if (jobj["fields"]["item"] != null)
            {
                var data = jobj["fields"]["item"]["data"];
                if (data != null)
                {
                    // Any conversion failure is swallowed. The dictionary is converted before the
                    // loop adds anything, so on failure Fields stays empty.
                    try
                    {
                        foreach (var entry in data.ToObject<Dictionary<string, JToken>>())
                        {
                            Fields.Add(entry.Key, entry.Value);
                        }
                    }
                    catch (Exception) { }
                }
            }

            // Without tournament_method, TournamentType stays None and LeaderboardRewards stays
            // null.
            if (Fields.ContainsKey("tournament_method"))
            {
                // Check if the method is set to rank because in that case there are no rewards
                TournamentType = (TournamentMethod)Fields["tournament_method"].Value<int>();
                // Only the two mixed methods build a reward list. Rank and Percentile leave
                // LeaderboardRewards null, and the list stays empty when tournament_rewards is
                // absent.
                if ((TournamentType == TournamentMethod.MixedByPercentile) || (TournamentType == TournamentMethod.MixedByRank))
                {
                    LeaderboardRewards = new List<TournamentRewards>();
                    if (Fields.ContainsKey("tournament_rewards"))
                    {
                        var rewards = Fields["tournament_rewards"];
                        foreach (var reward in rewards)
                        {
                            if (TournamentType == TournamentMethod.MixedByRank)
                            {

                                // The interval is text such as "1-10". Two parts give [1, 10]. Any
                                // other part count, such as "11" or "11-20-30", keeps only the
                                // first number and uses int.MaxValue as the upper bound. int.Parse
                                // throws on non-numeric parts.
                                string[] rankIntervalStr = reward["rank_interval"].Value<string>().Split('-');
                                if (rankIntervalStr.Length == 2)
                                {
                                    LeaderboardRewards.Add(new RankedRewards()
                                    {
                                        Rewards = reward["rewards"].Select(_ => _.ToObject<Reward>()).ToList(),
                                        RankInterval = new int[2] { int.Parse(rankIntervalStr[0]), int.Parse(rankIntervalStr[1]) }
                                    });
                                }
                                else
                                {
                                    LeaderboardRewards.Add(new RankedRewards()
                                    {
                                        Rewards = reward["rewards"].Select(_ => _.ToObject<Reward>()).ToList(),
                                        RankInterval = new int[2] { int.Parse(rankIntervalStr[0]), int.MaxValue }
                                    });
                                }

                                // TryParse leaves minScore at 0 when the minimum_score text is not
                                // a valid int. The value is then stored on the entry just added.
                                int minScore = 0;
                                int.TryParse(reward["minimum_score"].Value<string>(), out minScore);
                                ((RankedRewards)LeaderboardRewards.Last()).MinimumScore = minScore;

                            }
                            else
                            {
                                // Each percentile entry needs a percentile value that converts to
                                // float.
                                LeaderboardRewards.Add(new PercentileRewards()
                                {
                                    Rewards = reward["rewards"].Select(_ => _.ToObject<Reward>()).ToList(),
                                    Percentile = reward["percentile"].Value<float>()
                                });
                            }
                        }

                        // Both sorts are ascending. Intervals starting at 11, 1 and 4 end up in
                        // the order 1, 4, 11, and percentile entries run from the smallest
                        // percentile up.
                        if (TournamentType == TournamentMethod.MixedByRank)
                        {
                            LeaderboardRewards.Sort((lhs, rhs) => (((RankedRewards)lhs).RankInterval[0]).CompareTo(((RankedRewards)rhs).RankInterval[0]));
                        }
                        else
                        {
                            LeaderboardRewards.Sort((lhs, rhs) => (((PercentileRewards)lhs).Percentile).CompareTo(((PercentileRewards)rhs).Percentile));
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The defaults give empty strings and default(DateTime), which is DateTime.MinValue.
        /// Fields, LeaderboardRewards and the leaderboard properties stay null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialEvent(string id = "", string name = "", DateTime start = new DateTime(), DateTime end = new DateTime())
        {
            Id = id;
            Name = name;
            StartDate = start;
            EndDate = end;
        }

        /// <summary>
        /// Start is created_date plus start seconds, and end adds duration to that. For example,
        /// start 3600 and duration 7200 give one hour and three hours after creation. Missing
        /// tokens make the casts throw. Fields are read from fields.item.data, as the JSON string
        /// constructor reads them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialEvent(JToken eventObj)
            : this((string)eventObj.SelectToken("id"),
                   (string)eventObj.SelectToken("name"),
                   ((DateTime)eventObj.SelectToken("created_date")).AddSeconds((int)eventObj.SelectToken("start")),
                   ((DateTime)eventObj.SelectToken("created_date")).AddSeconds((int)eventObj.SelectToken("start")).AddSeconds((int)eventObj.SelectToken("duration")))
        {
            // Unlike the string constructor, this leaves Fields null when fields.item.data is
            // missing or is not an object.
            JObject data = eventObj.SelectToken("fields.item.data") as JObject;
            if (data != null)
                Fields = data.ToObject<Dictionary<string, JToken>>();
        }


        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int Revision { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public DateTime StartDate { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public DateTime EndDate { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public TournamentMethod TournamentType { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string LeaderboardId { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public string LeaderboardSort { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public List<TournamentRewards> LeaderboardRewards { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Dictionary<string, JToken> Fields { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The methods the event can have when requesting the tournament results
        /// </summary>
        /// <remarks>
        /// Don't change the order
        /// </remarks>
        public enum TournamentMethod : Int32
        {
            /// <summary>
            /// The tournament_method number is cast straight to this enum, so each name must keep
            /// its numeric value.
            /// </summary>
            None = 0,
            Rank = 1,
            Percentile = 2,
            MixedByRank = 3,
            MixedByPercentile = 4
        }

        /// <summary>
        /// Contains information about all rewards.
        /// </summary>
        public class TournamentRewards
        {
            /// <summary>
            /// The getter is internal: outside code can set the rewards, but only this assembly can
            /// read them.
            /// </summary>
            public List<Reward> Rewards { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] internal get; }
        }

        /// <summary>
        /// Contains ranks with the rewards.
        /// </summary>
        public class RankedRewards : TournamentRewards
        {
            /// <summary>
            /// Holds two elements, [first rank, last rank]. The last rank is int.MaxValue for an
            /// open-ended interval.
            /// </summary>
            public int[] RankInterval { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] internal get; }
            /// <summary>
            /// Stays 0 when the service's minimum_score is not a valid number.
            /// </summary>
            public int MinimumScore { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] internal get; }
        }

        /// <summary>
        /// Contains data about percentiles.
        /// </summary>
        public class PercentileRewards : TournamentRewards
        {
            /// <summary>
            /// This value is the sort key for the percentile reward list.
            /// </summary>
            public float Percentile { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] internal get; }
        }
    }
}
