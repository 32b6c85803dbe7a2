/*
 * Holds online-service settings for ads and CRM, all exported to the Glue JSON file. Four
 * AdsLayout values give popup placement for portrait and landscape, each in a plain and an
 * animated form, under ads/PopupPosition/orientation/layout. The two frame counts sit under ads,
 * and the pointcut list has a one-element path. In the FAST_ACCESS_MODE_TOKEN partial, the four
 * layouts are set through these properties, while the other fields are set directly.
 */
namespace Ixtarex.Engine
{
	using System.Collections.Generic;
	using System.ComponentModel;

	[ComponentAttribute("Settings/OnlineLibsSettingsComponent", true)]
	[KeepInHeadlessMode(true)]
	public partial class OnlineLibsSettingsComponent : AbstractSettingsComponent
	{
		/// <summary>
		/// AdsLayout is a class, so these fields are null until assigned, and their getters can
		/// return null.
		/// </summary>
		private AdsLayout portraitDefaultLayout;
		private AdsLayout portraitDefaultAnimatedLayout;
		private AdsLayout landscapeDefaultLayout;
		private AdsLayout landscapeDefaultAnimatedLayout;
		private int framesDelayAfterResume;
		private int framesDelayAfterLoading;
		private List<string> instantPointcuts;

		[Category("Ads")]
		[Browsable(false)]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "ads", "PopupPosition", "Portrait", "DefaultLayout" })]
		public AdsLayout AdsPortraitDefaultLayout
		{
			get { return this.portraitDefaultLayout; }
			set { this.portraitDefaultLayout = value; }
		}

		[Category("Ads")]
		[Browsable(false)]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "ads", "PopupPosition", "Portrait", "DefaultAnimatedLayout" })]
		public AdsLayout AdsPortraitDefaultAnimatedLayout
		{
			get { return this.portraitDefaultAnimatedLayout; }
			set { this.portraitDefaultAnimatedLayout = value; }
		}

		/// <summary>
		/// The attributes here are listed in a different order from the neighbouring properties,
		/// which has no effect on what is applied.
		/// </summary>
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "ads", "PopupPosition", "Landscape", "DefaultLayout" })]
		[Category("Ads")]
		[Browsable(false)]
		public AdsLayout AdsLandscapeDefaultLayout
		{
			get { return this.landscapeDefaultLayout; }
			set { this.landscapeDefaultLayout = value; }
		}

		[Category("Ads")]
		[Browsable(false)]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "ads", "PopupPosition", "Landscape", "DefaultAnimatedLayout" })]
		public AdsLayout AdsLandscapeDefaultAnimatedLayout
		{
			get { return this.landscapeDefaultAnimatedLayout; }
			set { this.landscapeDefaultAnimatedLayout = value; }
		}

		/// <summary>
		/// The frame counts are stored as int with no range check, and they read 0 when never set.
		/// </summary>
		[Category("Ads")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "ads", "framesDelayAfterResume" })]
		public int AdsFramesDelayAfterResume
		{
			get { return this.framesDelayAfterResume; }
			set { this.framesDelayAfterResume = value; }
		}

		[Category("Ads")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "ads", "framesDelayAfterLoading" })]
		public int AdsFramesDelayAfterLoading
		{
			get { return this.framesDelayAfterLoading; }
			set { this.framesDelayAfterLoading = value; }
		}

		/// <summary>
		/// The exported key is the singular instantPointcut, as a one-element path outside ads.
		/// </summary>
		[Category("CRM")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.Glue, new string[] { "instantPointcut" })]
		public List<string> CrmInstantPointcuts
		{
			get { return this.instantPointcuts; }
			set { this.instantPointcuts = value; }
		}

		/// <summary>
		/// Nine independent float properties, each 0 on a new instance. The class sets no relation
		/// between the edge values, the offsets and aspectRatio.
		/// </summary>
		public class AdsLayout
		{
			public float leftOffset { get; set; }
			public float right { get; set; }
			public float bottom { get; set; }
			public float top { get; set; }
			public float bottomOffset { get; set; }
			public float topOffset { get; set; }
			public float aspectRatio { get; set; }
			public float rightOffset { get; set; }
			public float left { get; set; }
		}
	}
}
