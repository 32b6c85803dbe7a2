/*
 * Holds input hint name strings as public static fields whose values repeat the field names. The
 * prefixes mix HINT_, Hint_ and other casings, so a string comparison depends on the exact case.
 * Many keyboard or mouse hints have a twin ending in _GP.
 */
namespace UserInterface.Assets
{
	public class menuHint
	{
		public static string Add = "Add";

		/// <summary>
		/// The two D_PAD names are the right-left and up-down variants.
		/// </summary>
		public static string D_PAD_SPRITE_RL = "D_PAD_SPRITE_RL";

		public static string D_PAD_SPRITE_UPDOWN = "D_PAD_SPRITE_UPDOWN";

		public static string HINT_controller = "HINT_controller";

		public static string HINT_highlight = "HINT_highlight";

		public static string HINT_keyboard = "HINT_keyboard";

		/// <summary>
		/// Key button hints for 2, E, Q, T, W and Z each have a _GP twin. Hint_KeyButtonA has none.
		/// </summary>
		public static string Hint_KeyButton2 = "Hint_KeyButton2";

		public static string Hint_KeyButton2_GP = "Hint_KeyButton2_GP";

		public static string Hint_KeyButtonA = "Hint_KeyButtonA";

		public static string Hint_KeyButtonE = "Hint_KeyButtonE";

		public static string Hint_KeyButtonE_GP = "Hint_KeyButtonE_GP";

		public static string Hint_KeyButtonQ = "Hint_KeyButtonQ";

		public static string Hint_KeyButtonQ_GP = "Hint_KeyButtonQ_GP";

		public static string Hint_KeyButtonT = "Hint_KeyButtonT";

		public static string Hint_KeyButtonT_GP = "Hint_KeyButtonT_GP";

		public static string Hint_KeyButtonW = "Hint_KeyButtonW";

		public static string Hint_KeyButtonW_GP = "Hint_KeyButtonW_GP";

		public static string Hint_KeyButtonZ = "Hint_KeyButtonZ";

		public static string Hint_KeyButtonZ_GP = "Hint_KeyButtonZ_GP";

		/// <summary>
		/// The left and right mouse button hints and Space each have a _GP twin. Hint_Mouse has
		/// none.
		/// </summary>
		public static string HINT_LMB = "HINT_LMB";

		public static string HINT_LMB_GP = "HINT_LMB_GP";

		public static string Hint_Mouse = "Hint_Mouse";

		public static string HINT_RMB = "HINT_RMB";

		public static string HINT_RMB_GP = "HINT_RMB_GP";

		public static string HINT_Space = "HINT_Space";

		public static string HINT_Space_GP = "HINT_Space_GP";

		public static string HINT_xbox = "HINT_xbox";

		/// <summary>
		/// The joystick and trigger names are all upper case with no hint prefix.
		/// </summary>
		public static string JOYSTICK_PRESS = "JOYSTICK_PRESS";

		public static string JOYSTICK_RL = "JOYSTICK_RL";

		public static string JOYSTICK_TURN = "JOYSTICK_TURN";

		public static string LT_PRESS = "LT_PRESS";

		public static string RB_PRESS = "RB_PRESS";

		public static string RT_PRESS = "RT_PRESS";

		public static string SELECT_PRESS = "SELECT_PRESS";

		public static string XBUTTONPRESS = "XBUTTONPRESS";
	}
}
