/*
 * Holds engine-level options, each a private field behind a plain property whose ExportSettings
 * attribute sends it to the EngineConfig JSON file under a key path beginning with "talrolin".
 * Orientation is a flags enum, so SupportedOrientations can hold several directions at once, while
 * DefaultOrientation is chosen from the name-to-value map that Orientations builds. The
 * FAST_ACCESS_MODE_TOKEN partial assigns these same fields directly by token and skips the
 * properties.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Util;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[ComponentAttribute("Settings/EngineSettingsComponent", true)]
	[KeepInHeadlessMode(true)]
	public partial class EngineSettingsComponent : AbstractSettingsComponent
	{
		/// <summary>
		/// The fields have no initializers, so a new component starts with false, null and an
		/// Orientation of 0, which matches no named member.
		/// </summary>
		private bool consoleOutputEnabled;
		private bool assertCaseSensitiveMismatchEnabled;
		private bool iOSMetalDriverEnabled;
		private string windowsDesktopGraphicsDriver;
		private Orientation supportedOrientations;
		private Orientation defaultOrientation;

		/// <summary>
		/// The exported key path is "talrolin" then "consoleOutputEnabled", taken from this attribute
		/// and not from the property name, so renaming the property leaves the written key
		/// unchanged.
		/// </summary>
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.EngineConfig, new string[] { "talrolin", "consoleOutputEnabled" })]
		public bool ConsoleOuputEnabled
		{
			get { return this.consoleOutputEnabled; }
			set { this.consoleOutputEnabled = value; }
		}

		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.EngineConfig, new string[] { "talrolin", "assertCaseSensitiveMismatchEnabled" })]
		public bool AssertCaseSensitiveMismatchEnabled
		{
			get { return this.assertCaseSensitiveMismatchEnabled; }
			set { this.assertCaseSensitiveMismatchEnabled = value; }
		}

		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.EngineConfig, new string[] { "talrolin", "iosMetalDriverEnabled" })]
		public bool IOSMetalDriverEnabled
		{
			get { return this.iOSMetalDriverEnabled; }
			set { this.iOSMetalDriverEnabled = value; }
		}

		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.EngineConfig, new string[] { "talrolin", "WindowsDesktopGraphicsDriver" })]
		public string WindowsDesktopGraphicsDriver
		{
			get { return this.windowsDesktopGraphicsDriver; }
			set { this.windowsDesktopGraphicsDriver = value; }
		}

		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.EngineConfig, new string[] { "talrolin", "supportedOrientations" })]
		public Orientation SupportedOrientations
		{
			get { return this.supportedOrientations; }
			set { this.supportedOrientations = value; }
		}

		/// <summary>
		/// The string given to Choice is the name of the Orientations property below.
		/// </summary>
		[Choice("Orientations")]
		[AbstractSettingsComponent.ExportSettings(ExporterSettingsComponent.FileType.Json, ExporterSettingsComponent.FileId.EngineConfig, new string[] { "talrolin", "defaultOrientation" })]
		public Orientation DefaultOrientation
		{
			get { return this.defaultOrientation; }
			set { this.defaultOrientation = value; }
		}

		public Dictionary<string, Orientation> Orientations
		{
			get
			{
				// Builds a new dictionary on every read from each declared member, keyed by its
				// name, from "Portrait" → 1 to "All" → 15. Member names are unique, so
				// ToDictionary never meets a duplicate key.
				return Enum.GetValues(typeof(Orientation)).Cast<Orientation>().ToDictionary(orientation => orientation.ToString());
			}
		}

		[Flags]
		public enum Orientation
		{
			Portrait = 1,
			PortraitReversed = 2,
			LandscapeRight = 4,
			LandscapeLeft = 8,
			/// <summary>
			/// All is the OR of the four bits, 1|2|4|8 = 15, and a mix such as
			/// Portrait|LandscapeLeft is 9.
			/// </summary>
			All = 15,
		}
	}
}
