/*
 * Holds the values a new clan is created with. The constructor fills them in the parameter order
 * that CreateClan takes, with the recommendation and matchmaking values optional and left null.
 * Custom properties are added afterwards through either AddCustomProperty overload. Each overload
 * creates the CustomProperties bag on first use, so the bag stays null when nothing is added.
 */
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;

namespace Game
{
    public class ClanCreationData
    {
        private String name;
        private String cat;
        private String ava;
        private String desc;

        /// <summary>
        /// Membership can be set from outside the class but read only inside it.
        /// </summary>
        public ClanMembership Membership { set; private get; }
        /// <summary>
        /// Public field that stays null until a custom property is added or a caller assigns a bag.
        /// </summary>
        public CustomProperties CustomProperties;

        public String Name { set { name = value; } get { return name; } }
        public String Category { set { cat = value; } get { return cat; } }
        public String Avatar { set { ava = value; } get { return ava; } }
        public String Description { set { desc = value; } get { return desc; } }

        // Scores and filter the clan services match and recommend clans by; null leaves them unset.
        public int? Score { get; set; }
        public int? RecommendationScore { get; set; }
        public String RecommendationFilter { get; set; }
        public int? MatchmakingScore { get; set; }

        /// <summary>
        /// The most members the clan takes.
        /// </summary>
        public int? MaxSize { get; set; }

        /// <summary>
        /// The clan's data in the order the clan component's CreateClan takes it.
        /// </summary>
        public ClanCreationData(String name, String category, String description, int? maxSize, String avatar, int? score,
            int? recommendationScore = null, String recommendationFilter = null, int? matchmakingScore = null)
        {
            Name = name;
            Category = category;
            Description = description;
            MaxSize = maxSize;
            Avatar = avatar;
            Score = score;
            RecommendationScore = recommendationScore;
            RecommendationFilter = recommendationFilter;
            MatchmakingScore = matchmakingScore;
        }

        /// <summary>
        /// Copies every pair of the dictionary in its enumeration order.
        /// </summary>
        public void AddCustomProperty(Dictionary<String, object> dico)
        {
            // The bag is created lazily. Each pair goes through CustomProperties.Add, so the
            // handling of a repeated key is left to that class.
            if (CustomProperties == null) CustomProperties = new CustomProperties();
            foreach (KeyValuePair<String, object> pair in dico)
            {
                CustomProperties.Add(pair.Key, pair.Value);
            }
        }

        public void AddCustomProperty(String key, object value)
        {
            if (CustomProperties == null) CustomProperties = new CustomProperties();
            CustomProperties.Add(key, value);
        }
    }
}
