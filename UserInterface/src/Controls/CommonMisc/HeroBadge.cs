using Game;
using Ixtarex.Engine;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// A hero's badge: its portrait with its rank (stars) and cultivation (fusion) levels.
    /// </summary>
    public class HeroBadge : ChampionPortraitBase
    {
        /// <summary>
        /// The levels the badge shows; null while it shows no hero.
        /// </summary>
        public HeroBadgeData HeroBadgeData { get; private set; }

        /// <summary>
        /// Whether touches go through the badge to what is under it.
        /// </summary>
        public bool AllowPassThrough
        {
            set { MouseEnabled = !value; }
        }

        /// <summary>
        /// The badge shows that hero (none for null) at those levels (-1: the hero's own), its
        /// portrait loaded in the background or not.
        /// </summary>
        public void InitHeroBadge(ChampionVO champion, int rankLevel, int cultivationLevel, bool asyncLoading)
        {
            AsyncPortraitLoading = asyncLoading;
            HeroBadgeData = champion == null ? null : new HeroBadgeData
            {
                RankLevel = rankLevel >= 0 ? rankLevel : champion.DisplayStar,
                CultivationLevel = cultivationLevel >= 0 ? cultivationLevel : champion.fusionLevel
            };
            ChampionVO = champion;
        }

        /// <summary>
        /// The badge shows the hero's details again: these levels (the badge's own when null), with
        /// its level and its rank shown or not.
        /// </summary>
        public void UpdateBadgeDetail(ChampionVO champion, HeroBadgeData data, bool showLevel, bool showRank)
        {
            if (data != null)
                HeroBadgeData = data;
            GetChildByName<TextBase>("tf_level")?.SetVisible(showLevel);
            GetChildByName<Ixtarex.Engine.UI.Flash.Display.Sprite>("mc_rank")?.SetVisible(showRank);
            ChampionVO = champion;
        }

        /// <summary>
        /// The level a hero of that rank reaches with that experience: from the first, each level
        /// its experience covers, up to the cultivation level's cap (none at 0).
        /// </summary>
        public static int CalculateHeroLevel(int xp, int rankLevel, int cultivationLevel)
        {
            MetaComponent meta = GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);
            int level = 1;
            int needed;
            while (meta != null && (cultivationLevel <= 0 || level < cultivationLevel) && (needed = meta.GetHeroXpToNextLevel(rankLevel, level)) > 0 && xp >= needed)
            {
                xp -= needed;
                level++;
            }
            return level;
        }
    }

    /// <summary>
    /// The levels a hero badge shows.
    /// </summary>
    public class HeroBadgeData
    {
        public int RankLevel { get; set; }

        public int CultivationLevel { get; set; }
    }
}
