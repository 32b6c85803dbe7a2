/*
 * Holds gacha screen name strings as public static fields equal to their names. They cover
 * currency and token backgrounds, a border, and images for common, legendary, light-dark, premium,
 * rare, shards and ultimate. An info background, a notification, stats fills, a separator and a
 * timer banner complete the set.
 */
namespace UserInterface.Assets
{
	public class menuGacha
	{
		public static string gacha_bg_currency = "gacha_bg_currency";
		public static string gacha_bg_token = "gacha_bg_token";
		
		public static string gacha_img_border = "gacha_img_border";
		
		public static string gacha_img_common = "gacha_img_common";
		public static string gacha_img_common_frame = "gacha_img_common_frame";
		
		public static string gacha_img_legendary = "gacha_img_legendary";
		public static string gacha_img_legendarylightdark = "gacha_img_legendarylightdark";
		
		public static string gacha_img_lightDark = "gacha_img_lightDark";
		
		public static string gacha_img_premium = "gacha_img_premium";
		/// <summary>
		/// The premium image has a second numbered variant, kept as its own name.
		/// </summary>
		public static string gacha_img_premium_02 = "gacha_img_premium_02";
		
		public static string gacha_img_rare = "gacha_img_rare";
		
		public static string gacha_img_shards = "gacha_img_shards";
		
		public static string gacha_img_ultimate = "gacha_img_ultimate";
		/// <summary>
		/// The ultimate image has a _chinese variant with its own field, kept separately.
		/// </summary>
		public static string gacha_img_ultimate_chinese = "gacha_img_ultimate_chinese";
		
		public static string gacha_info_bg = "gacha_info_bg";
		
		public static string gacha_notification = "gacha_notification";
		
		/// <summary>
		/// Result stats come as an empty and a full name.
		/// </summary>
		public static string gacha_result_stats_empty = "gacha_result_stats_empty";
		public static string gacha_result_stats_full = "gacha_result_stats_full";
		
		public static string gacha_separator = "gacha_separator";
		public static string gacha_timer_banner = "gacha_timer_banner";
	}
}
