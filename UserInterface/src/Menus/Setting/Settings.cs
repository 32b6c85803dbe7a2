using System.IO;
using UserInterface.Bridges.Setting;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The settings the settings screens keep for the game: its graphics settings, saved to the
	/// settings file.
	/// </summary>
	public class Settings
	{
		public static Settings Instance { get; private set; } = new Settings();

		public GraphicsSettings Graphics = new GraphicsSettings();

		/// <summary>
		/// Whether the settings stand as last saved.
		/// </summary>
		public static SettingState SettingState { get; private set; } = SettingState.Save;

		/// <summary>
		/// The settings file, where the engine saves the game's files.
		/// </summary>
		public static string SettingsPath
		{
			get { return Path.Combine(Ixtarex.Engine.TalrolinStream.SavePath, "settings.json"); }
		}

		/// <summary>
		/// The settings are written to the settings file.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(SettingsPath, System.Text.Json.JsonSerializer.Serialize(Instance.Graphics, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
			SettingState = SettingState.Save;
		}

		/// <summary>
		/// The settings go back to their defaults: the balanced preset's values at the screen's
		/// resolution (unsaved).
		/// </summary>
		public static void Init()
		{
			GraphicsSettings graphics = Instance.Graphics;
			GraphicsPreset preset = PresetData.GetPreset(PresetType.Balanced);
			graphics.GraphicsPresetType = PresetType.Balanced;
			graphics.environmentQuality = preset.GetEnumValue<GraphicsQuality>(PresetKey.TextureQuality);
			graphics.shadowQuality = preset.ShadowQuality;
			graphics.renderTargetMSAA = preset.AntialiasingQuality;
			graphics.BlurType = preset.MotionBlurQuality;
			graphics.ShowingParticleToggle = preset.GetBoolValue(PresetKey.ShowingParticleToggle);
			graphics.ReflectionToggle = preset.GetBoolValue(PresetKey.ReflectionToggle);
			graphics.showWheatherMode = preset.GetEnumValue<ShowMode>(PresetKey.ShowWheatherMode);
			graphics.SetScreenResolution();
			SettingState = SettingState.Modified;
		}
	}

	public enum SettingState
	{
		Save,
		Modified,
	}
}
