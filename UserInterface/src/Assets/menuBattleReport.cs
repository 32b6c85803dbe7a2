/*
 * Stores battle report name strings (damage, empty and heal bars, a button, horizontal and
 * vertical separators) as static fields equal to their names.
 */
namespace UserInterface.Assets
{
	public class menuBattleReport
	{
		public static string battleReport_bar_damage = "battleReport_bar_damage";
		public static string battleReport_bar_empty = "battleReport_bar_empty";
		public static string battleReport_bar_heal = "battleReport_bar_heal";
		public static string battleReport_btn = "battleReport_btn";
		public static string battleReport_separator_horizontal = "battleReport_separator_horizontal";
		public static string battleReport_separator_vertical = "battleReport_separator_vertical";
	}
}
