/*
 * Names the string keys under which the interface keeps player history and settings, and exposes
 * static entry points to initialize from a world, store a value of any type under a key, and save.
 * Callers use the constants rather than repeating the key strings.
 */
using Ixtarex.Engine;
using Game;
using Ixtarex.Util;
using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
    /// <summary>
    /// All members are static, so the class is used without an instance. Most keys carry the
    /// HISTORY. prefix; changing a key's text stops data stored under the old text from being found
    /// through that key.
    /// </summary>
    public class LocalStorageManager
    {
		//COMMON
		public const string KEY_SOLO_LAST_PLAYED_ADVENTURE_SCENARIO = "HISTORY.SOLO_LAST_PLAYED_ADVENTURE_SCENARIO";

		/// <summary>
		/// Differs from the scenario key above only by its _MISSION suffix, so the scenario and its
		/// mission are separate entries.
		/// </summary>
		public const string KEY_SOLO_LAST_PLAYED_ADVENTURE_SCENARIO_MISSION = "HISTORY.SOLO_LAST_PLAYED_ADVENTURE_SCENARIO_MISSION";
		
		public const string KEY_SOLO_EXPOSED_LOOT_TABLE = "HISTORY.SOLO_EXPOSED_LOOT_TABLE";
		
        public const string KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY = "HISTORY.SOLO_EXPOSED_SCENARIO_DIFFICULTY";

        public const string KEY_SOLO_EXPOSED_SCENARIO_MISSION = "HISTORY.SOLO_EXPOSED_SCENARIO_MISSION";

        public const string KEY_SOLO_EXPOSED_DAILY_DUNGEON = "HISTORY.SOLO_EXPOSED_DAILY_DUNGEON";

        public const string KEY_SOLO_EXPOSED_MONTHLY_TOWER = "HISTORY.SOLO_EXPOSED_MONTHLY_TOWER";

        public const string KEY_SOLO_EXPOSED_NARRATIVE = "HISTORY.SOLO_EXPOSED_NARRATIVE";

        public const string KEY_COOP_BOSS_EXPOSED = "HISTORY.COOP_BOSS_EXPOSED";

        public const string KEY_RATING_APP_POPUP_EXPOSED = "HISTORY.RATING_APP_POPUP_EXPOSED";

        public const string KEY_INBOX_MESSAGE_READ = "HISTORY.INBOX_MESSAGE_READ";

        /// <summary>
        /// The stored text says GACHA_CHANCE_INCREASED, not TOTAL_GACHA_CHANCE, so search by the
        /// string when tracing this value.
        /// </summary>
        public const string KEY_TOTAL_GACHA_CHANCE = "HISTORY.GACHA_CHANCE_INCREASED";

        public const string KEY_GACHA_VISITED = "HISTORY.GACHA_VISITED";

        public const string KEY_TRAIN_VISITED = "HISTORY.TRAIN_VISITED";

        public const string KEY_PROMOTE_VISITED = "HISTORY.PROMOTE_VISITED";

        public const string KEY_ASCEND_VISITED = "HISTORY.ASCEND_VISITED";

        public const string KEY_TUTOR_FUZZLEPUFF_EXPOSED = "HISTORY.TUTOR_FUZZLEPUFF_EXPOSED";

        public const string KEY_SUMMONER_PACK_EXPOSED = "HISTORY.SUMMONER_PACK_EXPOSED";

        public const string KEY_COPPA_POPUP_SHOWN = "HISTORY.COPPA_POPUP_SHOWN";

        public const string KEY_COPPA_CHANGE_NAME_PASSED = "HISTORY.COPPA_CHANGE_NAME_PASSED";

        // For counting the number of times that user ignores
        public const string KEY_NUM_IGNORE_EQUIP_GEAR_CONFIRM = "HISTORY.NUM_IGNORE_EQUIP_GEAR_CONFIRM";

        // For permission to ignore Purchase Confirm popup Shop
        public const string KEY_IGNORE_PURCHASE_CONFIRM_PERM = "HISTORY.IGNORE_PURCHASE_CONFIRM_PERM";

        // For permission to ignore Purchase Confirm popup Shop in 24H
        public const string KEY_IGNORE_PURCHASE_CONFIRM_24H = "HISTORY.IGNORE_PURCHASE_CONFIRM_24H";

        // For print screen Chat Popup
        public const string KEY_LATEST_CHAT_TAB = "HISTORY.LATEST_CHAT_TAB";

        /// <summary>
        /// One of the few keys outside the HISTORY. group; the Android rating board key below is
        /// another.
        /// </summary>
        public const string KEY_INVENTORY_DISPLAY_MODE = "INVENTORY.DISPLAY_MODE";

		public const string KEY_HISTORY_BEST_RECORD = "HISTORY.BEST_RECORD";

		public const string KEY_SKIP_BATTLE = "HISTORY.SKIP_BATTLE";

		public const string KEY_ANDROID_RATING_BOARD = "ANDROID.RATING_BOARD_LEVEL";

		/// <summary>
		/// Unlike most entries, the stored text keeps a KEY_ prefix after HISTORY.
		/// </summary>
		public const string KEY_USER_HANDOVER_CODE = "HISTORY.KEY_USER_HANDOVER_CODE";

		public const string KEY_USER_HANDOVER_CODE_EXPIRED_TIME = "HISTORY.KEY_USER_HANDOVER_CODE_EXPIRED_TIME";

		//gamepad
        public const string KEY_USE_GAMEPAD_AS_DEFAULT = "HISTORY.KEY_USE_GAMEPAD_DEFAULT";

        /// <summary>
        /// Repeats KEY_ in its text as well.
        /// </summary>
        public const string KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN = "HISTORY.KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN";

        /// <summary>
        /// Static rather than const because its value comes from UserInterfaceConstant when the
        /// type is initialized, so it cannot serve as a case label.
        /// </summary>
        public static string KEY_USE_GAMEPAD_TUTORIAL_SHOWED = UserInterfaceConstant.KEY_USE_GAMEPAD_TUTORIAL_SHOWED;

		private static Ixtarex.Engine.LocalStorageComponent localStorage;

		/// <summary>
		/// Initialize the data setting file into the memory
		/// </summary>
		public static void Init(Ixtarex.Engine.World world)
		{
		}

		/// <summary>
		/// Generic in T, so a value of any type can be given with the key.
		/// </summary>
		public static void SetData<T>(string key, T value)
		{
		}

		public static void Save()
		{
		}

    }
}
