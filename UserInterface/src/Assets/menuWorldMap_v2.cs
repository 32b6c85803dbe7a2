/*
 * Eighty-one public static string fields, each set to "menuWorldMap_v2." followed by its own name,
 * with the class name's underscore kept in the prefix. Entries fall into families that share a
 * stem and differ by suffix: numbered series, on/off and locked/unlocked pairs, and a set of popup
 * images. All fields are sorted alphabetically by name, so each family sits together and a new
 * field belongs beside its siblings.
 */
namespace UserInterface.Assets
{
    public class menuWorldMap_v2
    {

        /// <summary>
        /// Field names mix camelCase stems such as boostButton with underscore-separated ones. Each
        /// literal copies its field's casing letter for letter, because the text after the dot is
        /// the field name unchanged.
        /// </summary>
        public static string boostButton = "menuWorldMap_v2.boostButton";
        /// <summary>
        /// The seven chapter entries use two-digit numbers 01 to 07, so sorting the names as text
        /// also sorts them by number. An eighth chapter would take map_chapter_08.
        /// </summary>
        public static string map_chapter_01 = "menuWorldMap_v2.map_chapter_01";
        public static string map_chapter_02 = "menuWorldMap_v2.map_chapter_02";
        public static string map_chapter_03 = "menuWorldMap_v2.map_chapter_03";
        public static string map_chapter_04 = "menuWorldMap_v2.map_chapter_04";
        public static string map_chapter_05 = "menuWorldMap_v2.map_chapter_05";
        public static string map_chapter_06 = "menuWorldMap_v2.map_chapter_06";
        public static string map_chapter_07 = "menuWorldMap_v2.map_chapter_07";
        /// <summary>
        /// The bare name and its _off twin form a pair, and node_base and node_blue follow the same
        /// shape. node_base also has a _completed variant, while node_boss and node_purple have no
        /// _off entry.
        /// </summary>
        public static string mobaPremiumButton = "menuWorldMap_v2.mobaPremiumButton";
        public static string mobaPremiumButton_off = "menuWorldMap_v2.mobaPremiumButton_off";
        public static string node_base = "menuWorldMap_v2.node_base";
        public static string node_base_completed = "menuWorldMap_v2.node_base_completed";
        public static string node_base_off = "menuWorldMap_v2.node_base_off";
        public static string node_blue = "menuWorldMap_v2.node_blue";
        public static string node_blue_off = "menuWorldMap_v2.node_blue_off";
        public static string node_boss = "menuWorldMap_v2.node_boss";
        /// <summary>
        /// Mission nodes run from 01 through 14 with zero padding. The padding keeps text order
        /// equal to numeric order up to 99, so node_mission_10 sorts after node_mission_09 rather
        /// than after node_mission_01.
        /// </summary>
        public static string node_mission_01 = "menuWorldMap_v2.node_mission_01";
        public static string node_mission_02 = "menuWorldMap_v2.node_mission_02";
        public static string node_mission_03 = "menuWorldMap_v2.node_mission_03";
        public static string node_mission_04 = "menuWorldMap_v2.node_mission_04";
        public static string node_mission_05 = "menuWorldMap_v2.node_mission_05";
        public static string node_mission_06 = "menuWorldMap_v2.node_mission_06";
        public static string node_mission_07 = "menuWorldMap_v2.node_mission_07";
        public static string node_mission_08 = "menuWorldMap_v2.node_mission_08";
        public static string node_mission_09 = "menuWorldMap_v2.node_mission_09";
        public static string node_mission_10 = "menuWorldMap_v2.node_mission_10";
        public static string node_mission_11 = "menuWorldMap_v2.node_mission_11";
        public static string node_mission_12 = "menuWorldMap_v2.node_mission_12";
        public static string node_mission_13 = "menuWorldMap_v2.node_mission_13";
        public static string node_mission_14 = "menuWorldMap_v2.node_mission_14";
        public static string node_purple = "menuWorldMap_v2.node_purple";
        /// <summary>
        /// Path entries come as an Off set and an On set of three each. The first of each set has
        /// no number, and the second and third carry _02 and _03. There is no _01 name, so a name
        /// built from a number must leave the suffix off for the first.
        /// </summary>
        public static string pathOff = "menuWorldMap_v2.pathOff";
        public static string pathOff_02 = "menuWorldMap_v2.pathOff_02";
        public static string pathOff_03 = "menuWorldMap_v2.pathOff_03";
        public static string pathOn = "menuWorldMap_v2.pathOn";
        public static string pathOn_02 = "menuWorldMap_v2.pathOn_02";
        public static string pathOn_03 = "menuWorldMap_v2.pathOn_03";
        /// <summary>
        /// worldmap_bg_champion_separators sorts directly after worldmap_bg_champion because a name
        /// that is a prefix of another comes first in alphabetical order.
        /// </summary>
        public static string worldmap_bg_champion = "menuWorldMap_v2.worldmap_bg_champion";
        public static string worldmap_bg_champion_separators = "menuWorldMap_v2.worldmap_bg_champion_separators";
        public static string worldmap_bg_popup = "menuWorldMap_v2.worldmap_bg_popup";
        public static string worldmap_bg_popup_extended = "menuWorldMap_v2.worldmap_bg_popup_extended";
        /// <summary>
        /// Thirteen popup image entries share the worldmap_bg_popup_img_ stem and differ only in
        /// their last camelCase word. Each literal must match its field name exactly, including its
        /// existing spelling, since nothing in the class derives one from the other.
        /// </summary>
        public static string worldmap_bg_popup_img_ancientTemple = "menuWorldMap_v2.worldmap_bg_popup_img_ancientTemple";
        public static string worldmap_bg_popup_img_asynch = "menuWorldMap_v2.worldmap_bg_popup_img_asynch";
        public static string worldmap_bg_popup_img_blitzColeseum = "menuWorldMap_v2.worldmap_bg_popup_img_blitzColeseum";
        public static string worldmap_bg_popup_img_bullDemon = "menuWorldMap_v2.worldmap_bg_popup_img_bullDemon";
        public static string worldmap_bg_popup_img_championEvent = "menuWorldMap_v2.worldmap_bg_popup_img_championEvent";
        public static string worldmap_bg_popup_img_coralKingdom = "menuWorldMap_v2.worldmap_bg_popup_img_coralKingdom";
        public static string worldmap_bg_popup_img_cyberSpider = "menuWorldMap_v2.worldmap_bg_popup_img_cyberSpider";
        public static string worldmap_bg_popup_img_dragonSanctuary = "menuWorldMap_v2.worldmap_bg_popup_img_dragonSanctuary";
        public static string worldmap_bg_popup_img_elderDrake = "menuWorldMap_v2.worldmap_bg_popup_img_elderDrake";
        public static string worldmap_bg_popup_img_junkYard = "menuWorldMap_v2.worldmap_bg_popup_img_junkYard";
        public static string worldmap_bg_popup_img_leviathanHunt = "menuWorldMap_v2.worldmap_bg_popup_img_leviathanHunt";
        public static string worldmap_bg_popup_img_mobaMission = "menuWorldMap_v2.worldmap_bg_popup_img_mobaMission";
        public static string worldmap_bg_popup_img_xinkashiSkyway = "menuWorldMap_v2.worldmap_bg_popup_img_xinkashiSkyway";
        public static string worldmap_bg_popup_titleBg = "menuWorldMap_v2.worldmap_bg_popup_titleBg";
        public static string worldmap_btn_blitz = "menuWorldMap_v2.worldmap_btn_blitz";
        public static string worldmap_btn_close = "menuWorldMap_v2.worldmap_btn_close";
        /// <summary>
        /// The four difficulty buttons appear as easy, hard, nightmare, normal. This is
        /// alphabetical order, not the order the words suggest, because the file sorts by name
        /// throughout.
        /// </summary>
        public static string worldmap_btn_difficulty_easy = "menuWorldMap_v2.worldmap_btn_difficulty_easy";
        public static string worldmap_btn_difficulty_hard = "menuWorldMap_v2.worldmap_btn_difficulty_hard";
        public static string worldmap_btn_difficulty_nightmare = "menuWorldMap_v2.worldmap_btn_difficulty_nightmare";
        public static string worldmap_btn_difficulty_normal = "menuWorldMap_v2.worldmap_btn_difficulty_normal";
        /// <summary>
        /// worldmap_btn_empty sits between the difficulty buttons and the raid button only because
        /// of alphabetical order. Its position implies no grouping.
        /// </summary>
        public static string worldmap_btn_empty = "menuWorldMap_v2.worldmap_btn_empty";
        public static string worldmap_btn_raid = "menuWorldMap_v2.worldmap_btn_raid";
        public static string worldmap_icon_boss_portrait = "menuWorldMap_v2.worldmap_icon_boss_portrait";
        public static string worldmap_icon_gameModes_locked = "menuWorldMap_v2.worldmap_icon_gameModes_locked";
        /// <summary>
        /// The node icon entries give bracer, hands, head, neck and shoulder one field each. Chest
        /// instead has a bare form plus locked and unlocked forms in sets of three.
        /// </summary>
        public static string worldmap_icon_nodes_bracer = "menuWorldMap_v2.worldmap_icon_nodes_bracer";
        public static string worldmap_icon_nodes_chest = "menuWorldMap_v2.worldmap_icon_nodes_chest";
        /// <summary>
        /// Locked and unlocked chest entries mirror each other as bare, _02 and _03. Each locked
        /// name therefore has an unlocked name that differs only in that word.
        /// </summary>
        public static string worldmap_icon_nodes_chest_locked = "menuWorldMap_v2.worldmap_icon_nodes_chest_locked";
        public static string worldmap_icon_nodes_chest_locked_02 = "menuWorldMap_v2.worldmap_icon_nodes_chest_locked_02";
        public static string worldmap_icon_nodes_chest_locked_03 = "menuWorldMap_v2.worldmap_icon_nodes_chest_locked_03";
        public static string worldmap_icon_nodes_chest_unlocked = "menuWorldMap_v2.worldmap_icon_nodes_chest_unlocked";
        public static string worldmap_icon_nodes_chest_unlocked_02 = "menuWorldMap_v2.worldmap_icon_nodes_chest_unlocked_02";
        public static string worldmap_icon_nodes_chest_unlocked_03 = "menuWorldMap_v2.worldmap_icon_nodes_chest_unlocked_03";
        public static string worldmap_icon_nodes_hands = "menuWorldMap_v2.worldmap_icon_nodes_hands";
        public static string worldmap_icon_nodes_head = "menuWorldMap_v2.worldmap_icon_nodes_head";
        public static string worldmap_icon_nodes_neck = "menuWorldMap_v2.worldmap_icon_nodes_neck";
        public static string worldmap_icon_nodes_shoulder = "menuWorldMap_v2.worldmap_icon_nodes_shoulder";
        /// <summary>
        /// worldmap_icon_tabs_locked and worldmap_icon_gameModes_locked share the _locked ending
        /// but are distinct strings, not variants of one stem.
        /// </summary>
        public static string worldmap_icon_tabs_locked = "menuWorldMap_v2.worldmap_icon_tabs_locked";
        public static string worldmap_set_separator_button = "menuWorldMap_v2.worldmap_set_separator_button";
        public static string worldmap_title_bg = "menuWorldMap_v2.worldmap_title_bg";
        public static string worldmap_title_decoration = "menuWorldMap_v2.worldmap_title_decoration";
    }
}
