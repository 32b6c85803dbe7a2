namespace Ixtarex.Engine
{
	using System.Linq;

	/// <summary>
	/// The engine's global configuration: a settings component of the game definition's "Settings"
	/// object, reached through Global.
	/// </summary>
	[ComponentAttribute("Settings/Config", true)]
	[KeepInHeadlessMode(true)]
	public class Config : AbstractSettingsComponent
	{
		private static readonly Config defaults = new Config();

		private string socialRoot_GUID = "";
		private int profilesCount;

		/// <summary>
		/// The Config of the running game's definition; one with the default values when the
		/// definition holds none.
		/// </summary>
		public static Config Global
		{
			get
			{
				var settings = GameApplication.Instance?.Settings;
				return settings?.Components.OfType<Config>().FirstOrDefault() ?? defaults;
			}
		}

		/// <summary>
		/// The path of the social root object under the social managers' object; empty for the
		/// managers' object itself.
		/// </summary>
		public string SocialRoot_GUID
		{
			get { return socialRoot_GUID; }
			set { socialRoot_GUID = value; }
		}

		/// <summary>
		/// How the health bars show the health just lost (a display mode of the UI's bars; 0, the
		/// default, shows it as a strip that withers).
		/// </summary>
		public static int ChippedDisplayMode { get; set; }

		/// <summary>
		/// The profile level given to the social and clan components when the loaded profile is
		/// not the local player's.
		/// </summary>
		public int ProfilesCount
		{
			get { return profilesCount; }
			set { profilesCount = value; }
		}
	}
}
