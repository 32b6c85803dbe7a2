/*
 * Holds the audio label strings that the interface refers to by name, grouped as snapshots, music
 * cues, interface and moba sound effects, a reverb zone, and deprecated entries. The class has no
 * access modifier, so it is internal and only code in its own assembly can read these constants.
 * Several constants share or swap values with others, so choose a label by its string value rather
 * than by its constant name.
 */
namespace UserInterface.Config
{
    class SoundLabels
    {
        // snapshots
        public const string SNAPSHOT_MAINMENU = "MAIN_MENU_DEFAULT";
        /// <summary>
        /// Snapshot values are uppercase, unlike the lowercase music and sfx labels below, so they
        /// must be matched with that casing.
        /// </summary>
        public const string SNAPSHOT_SOCIALHUB = "SOCIALHUB_NAVIGATION";
        public const string SNAPSHOT_PAUSEMENU = "PAUSE_MENU";
        /// <summary>
        /// The end-game snapshot value begins with MENU_, while its constant begins with SNAPSHOT_.
        /// </summary>
        public const string SNAPSHOT_END_GAME = "MENU_END_GAME";
        public const string SNAPSHOT_REWARDS = "REWARDS";
        public const string SNAPSHOT_LOADING = "LOADING";

        // music
        public const string MUSIC_SOCIALHUB = "m_mainmenu_hub"; // m_mainmenu_splash and m_mainmenu_solo are deprecated; kept here for safety
        /// <summary>
        /// Guild war has three ui hub cues (idle, war and declare), and each is its own label.
        /// </summary>
        public const string MUSIC_GUILDWAR_IDLE = "m_ui_hub_guildwar_idle";
        public const string MUSIC_GUILDWAR_WAR = "m_ui_hub_guildwar_war";
        /// <summary>
        /// This differs from MUSIC_GUILDWAR_WAR by prefix, m_hub_ here against m_ui_hub_ there, so
        /// the two constants name different cues.
        /// </summary>
        public const string MUSIC_HUB_GUILDWAR_WAR = "m_hub_guildwar_war";
        public const string MUSIC_GUILDWAR_DECLARE = "m_ui_hub_guildwar_declare";
        /// <summary>
        /// Moba music covers the menu, character select, match results and tower and core events;
        /// the core constants use inhibitor in their values.
        /// </summary>
        public const string MUSIC_MOBA = "m_menu_pvp";
        public const string MUSIC_VICTORY = "m_ui_victory";
        public const string MUSIC_DEFEAT = "m_ui_defeat";
        public const string MUSIC_GACHA = "m_ui_gacha";
        public const string MUSIC_MAINMENU_SPLASH = "m_mainmenu_splash";
        public const string MUSIC_MOBA_CHARACTER_SELECT = "m_ui_moba_character_select";
        public const string MUSIC_MOBA_WIN = "m_ui_moba_match_win";
        public const string MUSIC_MOBA_LOSE = "m_ui_moba_match_lose";
        /// <summary>
        /// Tower and core cues come in negative and positive variants, split by which team lost the
        /// structure.
        /// </summary>
        public const string MUSIC_MOBA_PLAYER_TEAM_TOWER_DESTROYED = "m_ui_moba_tower_destroyed_negative";
        public const string MUSIC_MOBA_ENEMY_TEAM_TOWER_DESTROYED = "m_ui_moba_tower_destroyed_positive";
        public const string MUSIC_MOBA_PLAYER_TEAM_CORE_DESTROYED = "m_ui_moba_inhibitor_destroyed_negative";
        public const string MUSIC_MOBA_ENEMY_TEAM_CORE_DESTROYED = "m_ui_moba_inhibitor_destroyed_positive";
        /// <summary>
        /// This is the only music value here that ends in _stinger.
        /// </summary>
        public const string MUSIC_VS_SINGLEPLAYER = "m_ui_vs_singleplayer_stinger";
        public const string MUSIC_ADVENTURE = "m_ui_adventure_mode";
        public const string MUSIC_DIALOG_DEBRIEF = "m_dialog_debrief1";
        public const string MUSIC_VICTORY_ENCOUNTER = "m_cin_victory_anim";
        public const string MUSIC_CREDITS = "m_credits";
        public const string MUSIC_TRAINING_SUCCESS = "m_ui_train_success";

