/*
 * Lists the string identifiers that tutorial steps use to find interface targets: buttons, lists,
 * tabs and a few cID_ entries. Most values follow a screen_kind_target pattern, with btn, list or
 * listbtn as the kind. Constant names often differ from their values, so read each value rather
 * than inferring it from the name. Each value is const and is copied into the callers' compiled
 * code, so any scene or prefab object carrying the name must change together with it.
 */
namespace UserInterface.Config
{
    /**
	 * This registry is used by other teams to have secured names/identifier for GameObjects, 
	 * Prefabs and Scene that are crucial when triggering the tutorial. Does Not Change
	 */
    public class TutorialTargetRegistry
    {
        /// <summary>
        /// This is the only value here with a tutorial_ prefix; the rest start with a screen or
        /// area name or with cID_.
        /// </summary>
        public const string CLICK_ANYWHERE = "tutorial_click_anywhere";
        /// <summary>
        /// Adventure missions are a list target here, while the world map missions below use
        /// listbtn.
        /// </summary>
        public const string ADVENTURE_LIST_MISSION = "adventure_list_mission";
        public const string GACHA_LIST_GACHA = "gacha_list_gacha";
        public const string GACHA_LIST_TAB = "gacha_list_tab";
        public const string GACHA_BTN_PURCHASE = "gacha_btn_purchase";
        /// <summary>
        /// This is a second purchase button identifier, separate from gacha_btn_purchase.
        /// </summary>
        public const string GACHA_BTN_PURCHASE_SECOND = "gacha_btn_purchase_second";
        public const string GACHA_BTN_CLOSE = "gacha_btn_close";
        public const string FUSION_MATERIAL_LIST = "fusion_list_material";
        public const string FUSION_BTN_COMBINATION = "fusion_btn_combination";
        public const string FUSION_CHAMPION_PORTRAIT_REQUIRED = "fusion_champion_portrait_required";
        /// <summary>
        /// This is distinct from MAIN_LIST_TABS, whose value is main_list_tabs.
        /// </summary>
        public const string MAIN_GUIDANCE_LIST_TABS = "main_guidance_list_tabs";
        public const string MAIN_BTN_SHOP = "main_btn_shop";
        public const string MAIN_BTN_CHAMPIONS = "main_btn_champions";
        public const string MAIN_BTN_GACHA = "main_btn_gacha";
        public const string MAIN_BTN_SOLO = "main_btn_solo";
        public const string MAIN_BTN_CHALLENGE = "main_btn_challenge";
        public const string MAIN_LIST_TABS = "main_list_tabs";
        public const string SOLOMODES_BTN_ADVENTURE = "solomodes_btn_adventure";
        public const string SOLOMODES_BTN_BOSS = "solomodes_btn_boss";
        public const string SOLOMODES_BTN_TRIAL = "solomodes_btn_trial";
        public const string MOBAMODES_BTN_ARENA = "mobamodes_btn_arena";
        public const string DUNGEON_LIST_DUNGEON = "dungeon_list_dungeon";
        public const string DUNGEON_LIST_MISSION = "dungeon_list_mission";
        public const string ARENA_LIST_OPPONENT = "arena_list_opponent";
        public const string ARENA_LIST_TABS = "arena_list_tabs";
        public const string ARENA_LIST_SUBTABS = "arena_list_subtabs";
        public const string ARENA_BTN_DEFENSE = "arena_btn_defense";
        /// <summary>
        /// The STATS part of these constant names is absent from their values, which read
        /// champion_btn_powerup and champion_btn_evolve.
        /// </summary>
        public const string CHAMPION_STATS_BTN_POWERUP = "champion_btn_powerup";
        public const string CHAMPION_STATS_BTN_EVOLVE = "champion_btn_evolve";
        public const string CHAMPION_GEAR_LIST_GEARINVENTORY = "champion_gear_list_gearinventory";
        public const string CHAMPION_GEAR_BTN_GEARTYPE = "champion_gear_btn_geartype";
        public const string CHAMPION_GEAR_LIST_GEARTYPE = "champion_gear_list_geartype";
        public const string CHAMPION_GEAR_BTN_EQUIP = "champion_gear_btn_equip";
        public const string CHAMPION_GEAR_LIST_GEARPIECE = "champion_gear_list_gearpiece";
        /// <summary>
        /// Equipped gear and inventory gear each get their own power-up identifier.
        /// </summary>
        public const string CHAMPION_EQUIPPED_GEAR_BTN_POWERUP = "champion_equipped_gear_btn_powerup";
        public const string CHAMPION_INVENTORY_GEAR_BTN_POWERUP = "champion_inventory_gear_btn_powerup";
        /// <summary>
        /// This differs from CHAMPION_TAB_AWAKEN: the awaken button is champion_awaken_btn_awaken,
        /// and the tab is champion_btn_awaken.
        /// </summary>
        public const string CHAMPION_AWAKEN_BTN_AWAKEN = "champion_awaken_btn_awaken";
        /// <summary>
        /// Tab constants use btn in their values, so tabs and buttons share one naming form here.
        /// </summary>
        public const string CHAMPION_TAB_GEAR = "champion_btn_gear";
        public const string CHAMPION_TAB_STATS = "champion_btn_stats";
        public const string CHAMPION_TAB_AWAKEN = "champion_btn_awaken";
        public const string CHAMPION_TAB_OUTFITS = "champion_btn_outfits";
        public const string CHAMPION_LIST_CHAMPION = "champion_list_champion";
        public const string CHAMPION_BTN_COLLECTION = "champion_btn_collection";
        public const string DEFEAT_BTN_LINK = "defeat_btn_link";
        public const string DEFEAT_BTN_MAIN = "defeat_btn_main";
        public const string FREEMIUM_BTN_BACK = "freemium_btn_back";
        public const string FREEMIUM_BTN_HOME = "freemium_btn_home";
        /// <summary>
        /// These two values are camelCase, gearPowerUp and powerUp, unlike the lowercase gear names
        /// above.
        /// </summary>
        public const string GEARPOWERUP_LIST_GEAR = "gearPowerUp_list_gear";
        public const string GEARPOWERUP_BTN_POWERUP = "gearPowerUp_btn_powerUp";
        public const string GUILD_BTN_CHECKIN = "guild_btn_checkin";
        /// <summary>
        /// sendGift keeps a capital G in its value.
        /// </summary>
        public const string GUILD_BTN_SENDGIFT = "guild_btn_sendGift";
        public const string GUILD_LIST_TABS = "guild_list_tabs";
        /// <summary>
        /// Joining and creating from a menu have their own identifiers, apart from the plain guild
        /// join button.
        /// </summary>
        public const string GUILD_JOIN_BUTTON_MENU = "guild_join_button_menu";
        public const string GUILD_CREATE_BUTTON_MENU = "guild_create_button_menu";
        public const string GUILD_JOIN_BUTTON = "guild_join_button";
        public const string RIVALS_LIST_RIVALS = "rivals_list_rivals";
        public const string SOCIAL_LIST_TABS = "social_list_tabs";
        public const string TEAMSELECTION_BTN_BATTLE = "teamselection_btn_battle";
        /// <summary>
        /// Team selection has separate lists for champions, friends and the team, plus battle, help
        /// and friend buttons.
        /// </summary>
        public const string TEAMSELECTION_LIST_CHAMPIONS = "teamselection_list_champions";
        public const string TEAMSELECTION_LIST_FRIENDS = "teamselection_list_friends";
        public const string TEAMSELECTION_LIST_TEAM = "teamselection_list_team";
        public const string TEAMSELECTION_BTN_HELP = "teamselection_btn_help";
        public const string TEAMSELECTION_BTN_FRIEND = "teamselection_btn_friend";
        public const string TOWER_LIST_SCENARIO = "tower_list_scenario";
        public const string TOWER_LIST_MISSION = "tower_list_mission";
        public const string TOWER_BTN_DIFFICULTY = "tower_btn_difficulty";
        public const string HELP_BTN_CLOSE = "help_btn_close";
        /// <summary>
        /// The world map scenario and mission values use the listbtn kind, as do the challenge
        /// quest entries below.
        /// </summary>
        public const string WORLDMAP_LIST_SCENARIO = "worldmap_listbtn_scenario";
        public const string WORLDMAP_LIST_MISSION = "worldmap_listbtn_mission";
        public const string WORLDMAP_BTN_DIFFICULTY = "worldmap_btn_difficulty";
        public const string WORLDMAP_BTN_BATTLE = "worldmap_btn_battle";
        /// <summary>
        /// The quest part of the constant names is absent from the values, which end in start and
        /// claim.
        /// </summary>
        public const string CHALLENGE_LIST_QUEST_START = "challenge_listbtn_start";
        public const string CHALLENGE_LIST_QUEST_CLAIM = "challenge_listbtn_claim";
        public const string CHALLENGE_LIST_TABS = "challenge_list_tabs";
        /// <summary>
        /// The victory and defeat screens each expose two buttons: main menu, plus report or link.
        /// </summary>
        public const string VICTORY_BTN_MAINMENU = "victory_btn_mainmenu";
        public const string VICTORY_BTN_REPORT = "victory_btn_report";
        public const string POWERUP_LIST_CHAMPIONS = "powerup_list_champions";
        public const string POWERUP_BTN_POWERUP = "powerup_btn_powerup";
        /// <summary>
        /// genericAlert is camelCase in the value.
        /// </summary>
        public const string GENERICALERT_BTN_CONFIRM = "genericAlert_btn_confirm";
        public const string SHOP_LIST_TAB = "shop_list_tab";
        public const string SHOP_BTN_PURCHASE = "shop_btn_purchase";
        public const string COOP_BTN_BOSS_INFO = "coop_btn_boss_info";
        /// <summary>
        /// The three roadmap targets are the first milestone, the milestone list and the popup
        /// close button.
        /// </summary>
        public const string ROADMAP_FIRST_MILESTONE = "roadmap_first_milestone";
        public const string ROADMAP_LIST_MILESTONES = "roadmap_list_milestones";
        public const string ROADMAP_POPUP_BTN_CLOSE = "roadmap_popup_btn_close";
        public const string SETTING_LIST_SOCIAL_ITEMS = "setting_list_social_items";
        /// <summary>
        /// There are fourteen HUD targets, all with the hud_ prefix; autoMode is camelCase in its
        /// value.
        /// </summary>
        public const string HUD_BTN_MOVE = "hud_btn_move";
        public const string HUD_BTN_ATTACK = "hud_btn_attack";
        public const string HUD_BTN_SKILL1 = "hud_btn_skill1";
        public const string HUD_BTN_SKILL2 = "hud_btn_skill2";
        public const string HUD_BTN_SKILL3 = "hud_btn_skill3";
        public const string HUD_BTN_SKILL5 = "hud_btn_skill5";
        public const string HUD_BTN_REVIVE = "hud_btn_revive";
        public const string HUD_BTN_PAUSE = "hud_btn_pause";
        public const string HUD_BTN_TACTICAL = "hud_btn_tactical";
        public const string HUD_BTN_AUTOMODE = "hud_btn_autoMode";
        public const string HUD_BTN_SLOW = "hud_btn_slow";
        public const string HUD_LIST_CHAMPION = "hud_list_champion";
        public const string HUD_BTN_CHAT = "hud_btn_chat";
        public const string HUD_BTN_POTION = "hud_btn_potion";

        /// <summary>
        /// Each cID_ value starts with a mixed-case prefix, and only the dungeon preset entry
        /// carries a kind, list.
        /// </summary>
        public const string CID_CHAMPION_GEAR_EMPTY_SLOT = "cID_champion_gear_empty_slot";
        public const string CID_CHAMPION_GEAR_EMPTY_SLOT_WITH_GEAR = "cID_champion_gear_empty_slot_with_gear";
        public const string CID_CHAMPION_GEAR_LOWEST_UPGRADE = "cID_champion_gear_lowest_upgrade";
        /// <summary>
        /// The value joins gearset into one word, while the constant splits it as GEAR_SET.
        /// </summary>
        public const string CID_CHAMPION_GEAR_MISSING_GEAR_SET = "cID_champion_gear_missing_gearset";
        public const string CID_CHAMPION_FIRST_PLAYABLE = "cID_champion_first_playable";
        public const string CID_DUNGEON_LIST_PRESET = "cID_dungeon_list_preset";
    }
}
