using System;
using System.Collections.Generic;

namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// A graphics preset (GraphicsSettings.graphicsPreset): the value it gives each factor it sets,
	/// and the factors it caps (a setting above its value is brought down to it).
	/// </summary>
	public class GraphicsPreset
	{
		private readonly Dictionary<PresetKey, object> values = new Dictionary<PresetKey, object>();
		private readonly HashSet<PresetKey> restricted = new HashSet<PresetKey>();

		public PresetType Type { get; }

		public GraphicsPreset(PresetType type)
		{
			Type = type;
		}

		/// <summary>
		/// Sets the preset's value of a factor; a restricted factor is capped at it.
		/// </summary>
		public GraphicsPreset Set(PresetKey key, object value, bool isRestricted = false)
		{
			values[key] = value;
			if (isRestricted)
				restricted.Add(key);
			return this;
		}

		public bool IsFactorRestricted(PresetKey key)
		{
			return restricted.Contains(key);
		}

		/// <summary>
		/// The preset's value of a factor; the type's first value where the preset sets none.
		/// </summary>
		public T GetEnumValue<T>(PresetKey key) where T : struct, Enum
		{
			return values.TryGetValue(key, out object value) ? (T)value : default(T);
		}

		public bool GetBoolValue(PresetKey key)
		{
			return values.TryGetValue(key, out object value) && (bool)value;
		}

		public MSAALevel AntialiasingQuality
		{
			get { return GetEnumValue<MSAALevel>(PresetKey.AntialiasingQuality); }
		}

		public BlurType MotionBlurQuality
		{
			get { return GetEnumValue<BlurType>(PresetKey.MotionBlurQuality); }
		}

		public GraphicsQuality ShadowQuality
		{
			get { return GetEnumValue<GraphicsQuality>(PresetKey.ShadowQuality); }
		}
	}

	/// <summary>
	/// The graphics presets offered, in the order the settings list them (Custom first: the
	/// player's own choices, which it caps in nothing).
	/// </summary>
	public enum PresetType
	{
		Custom,
		Performance,
		Balanced,
		Quality,
		Ultra,
	}

	/// <summary>
	/// The factors a graphics preset sets.
	/// </summary>
	public enum PresetKey
	{
		TextureQuality,
		ShadowQuality,
		AntialiasingQuality,
		MotionBlurQuality,
		ShowingParticleToggle,
		ReflectionToggle,
		ShowWheatherMode,
	}

	/// <summary>
	/// The motion blur drawn, from none to full.
	/// </summary>
	public enum BlurType
	{
		Disable,
		ReducedDownSampling,
		Enable,
	}

	/// <summary>
	/// Where the weather effects show: over the full screen, or only at full HD (where the switch
	/// can't turn them on).
	/// </summary>
	public enum ShowMode
	{
		FullScreen,
		FullHD,
	}

	/// <summary>
	/// The presets' values: the lower presets cap the quality factors at their values, Ultra caps
	/// nothing.
	/// </summary>
	public static class PresetData
	{
		private static readonly Dictionary<PresetType, GraphicsPreset> presets = new Dictionary<PresetType, GraphicsPreset>
		{
			{ PresetType.Custom, new GraphicsPreset(PresetType.Custom) },
			{ PresetType.Performance, Preset(PresetType.Performance, GraphicsQuality.LOW, GraphicsQuality.LOW, MSAALevel.DISABLED, BlurType.Disable, false, false, ShowMode.FullHD, true) },
			{ PresetType.Balanced, Preset(PresetType.Balanced, GraphicsQuality.MEDIUM, GraphicsQuality.MEDIUM, MSAALevel.DISABLED, BlurType.Disable, true, false, ShowMode.FullHD, true) },
			{ PresetType.Quality, Preset(PresetType.Quality, GraphicsQuality.HIGH, GraphicsQuality.MEDIUM, MSAALevel.LEVEL_1, BlurType.ReducedDownSampling, true, true, ShowMode.FullScreen, true) },
			{ PresetType.Ultra, Preset(PresetType.Ultra, GraphicsQuality.HIGH, GraphicsQuality.HIGH, MSAALevel.LEVEL_1, BlurType.Enable, true, true, ShowMode.FullScreen, false) },
		};

		private static GraphicsPreset Preset(PresetType type, GraphicsQuality texture, GraphicsQuality shadow, MSAALevel antialiasing, BlurType blur, bool particles, bool reflection, ShowMode weather, bool caps)
		{
			return new GraphicsPreset(type)
				.Set(PresetKey.TextureQuality, texture, caps)
				.Set(PresetKey.ShadowQuality, shadow, caps)
				.Set(PresetKey.AntialiasingQuality, antialiasing, caps)
				.Set(PresetKey.MotionBlurQuality, blur, caps)
				.Set(PresetKey.ShowingParticleToggle, particles)
				.Set(PresetKey.ReflectionToggle, reflection)
				.Set(PresetKey.ShowWheatherMode, weather);
		}

		public static GraphicsPreset GetPreset(PresetType type)
		{
			return presets[type];
		}
	}
}
