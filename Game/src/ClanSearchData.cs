using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Clan search filters. Numbers start at 0 and OnlyOpenClans starts null.
    /// </summary>
    public class ClanSearchData
    {
        private String keyword;
        private int location = 0;
        private int minMembers = 0;
        private int maxMembers = 0;
        /// <summary>
        /// Nullable, so an unset filter differs from an explicit false.
        /// </summary>
        private Boolean? onlyOpenClans;
        private int trophiesRequirement = 0;
        private int lvlRequirement = 0;
        private Boolean keywordOnly;

        public String Keyword { set { keyword = value; } }
        public int Location { set { location = value; } }
        public int MinMembers { set { minMembers = value; } }
        public int MaxMembers { set { maxMembers = value; } }
        public Boolean? OnlyOpenClans { set { onlyOpenClans = value; } }
        public int TrophiesRequirement { set { trophiesRequirement = value; } }
        public int LevelRequirement { set { lvlRequirement = value; } }
        public Boolean KeywordOnly { set { keywordOnly = value; } }

        /// <summary>
        /// The recommendation filter that asks for clans matched by score (matchmaking) rather than
        /// recommended.
        /// </summary>
        public const String MatchmakingRecommendationFilter = "matchmaking";

        // What a search sends to the clan services: its keywords, or the scores and filter a
        // recommendation or matchmaking uses, in a category, at most Limit clans.
        public String Keywords { get; set; }
        public int? RecommendationScore { get; set; }
        public String RecommendationFilter { get; set; }
        public int? MatchmakingScore { get; set; }
        public String Category { get; set; }
        public int Limit { get; set; } = 20;

        public ClanSearchData()
        {
        }

        public ClanSearchData(Dictionary<String, object> dico)
        {

        }
    }
}
