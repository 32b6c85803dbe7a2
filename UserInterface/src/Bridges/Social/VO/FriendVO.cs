/*
 * Social item for friends and guild members that adds representative champion, gift, ranked score
 * and league image fields, each set through a write-only property. The ClanMember constructor
 * first runs the base constructor and then overlays the member's JSON data onto this same object.
 */
using Game;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendVO:SocialItemVO
    {
        /// <summary>
        /// The representative fields hold false or null until their setters are called.
        /// </summary>
        private bool mIsRepUnavailable = false;
        private bool mIsRepChampionLoaded = false;
        private ChampionVO mRepChampion = null;
        private bool mIsValidRep = false;
        
        public bool IsRepUnavailable
        {
            set { mIsRepUnavailable = value; }
        }

        public bool IsRepChampionLoaded
        {
            set { mIsRepChampionLoaded = value; }
        }
        
        public ChampionVO RepChampion
        {
            set { mRepChampion = value; }
        }
        
        public bool IsValidRep
        {
            set { mIsValidRep = value; }
        }
        
        public FriendVO()
        {

        }

        public FriendVO(SocialDataObject connection) : base(connection)
        {

        }

        public FriendVO(ClanMember rawData)
            : base(rawData)
        {
            // Json.NET sets each property named in the JSON on this instance, so JSON values
            // replace whatever the base constructor assigned to the same members.
            JsonConvert.PopulateObject(rawData.Data, this);
        }

        private bool mSentGift = false;

        public bool SentGift
        {
            set { mSentGift = value; }
        }

        #region ranked data

        /// <summary>
        /// No score until one is given, as the game's SocialDataObject starts its ArenaScore and MobaScore.
        /// </summary>
        private static readonly int? DEFAULT_ARENA_RATING = null;
        /// <summary>
        /// Null means no MOBA score, as with the arena rating above.
        /// </summary>
        private static readonly int? DEFAULT_MOBA_RATING = null;

        /// <summary>
        /// Stays null until ArenaScore is set, for example by the JSON of a clan member.
        /// </summary>
        private int? mArenaScore = DEFAULT_ARENA_RATING;

        public int? ArenaScore
        {
            set { mArenaScore = value; }
        }

        private int? mMobaScore = DEFAULT_MOBA_RATING;

        public int? MobaScore
        {
            set { mMobaScore = value; }
        }
        
        #endregion

        #region moba


        private string mMobaLeagueImagePath;
        public string MobaLeagueImagePath
        {
            set { mMobaLeagueImagePath = value; }
        }

        #endregion
    }
}
