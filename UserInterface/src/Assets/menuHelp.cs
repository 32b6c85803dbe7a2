/*
 * Holds help screen name strings as static fields equal to their names: two element wheel images,
 * evolution and power-up images, and navigation.
 */
namespace UserInterface.Assets
{
	public class menuHelp
	{
		public static string help_img_elementWheel = "help_img_elementWheel";
		public static string help_img_elementWheelArena = "help_img_elementWheelArena";
		/// <summary>
		/// Evolution images are numbered 01 to 04 with zero padding in each string.
		/// </summary>
		public static string help_img_evolution_01 = "help_img_evolution_01";
		public static string help_img_evolution_02 = "help_img_evolution_02";
		public static string help_img_evolution_03 = "help_img_evolution_03";
		public static string help_img_evolution_04 = "help_img_evolution_04";
		public static string help_img_powerup_01 = "help_img_powerup_01";
		public static string help_img_powerup_03 = "help_img_powerup_03";
		public static string help_img_powerup_04 = "help_img_powerup_04";
		public static string help_navigation = "help_navigation"; 
	}
}
