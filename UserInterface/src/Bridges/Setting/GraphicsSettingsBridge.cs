/*
 * Holds the player's graphics choices and builds the high, low and default variants of them.
 * GraphicsSettingsBridge keeps the settings handed to Save and uses them as the base for its
 * presets and its reset, which all write into a caller-supplied GraphicsSettings. The bridge also
 * collects named values through SetValue until Destroy clears them.
 */
namespace UserInterface.Bridges.Setting
{
	using Game;
	using System;
	using System.Collections.Generic;

	public struct Resolution
	{
		public int Width;
		public int Height;

		public Resolution(int width, int height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>
		/// As the settings list it: "&lt;width&gt;x&lt;height&gt;".
		/// </summary>
		public string name
		{
			// For example, Width 1920 and Height 1080 give "1920x1080".
			get { return Width + "x" + Height; }
		}
	}

	// A class for holding graphics settings
	public class GraphicsSettings : VariableObject
	{
		// Preset setting
		public GraphicsPreset graphicsPreset;

		// PC Screen Advanced Settings
		public float renderTargetSizeScale;
		public GraphicsQuality shadowQuality;
		public bool enablePostEffects;
		public MSAALevel renderTargetMSAA;

		// PC Screen Basic Settings
		public GraphicsQuality environmentQuality;
		public bool enableFullscreen;
		public Resolution windowResolution;
		public GraphicsQuality fpsLimiter;

		// Settings tab's choices
		/// <summary>
		/// The type of the preset chosen (graphicsPreset); Custom when none is.
		/// </summary>
		public PresetType GraphicsPresetType
		{
			// With no preset object held, the tab reports Custom. Setting the type swaps in the
			// preset that PresetData.GetPreset returns for it.
			get { return graphicsPreset != null ? graphicsPreset.Type : PresetType.Custom; }
			set { graphicsPreset = PresetData.GetPreset(value); }
		}
		/// <summary>
		/// The place of windowResolution in the settings' list of resolutions.
		/// </summary>
		public int ResolutionIndex;
		public BlurType BlurType;
		public bool ShowingParticleToggle;
		public bool ReflectionToggle;
		public ShowMode showWheatherMode;

		/// <summary>
		/// The window takes the screen's size.
		/// </summary>
		public void SetScreenResolution()
		{
			// Overwrites windowResolution with the engine screen's current width and height,
			// leaving enableFullscreen as it is.
			windowResolution = new Resolution(Ixtarex.Engine.UI.Controls.Drawing.Screen.Width, Ixtarex.Engine.UI.Controls.Drawing.Screen.Height);
		}
	}

	public class GraphicsSettingsBridge : Bridge
	{
		/// <summary>
		/// Set only by Save. The presets and the reset read it, falling back to defaults or doing
		/// nothing while it is null.
		/// </summary>
		private GraphicsSettings CurrentSettings;
		private GraphicsSettings MaxSettings;
		private GraphicsSettings MinSettings;
		private Dictionary<string, object> UserGraphicSettings_inBridge = new Dictionary<string, object>();
		public Resolution DevicePhysicalResolution;

        public string DeviceProfile { private get; set; }
        public string DeviceGPUName { private get; set; }
        public bool IsConfigAvailable { private get; set; }

		public override void Destroy()
		{
			UserGraphicSettings_inBridge.Clear();
		}

		public void SetValue(string name, object value)
		{
			// A later value under the same name replaces the earlier one.
			UserGraphicSettings_inBridge[name] = value;
		}

		/// <summary>
		/// The settings given are the game's current ones, which the presets and the reset start
		/// from.
		/// </summary>
		public void Save(GraphicsSettings settings)
		{
			CurrentSettings = settings;
		}

		public void LoadGraphicsSettings()
		{
		}

		public void GetHighPreset(GraphicsSettings settings)
		{
			LoadGraphicsSettings();

			float maxRenderTargetSizeScale = 1.0f;
			if (MaxSettings != null)
				maxRenderTargetSizeScale = MaxSettings.renderTargetSizeScale;

			float renderTargetSizeScale = 1.0f;
			if (CurrentSettings != null)
				renderTargetSizeScale = CurrentSettings.renderTargetSizeScale;

			// The scale becomes the gap between the max and current scales, clamped to 0..0.2.
			// With max 1.0 and current 0.9 it is 0.1. With both absent, 1.0 minus 1.0 gives 0. A
			// current scale above the max also gives 0.
			settings.renderTargetSizeScale = Math.Min(Math.Max(maxRenderTargetSizeScale - renderTargetSizeScale, 0), 0.2f);

			settings.shadowQuality = GraphicsQuality.MEDIUM;
			settings.enablePostEffects = true;
			settings.renderTargetMSAA = MSAALevel.LEVEL_1;
		}

		public void GetLowPreset(GraphicsSettings settings)
		{
			LoadGraphicsSettings();

			// MinSettings supplies the shadow quality and minimum scale when present, else LOW and
			// 0.6.
			settings.shadowQuality = (MinSettings != null) ? MinSettings.shadowQuality : GraphicsQuality.LOW;
			float minRenderTargetSizeScale = (MinSettings != null) ? MinSettings.renderTargetSizeScale : 0.6f;

			float renderTargetSizeScale = (CurrentSettings != null) ? CurrentSettings.renderTargetSizeScale : 1.0f;
			// The same clamp as the high preset. With min 0.6 and current 1.0 the gap is -0.4,
			// which clamps to 0.
			settings.renderTargetSizeScale = Math.Min(Math.Max(minRenderTargetSizeScale - renderTargetSizeScale, 0), 0.2f);

			settings.enablePostEffects = false;
			settings.renderTargetMSAA = MSAALevel.DISABLED;
		}



		public void ResetSettingsToDefault(GraphicsSettings settings)
		{
			LoadGraphicsSettings();

			// Without saved settings the target is left untouched. Otherwise six quality fields
			// are copied, while preset, fullscreen and resolution keep their values.
			if (CurrentSettings == null)
				return;

			settings.shadowQuality = CurrentSettings.shadowQuality;
			settings.environmentQuality = CurrentSettings.environmentQuality;
			settings.enablePostEffects = CurrentSettings.enablePostEffects;
			settings.renderTargetMSAA = CurrentSettings.renderTargetMSAA;
			settings.renderTargetSizeScale = CurrentSettings.renderTargetSizeScale;
			settings.fpsLimiter = CurrentSettings.fpsLimiter;
		}
	}
}
