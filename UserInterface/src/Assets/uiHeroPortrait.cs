/*
 * Twenty-six string fields, each holding "uiHeroPortrait." plus its own name. They form families
 * on shared stems (icon, background, element, shard and star), with suffixes marking variants.
 * Alphabetical order keeps each family together.
 */
namespace UserInterface.Assets
{
    public class uiHeroPortrait
    {

        public static string icon_portrait_powerup = "uiHeroPortrait.icon_portrait_powerup";
        public static string icon_portrait_selection = "uiHeroPortrait.icon_portrait_selection";
        /// <summary>
        /// icon_portrait_selection_02 has no _01 counterpart; the bare icon_portrait_selection
        /// stands beside it as the other member.
        /// </summary>
        public static string icon_portrait_selection_02 = "uiHeroPortrait.icon_portrait_selection_02";
        public static string portrait_bg = "uiHeroPortrait.portrait_bg";
        /// <summary>
        /// The background set has a bare entry plus awaken, awaken_glow and grey. Because
        /// awaken_glow extends awaken, it sorts directly after it.
        /// </summary>
        public static string portrait_bg_awaken = "uiHeroPortrait.portrait_bg_awaken";
        public static string portrait_bg_awaken_glow = "uiHeroPortrait.portrait_bg_awaken_glow";
        public static string portrait_bg_grey = "uiHeroPortrait.portrait_bg_grey";
        /// <summary>
        /// Element entries are a bare portrait_element plus six suffixed names: dark, fire, light,
        /// nature, neutral and water. uiThrobber's loader pairs use the same words except neutral,
        /// and add all.
        /// </summary>
        public static string portrait_element = "uiHeroPortrait.portrait_element";
        public static string portrait_element_dark = "uiHeroPortrait.portrait_element_dark";
        public static string portrait_element_fire = "uiHeroPortrait.portrait_element_fire";
        public static string portrait_element_light = "uiHeroPortrait.portrait_element_light";
        public static string portrait_element_nature = "uiHeroPortrait.portrait_element_nature";
        public static string portrait_element_neutral = "uiHeroPortrait.portrait_element_neutral";
        public static string portrait_element_water = "uiHeroPortrait.portrait_element_water";
        public static string portrait_empty = "uiHeroPortrait.portrait_empty";
        public static string portrait_gradient = "uiHeroPortrait.portrait_gradient";
        public static string portrait_locked = "uiHeroPortrait.portrait_locked";
        public static string portrait_outfit_bg = "uiHeroPortrait.portrait_outfit_bg";
        public static string portrait_selected = "uiHeroPortrait.portrait_selected";
        /// <summary>
        /// The three shard entries share portrait_shard_, and saga_bg adds an extra word. As a
        /// result, portrait_shard_saga_bg sorts after portrait_shard_champion.
        /// </summary>
        public static string portrait_shard_bg = "uiHeroPortrait.portrait_shard_bg";
        public static string portrait_shard_champion = "uiHeroPortrait.portrait_shard_champion";
        public static string portrait_shard_saga_bg = "uiHeroPortrait.portrait_shard_saga_bg";
        /// <summary>
        /// Star entries are a bare name plus awaken, empty and grey, echoing the awaken and grey
        /// suffixes of the background set.
        /// </summary>
        public static string portrait_star = "uiHeroPortrait.portrait_star";
        public static string portrait_star_awaken = "uiHeroPortrait.portrait_star_awaken";
        public static string portrait_star_empty = "uiHeroPortrait.portrait_star_empty";
        public static string portrait_star_grey = "uiHeroPortrait.portrait_star_grey";
    }
}
