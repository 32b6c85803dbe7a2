/*
 * Keeps game-wide settings: three frame rate limits and a set of values exported to the Glue JSON
 * file under nested keys. Only the rate limits react to a change. Their setters compare the old
 * and new values and, when they differ, call a hook that asks the running GameApplication to
 * update its limit. The FAST_ACCESS_MODE_TOKEN partial writes the same fields by token and repeats
 * that compare-then-hook step, while it assigns the other fields with no side effects.
 */
namespace Ixtarex.Engine
{
	using System.Collections.Generic;
	using System.ComponentModel;

	[ComponentAttribute("Settings/GameSettingsComponent", true)]
	[KeepInHeadlessMode(true)]
	public partial class GameSettingsComponent : AbstractSettingsComponent
	{
		/// <summary>
		/// The three limit properties below carry no ExportSettings attribute, unlike the
		/// properties after them.
		/// </summary>
		private float framerateLimit;
		private float loadingFramerateLimit;
		private float headlessFramerateLimit;
		private List<string> localizationLanguages;
		private string localizationDefaultLanguage;
		private List<string> creditsIgnoreList;
		private object fontMetrics;
		private Dictionary<string, Dictionary<string, string>> fontLanguageMappings;
		private bool leaderboardDisplayFullName;
		private int minimumDiskSpace;

		/// <summary>
		/// A changed limit goes to the application, which applies the one that fits its mode.
		/// </summary>
		private void FrameRateLimitChanged()
		{
			GameApplication.Instance?.UpdateFramerateLimit();
		}

		private void LoadingFrameRateLimitChanged()
		{
			// Makes the same call as the other two hooks. The null-conditional skips it when no
			// GameApplication instance exists yet.
			GameApplication.Instance?.UpdateFramerateLimit();
		}

		private void HeadlessFrameRateLimitChanged()
		{
			GameApplication.Instance?.UpdateFramerateLimit();
		}

		public float FramerateLimit
		{
			get { return this.framerateLimit; }
			set
			{
				// Assigning the current value changes nothing and calls no hook. NaN compares
				// unequal even to itself, so each NaN assignment calls the hook.
				if (this.framerateLimit != value)
				{
					this.framerateLimit = value;
					this.FrameRateLimitChanged();
				}
			}
		}

		public float LoadingFramerateLimit
		{
			get { return this.loadingFramerateLimit; }
			set
			{
				if (this.loadingFramerateLimit != value)
				{
					this.loadingFramerateLimit = value;
					this.LoadingFrameRateLimitChanged();
				}
			}
		}

		public float HeadlessFramerateLimit
		{
			get { return this.headlessFramerateLimit; }
			set
			{
				if (this.headlessFramerateLimit != value)
				{
					this.headlessFramerateLimit = value;
					this.HeadlessFrameRateLimitChanged();
				}
			}
		}

		/// <summary>
		/// Category only groups properties in a property grid; the exported key path comes from
		/// ExportSettings.
		/// </summary>
		[Category("Localization")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "localization", "languages" })]
		public List<string> LocalizationLanguages
		{
			get { return this.localizationLanguages; }
			set { this.localizationLanguages = value; }
		}

		[Category("Localization")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "localization", "defaultLanguage" })]
		public string LocalizationDefaultLanguage
		{
			get { return this.localizationDefaultLanguage; }
			set { this.localizationDefaultLanguage = value; }
		}

		[Category("Credits")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "credits", "ignoreList" })]
		public List<string> CreditsIgnoreList
		{
			get { return this.creditsIgnoreList; }
			set { this.creditsIgnoreList = value; }
		}

		/// <summary>
		/// Typed as object, so any shape can be stored here. Browsable(false) keeps it out of
		/// property-grid editors.
		/// </summary>
		[Category("Fonts")]
		[Browsable(false)]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "font", "metrics" })]
		public object FontMetrics
		{
			get { return this.fontMetrics; }
			set { this.fontMetrics = value; }
		}

		/// <summary>
		/// A nested map from an outer string key to an inner string-to-string map. It is null until
		/// assigned.
		/// </summary>
		[Category("Fonts")]
		[Browsable(false)]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "font", "languageMappings" })]
		public Dictionary<string, Dictionary<string, string>> FontLanguageMappings
		{
			get { return this.fontLanguageMappings; }
			set { this.fontLanguageMappings = value; }
		}

		[Category("Leaderboard")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "leaderboard", "displayFullName" })]
		public bool LeaderboardDisplayFullName
		{
			get { return this.leaderboardDisplayFullName; }
			set { this.leaderboardDisplayFullName = value; }
		}

		/// <summary>
		/// The key path is passed as the single string minimumDiskSpace rather than as an array.
		/// </summary>
		[Category("Hardware Requirements")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, "minimumDiskSpace")]
		public int MinimumDisSpace
		{
			get { return this.minimumDiskSpace; }
			set { this.minimumDiskSpace = value; }
		}
	}
}
