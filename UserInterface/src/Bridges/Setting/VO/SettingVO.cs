namespace UserInterface.Bridges.Setting.VO
{
	public class SettingVO : VariableObject
	{
		/// <summary>
		/// Plain settings snapshot with public fields and no range checks; Save takes this type.
		/// </summary>
		public float MusicVolume;
		public float SFXVolume;
		public float VoiceVolume;

		public LanguageType LanguageType;

		/// <summary>
		/// Show/hide player combat texts.
		/// </summary>
		public bool IsPlayerCombatTextOn;
		/// <summary>
		/// Show/hide ally combat texts.
		/// </summary>
		public bool IsAllyCombatTextOn;
		/// <summary>
		/// Show/hide enemy combat texts.
		/// </summary>
		public bool IsEnemyCombatTextOn;
		/// <summary>
		/// Show/hide player buff icons.
		/// </summary>
		public bool IsPlayerBuffIconOn;
		/// <summary>
		/// Show/hide ally buff icons.
		/// </summary>
		public bool IsAllyBuffIconOn;
		/// <summary>
		/// Show/hide enemy buff icons.
		/// </summary>
		public bool IsEnemyBuffIconOn;
		/// <summary>
		/// Sets the power saving mode.
		/// </summary>
		public bool IsPowerSavingOn;
		/// <summary>
		/// Set the push notifications. Enable/ Disable them
		/// </summary>
		public bool IsNotificationsOn;
		/// <summary>
		/// Auto skips tutorial transition banners
		/// </summary>
		public bool AutoSkipTransitions;
		/// <summary>
		/// Show/hide additional information in Moba HUD
		/// </summary>
		public bool IsAdvancedMobaHudOn;
		/// <summary>
		/// The options each list of the settings shows, by the list's name.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> ListviewOptions = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
	}
}