        // sfx
        public const string SFX_BACK = "sfx_ui_back";
        public const string SFX_CONFIRM = "sfx_ui_confirm";
        public const string SFX_PURCHASE = "sfx_ui_button_purchase";
        public const string SFX_SPECIAL_ACTION = "sfx_ui_button_special";
        public const string SFX_MOVE = "sfx_ui_move";
        public const string SFX_ITEM_SELECT = "sfx_ui_item_select";
        public const string SFX_ITEM_DESELECT = "sfx_ui_item_deselect";
        public const string SFX_SLAB_EXTENDED = "sfx_ui_slab_extended";
        public const string SFX_SLAB_REDUCED = "sfx_ui_slab_reduced";
        public const string SFX_GENERIC_FRAME = "sfx_ui_generic_frame";
        /// <summary>
        /// The value spells pop-up with a hyphen.
        /// </summary>
        public const string SFX_GENERIC_POPUP = "sfx_ui_pop-up_opening";
        public const string SFX_GENERIC_TAB = "sfx_ui_tabs";
        public const string SFX_UI_REWARDS_ANIM = "sfx_ui_rewards_anim";
        /// <summary>
        /// The value keeps an uppercase XP inside an otherwise lowercase label.
        /// </summary>
        public const string SFX_XP_INCREASE = "sfx_ui_hero_XP_increase";

        /// <summary>
        /// SFX_BATTLE_START and SFX_BATTLE are separate labels; DEPRECATED_SFX_START_BATTLE below
        /// repeats this one's value.
        /// </summary>
        public const string SFX_BATTLE_START = "sfx_ui_battle_start";
        public const string SFX_BATTLE = "sfx_ui_battle";
        public const string SFX_HUD_OBJECTIVE = "sfx_ui_gameplay_objective";
        public const string SFX_HUD_OBJECTIVE_FAIL = "sfx_ui_gameplay_objective_fail";
        /// <summary>
        /// This is a different label from SFX_CONFIRM's sfx_ui_confirm, despite the similar name.
        /// </summary>
        public const string SFX_GENERAL_CONFIRM = "sfx_ui_general_button_confirm";
        public const string SFX_GEAR_EQUIP = "sfx_ui_gear_equip";
        public const string SFX_GEAR_REMOVE = "sfx_ui_gear_remove";
        /// <summary>
        /// This value names a looping cue, like SFX_DANGER's sfx_hero_danger_loop.
        /// </summary>
        public const string SFX_GEAR_POWERUP_LOOP = "sfx_ui_gear-upgrade_loop";
        public const string SFX_GEAR_POWERUP_SUCCESS = "sfx_ui_gear-upgrade_success";
        public const string SFX_GEAR_POWERUP_FAIL = "sfx_ui_gear-upgrade_fail";
        public const string SFX_GEAR_POWERUP_BR_UP = "sfx_ui_gear-upgrade_BR-up";
        /// <summary>
        /// Unlike most interface effects, this value has no sfx_ui_ part.
        /// </summary>
        public const string SFX_HEALTH_POTION_USE = "sfx_potion_use";
        public const string SFX_MISSION_COMPLETE = "sfx_ui_mission_completed";
        public const string SFX_PUSH_NOTIFICATION = "sfx_push_notification";
        /// <summary>
        /// There are eight social hub tap labels, one per hub destination, and all are sfx_ui_tap_
        /// values.
        /// </summary>
        public const string SFX_SOCIALHUB_MISSION_TAP = "sfx_ui_tap_missions";
        public const string SFX_SOCIALHUB_ADVENTURE_TAP = "sfx_ui_tap_adventure";
        public const string SFX_SOCIALHUB_BATTLEFIELD_TAP = "sfx_ui_tap_battlefield";
        public const string SFX_SOCIALHUB_BLITZ_TAP = "sfx_ui_tap_blitz";
        public const string SFX_SOCIALHUB_BOSSRAIDS_TAP = "sfx_ui_tap_boss_raids";
        public const string SFX_SOCIALHUB_CHAMPIONS_TAP = "sfx_ui_tap_champions";
        public const string SFX_SOCIALHUB_SHOP_TAP = "sfx_ui_tap_shop";
        public const string SFX_SOCIALHUB_SUMMON_TAP = "sfx_ui_tap_summons";
        public const string SFX_SELECT_SCENARIO = "sfx_ui_change_map";
        public const string SFX_SELECT_MODE = "sfx_ui_game_mode_select";
        public const string SFX_SKILL_RELOADED = "sfx_ui_skill_reloaded";
        /// <summary>
        /// Player, champion and skill level-ups each have their own label.
        /// </summary>
        public const string SFX_LEVELUP_PLAYER = "sfx_ui_level-up_splash";
        public const string SFX_LEVELUP_CHAMPION = "sfx_ui_hero_level_up";
        public const string SFX_LEVELUP_SKILL = "sfx_ui_skill_level_increased";
        public const string SFX_CLAIM_REWARD = "sfx_ui_button_claim_reward";
        public const string SFX_CHAMPION_ASCENDING = "sfx_ui_hero_ascending";
        public const string SFX_ADD_STAR = "sfx_ui_gain-star";
        public const string SFX_DANGER = "sfx_hero_danger_loop";
        /// <summary>
        /// There are three gacha animation steps, numbered like the three summon clips in
        /// AnimationClips.
        /// </summary>
        public const string SFX_GACHA_ANIM_STEP1 = "sfx_gacha_anim_step_1";
        public const string SFX_GACHA_ANIM_STEP2 = "sfx_gacha_anim_step_2";
        public const string SFX_GACHA_ANIM_STEP3 = "sfx_gacha_anim_step_3";
        /// <summary>
        /// Despite the SFX_ name, the value carries the m_ prefix that the music labels use.
        /// </summary>
        public const string SFX_CHAMPION_PROMOTE = "m_ui_champion_promote";
        public const string SFX_VICTORY_WING = "sfx_ui_victory_wings";
        public const string SFX_TEXT_SCROLL = "sfx_ui_text_scroll";
        public const string SFX_UI_SUMMON_STARS = "sfx_ui_summon_stars";
        public const string SFX_ADVENTURE_CHEST_OPEN = "sfx_ingame_chest_open";
        public const string SFX_UI_NEW_BOARD_UNLOCKED = "sfx_ui_new_board_unlocked";
        /// <summary>
        /// Both fusion labels contain a capital F, and this one also contains a hyphen.
        /// </summary>
        public const string SFX_UI_FUSION_CHAMPION_SELECT = "sfx_ui_Fusion_Champion-select";
        public const string SFX_UI_FUSION_CHAMPION_ANIMATION = "sfx_ui_Fusion_anim";
        /// <summary>
        /// The constant is named for a guardian animation, but its value is sfx_skills_upgrade.
        /// </summary>
        public const string SFX_UI_GUARDIAN_ANIMATION = "sfx_skills_upgrade";
        public const string SFX_UI_DECLARE_WAR_ANIM = "sfx_ui_declare_war_anim";
        /// <summary>
        /// This is separate from SFX_ADVENTURE_CHEST_OPEN, whose value is sfx_ingame_chest_open.
        /// </summary>
        public const string SFX_CHEST_OPEN = "sfx_chest_open";
        public const string SFX_USER_JOINED = "sfx_ui_online_player_connect";

