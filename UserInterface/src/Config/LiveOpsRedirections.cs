/*
 * Defines the words used in live-ops redirection commands: a separator character, command keywords
 * such as goto, iap, pointcut and survey, and the menu targets a redirection can name. Every
 * member is const, so each value is compiled into the code that uses it. Changing a value means
 * rebuilding those callers, and any stored command that still holds the old text will no longer
 * equal the constant.
 */
namespace UserInterface.Config
{
    public class LiveOpsRedirections
    {
        // Separator
        public const char SEPARATOR = ':';

        // Commands
        public const string REDIRECTION = "goto";
        /// <summary>
        /// Like goto, these three values are plain lowercase keywords without the menu_ prefix.
        /// </summary>
        public const string IAP_PURCHASE = "iap";
        public const string POINTCUT_TRIGGER = "pointcut";
        public const string SURVEY = "survey";
        /// <summary>
        /// Every menu target value begins with menu_, and the casing varies (menu_soloModes,
        /// menu_guildWar), so copy a value exactly and never rebuild it from its constant's name.
        /// </summary>
        public const string MENU_ACHIEVEMENTS = "menu_achievements";
        public const string MENU_ADVENTURE = "menu_adventure";
        public const string MENU_ARENA = "menu_arena";
        public const string MENU_CHAMPIONS = "menu_champions";
        public const string MENU_CHAMPIONS_AWAKEN = "menu_champions_awaken";
        public const string MENU_CHAMPIONS_GEAR = "menu_champions_gear";
        public const string MENU_CHAMPIONS_OUTFITS = "menu_champions_outfits";
        public const string MENU_CHAMPIONS_RATING = "menu_champions_rating";
        public const string MENU_CHAMPIONS_SKILLS = "menu_champions_skills";
        public const string MENU_COLLECTION_BOOK = "menu_collection_book";
        public const string MENU_COLLECTION_OUTFITS = "menu_collection_outfits";
        /// <summary>
        /// The value adds _main, which the constant name leaves out.
        /// </summary>
        public const string MENU_COOP = "menu_coop_main";
        public const string MENU_DAILIES = "menu_dailies";
        public const string MENU_EVENTBINGO = "menu_event_bingo";
        public const string MENU_DUNGON = "menu_dungeon";
        public const string MENU_DUNGEON_CHAMPION = "menu_dungeon_champion";
        public const string MENU_ELIXIR_FUSION = "menu_elixir_fusion";
        public const string MENU_GACHA = "menu_gacha";
        public const string MENU_GACHA_EXOTIC = "menu_gacha_exotic";
        public const string MENU_GACHA_SHARDS = "menu_gacha_shards";
        /// <summary>
        /// The value is menu_fusion, with no gacha part, unlike the other MENU_GACHA constants.
        /// </summary>
        public const string MENU_GACHA_FUSION = "menu_fusion";
        public const string MENU_INBOX = "menu_inbox";
        public const string MENU_MISSIONS = "menu_missions";
        public const string MENU_MAIN = "menu_main";
        /// <summary>
        /// There are two moba targets, mode selection and the lobby, and both are camelCase after
        /// menu_.
        /// </summary>
        public const string MENU_MOBAMODES = "menu_mobaModeSelection";
        public const string MENU_MOBA_LOBBY = "menu_mobaLobby";
        public const string MENU_NEWS = "menu_news";
        public const string MENU_NEWS_CURRENCY_EVENT = "menu_news_currencyEvent";
        public const string MENU_PLAYER_GUIDE = "menu_playerguide";
        public const string MENU_POWERUP = "menu_powerup";
        public const string MENU_PROMOTE = "menu_promote";
        public const string MENU_RIVALS = "menu_rivals";
        public const string MENU_SHOP = "menu_shop";
        public const string MENU_SHOP_BLACKMARKET = "menu_shop_blackmarket";
        public const string MENU_SHOP_BUNDLES = "menu_shop_bundles";
        public const string MENU_SHOP_GUILD = "menu_shop_guild";
        public const string MENU_SHOP_OUTFITS = "menu_shop_outfits";
        public const string MENU_SOLOMODES = "menu_soloModes";
        public const string MENU_SOCIAL_RECRUIT = "menu_social_recruit";
        public const string MENU_STARTERPACK = "menu_starterPack";
        public const string MENU_TOWER = "menu_tower";
        public const string MENU_GUILDWAR = "menu_guildWar";
        public const string MENU_LEADERBOARDS = "menu_leaderboards";
        /// <summary>
        /// Cascade offers and multiple offers are separate targets with distinct values.
        /// </summary>
        public const string MENU_CASCADE_OFFER = "menu_cascade_offer";
        public const string MENU_MULTIPLE_OFFER = "menu_multiple_offer";
        public const string MENU_REDEEM_CODE = "menu_redeem_code";
    }
}
