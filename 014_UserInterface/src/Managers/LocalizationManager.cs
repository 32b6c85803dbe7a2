using System;
using Ixtarex.Engine;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json;
using Ixtarex.Util;

namespace UserInterface.Managers
{
    public class ParseValue
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public ParseValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public class LocalizationManager
    {
		/// <summary>
		/// Static, so one component serves every caller until it is reassigned.
		/// </summary>
		public static Game.GameLocalizationComponent LocalizationComponent { get; set; }
		public static Ixtarex.Engine.LocalizationFormatterComponent LocalizationFormatter { get; set; }
		public static bool IsChangingLanguage { get; set; }

		/// <summary>
		/// The text of the id in the current language, as the world's localization gives it.
		/// </summary>
		public static string GetString(string id)
		{
			return GameApplication.Instance.World.Localization.Get(id);
		}

		/// <summary>
		/// The text of the id with the value as its argument "0"; with formatNumber, a whole number is
		/// written with its thousands separators.
		/// </summary>
		public static string GetStringForDisplay(string id, object value, bool formatNumber)
		{
			if (formatNumber && value is int)
				value = ((int)value).ToString("N0");
			return GameApplication.Instance.World.Localization.Get(id, new System.Collections.Generic.Dictionary<string, object> { { "0", value } });
		}

        /// <summary>
        /// Bit flags, so operations combine: Abs | Percent is 3 and Abs | PercentageRemainder is 5,
        /// while None (0) sets no bit.
        /// </summary>
        [Flags]
        private enum NumberOperations
        {
            None = 0,
            Abs = 1 << 0,
            Percent = 1 << 1,
            PercentageRemainder = 1 << 2,
        }
    }
}
