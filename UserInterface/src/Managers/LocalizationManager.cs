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
		/// The text of the id with its parameters: each key of the values given its value, then each
		/// of the keys given the replacement at the same index.
		/// </summary>
		public static string GetString(string id, System.Collections.Generic.IDictionary<string, string> values, string[] keys = null, string[] replacements = null)
		{
			var parameters = new System.Collections.Generic.Dictionary<string, object>();
			if (values != null)
				foreach (var pair in values)
					parameters[pair.Key] = pair.Value;
			for (int i = 0; keys != null && i < keys.Length; i++)
				parameters[keys[i]] = replacements[i];
			return GameApplication.Instance.World.Localization.Get(id, parameters);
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
		/// The text of the id with the value as its argument "0".
		/// </summary>
		public static string GetText(string id, object value)
		{
			return GetStringForDisplay(id, value, false);
		}

		/// <summary>
		/// Puts the text of the id in the field as html, each pair's key replaced by its value; false,
		/// the field left as it was, when the current language has no text for the id.
		/// </summary>
		public static bool SafeTranslations(string id, UserInterface.Components.TextBase textField, params ParseValue[] values)
		{
			if (!GameApplication.Instance.World.Localization.HasText(id))
				return false;
			var parameters = new System.Collections.Generic.Dictionary<string, object>();
			foreach (ParseValue value in values)
				parameters[value.Key] = value.Value;
			textField.HtmlText = GameApplication.Instance.World.Localization.Get(id, parameters);
			return true;
		}

		/// <summary>
		/// The view's texts read their string ids again at each language change, until it is unregistered.
		/// </summary>
		public static void RegisterRefreshText(DisplayObjectContainer view)
		{
			if (!refreshTextHandlers.ContainsKey(view))
			{
				refreshTextHandlers[view] = (from, to) => UserInterface.Components.MenuBase.RefreshTexts(view);
				GameApplication.Instance.World.Localization.LanguageChanged += refreshTextHandlers[view];
			}
		}

		public static void UnregisterRefreshText(DisplayObjectContainer view)
		{
			if (refreshTextHandlers.Remove(view, out LocalizationComponent.LanguageChangedHandler handler))
				GameApplication.Instance.World.Localization.LanguageChanged -= handler;
		}

		private static readonly System.Collections.Generic.Dictionary<DisplayObjectContainer, LocalizationComponent.LanguageChangedHandler> refreshTextHandlers = new System.Collections.Generic.Dictionary<DisplayObjectContainer, LocalizationComponent.LanguageChangedHandler>();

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