        // moba sfx
        public const string SFX_MATCH_FOUND = "sfx_ui_match_found";
        public const string SFX_MOBA_COUNTDOWN = "sfx_moba_preparing_countdown";
        /// <summary>
        /// Three reload cues, numbered 1 to 3, each have their own value.
        /// </summary>
        public const string SFX_MOBA_SKILL_RELOADED_1 = "sfx_moba_reloaded_skill_1";
        public const string SFX_MOBA_SKILL_RELOADED_2 = "sfx_moba_reloaded_skill_2";
        public const string SFX_MOBA_SKILL_RELOADED_3 = "sfx_moba_reloaded_skill_3";
        public const string SFX_MOBA_SCORING_ALLY = "sfx_moba_scoring_ally";
        public const string SFX_MOBA_SCORING_ENEMY = "sfx_moba_scoring_ennemy";
        public const string SFX_MOBA_BOSS_KILLED = "sfx_moba_boss_killed";
        public const string SFX_MOBA_PING_ATTACK = "sfx_ui_ping_attack";
        public const string SFX_MOBA_PING_DEFEND = "sfx_ui_ping_defend";
        public const string SFX_MOBA_PING_GROUP_UP = "sfx_ui_ping_group_up";
        /// <summary>
        /// Names and values cross here: PING_BUTTON holds sfx_ui_ping_minimap, and PING_MINIMAP
        /// holds sfx_ui_ping_minimap_select.
        /// </summary>
        public const string SFX_MOBA_PING_BUTTON = "sfx_ui_ping_minimap";
        public const string SFX_MOBA_PING_MINIMAP = "sfx_ui_ping_minimap_select";

        // reverb zones
        public const string RV_MENU = "menu";

        // deprecated SFX:
        public const string DEPRECATED_SFX_SELECT_CHAMPION = "sfx_ui_select_hero";
        /// <summary>
        /// This holds the same string as SFX_BATTLE_START, so both constants name one label.
        /// </summary>
        public const string DEPRECATED_SFX_START_BATTLE = "sfx_ui_battle_start";

        // deprecated music:
        public const string DEPRECATED_MUSIC_MAINMENU = "m_mainmenu_solo";
    }
}
