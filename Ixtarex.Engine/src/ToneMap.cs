/*
 * Tone maps a camera's rendered image in one post-process pass through a single material. Setting
 * the tone map type or the dirt lens flag reloads that material, and PostProcess does nothing
 * while it is missing. On each pass, the exposure and bloom components are found once on the same
 * object and updated from the source. Their textures, the dirt lens and the colour correction are
 * then bound to the material before the device draws. UpdateColorAdjustParameters rebuilds the
 * colour correction when a setting changes, and every active colour adjuster reshapes it again on
 * each frame.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System;
	using System.ComponentModel;
	using System.Linq;
	using Texture2D = Ixtarex.Engine.Texture;

	[Scriptable]
	[Component("Graphics/Post Process/ToneMap")]
	[KeepInHeadlessMode(false)]
	public partial class ToneMap : Component, IPostProcess, IDisposable, IFastAccess
	{
		public enum ToneMapTypes
		{
			Linear,
			Filmic,
			Reinhard,
			Hable,
			Compare
		}

		private float _colorCorrectSaturation;
		private Vector3 _colorCorrectBlackPoint;
		private Vector3 _colorCorrectWhitePoint;
		/// <summary>
		/// Static, so the basic exposure settings are shared by every tone map instance.
		/// </summary>
		private static bool _basicExposure;
		private static float _basicExposureValue;
		private Texture2D basicExposureTexture;
		private bool _dirtLensEnable;
		private float _dirtLensIntensity;
		private ToneMapTypes toneMapType;
		protected string dirtLensTexturePath;
		private Texture dirtLensTexture;
		private Material tonemapMaterial;
		private ExposureComponent exposureComponent;
		private BloomComponent bloomComponent;
		private float _gradingTexWhitePoint;
		private ColorAdjustParameters colorAdjustParameters;

		[Category("000.Tone Map")]
		public ToneMapTypes ToneMapType { get { return this.toneMapType; } set { this.toneMapType = value; this.UpdateMaterials(); } }

		private bool _colorCorrectEnabled;

		[Category("010.Color Correction")]
		public bool ColorCorrectEnabled { get { return _colorCorrectEnabled; } set { _colorCorrectEnabled = value; this.UpdateColorAdjustParameters(); } }
		[Category("010.Color Correction")]
		[EnabledIf("ColorCorrectEnabled")]
		public Vector3 ColorCorrectBlackPoint { get { return _colorCorrectBlackPoint; } set { _colorCorrectBlackPoint = value; this.UpdateColorAdjustParameters(); } }
		[Category("010.Color Correction")]
		[EnabledIf("ColorCorrectEnabled")]
		public Vector3 ColorCorrectWhitePoint { get { return _colorCorrectWhitePoint; } set { _colorCorrectWhitePoint = value; this.UpdateColorAdjustParameters(); } }
		[Category("010.Color Correction")]
		[EnabledIf("ColorCorrectEnabled")]
		public float ColorCorrectSaturation { get { return _colorCorrectSaturation; } set { _colorCorrectSaturation = value; this.UpdateColorAdjustParameters(); } }

		[Category("020.Basic Exposure")]
		public static bool BasicExposure { set { _basicExposure = value; } }
		[Category("020.Basic Exposure")]
		public static float BasicExposureValue { set { _basicExposureValue = value; } }

		[Category("040.Dirt Lens")]
		public bool DirtLensEnable { get { return _dirtLensEnable; } set { _dirtLensEnable = value; this.UpdateMaterials(); } }
		[Category("040.Dirt Lens")]
		[EnabledIf("DirtLensEnable")]
		public float DirtLensIntensity { get { return _dirtLensIntensity; } set { _dirtLensIntensity = value; } }
		[Category("040.Dirt Lens")]
		[FileName("Textures", "*.tga")]
		[EnabledIf("DirtLensEnable")]
		public string DirtLensTextureFile
		{
			get { return this.dirtLensTexturePath; }
			set
			{
				this.dirtLensTexturePath = value;
				// Loads a texture only for a non-empty path.
				if (!string.IsNullOrEmpty(this.dirtLensTexturePath))
				{
					this.LoadDirtLensTexture();
				}
			}
		}

		public ToneMap()
		{
		}

		public string RenderLayer { get; }
		/// <summary>
		/// Whenever the material's data changes, the dirt lens texture is reloaded from the stored
		/// path.
		/// </summary>
		private void material_DataChanged()
		{
			this.LoadDirtLensTexture();
		}
		/// <summary>
		/// The tone map material of the type, its dirt lens variant while the dirt lens is on
		/// ("ToneMap#Filmic", "ToneMap#FilmicDirtLens").
		/// </summary>
		private void UpdateMaterials()
		{
			// Unsubscribes from and disposes the previous material first. If the load below
			// returns null, PostProcessEnabled stays false and the pass count is 0.
			this.DisposeMaterials();

			this.tonemapMaterial = Material.Load("ToneMap#" + this.toneMapType + (this._dirtLensEnable ? "DirtLens" : ""));
			if (this.tonemapMaterial != null)
			{
				this.tonemapMaterial.DataChanged += this.material_DataChanged;
			}
		}

		/// <summary>
		/// Meters the exposure and blurs the bloom of the camera's source with the exposure and
		/// bloom components of the tone map's object, then draws the source through the tone map
		/// with them, the dirt lens and the colour correction (the colour adjusters of the object's
		/// subtree applied to it, in their order) into the current target.
		/// </summary>
		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			// This check ensures that tonemapMaterial is non-null for every SetParameter call
			// below.
			if (!this.PostProcessEnabled)
			{
				return;
			}

			// The lookup result is cached. While no such component is found, the lookup runs again
			// on every pass.
			this.exposureComponent = this.exposureComponent ?? (ExposureComponent)this.GameObject.FindComponent(c => c is ExposureComponent);
			this.bloomComponent = this.bloomComponent ?? (BloomComponent)this.GameObject.FindComponent(c => c is BloomComponent);

			if (this.exposureComponent != null)
			{
				this.exposureComponent.UpdateExposure(source, renderInfo);
				this.tonemapMaterial.SetParameter("ExposureTexture", this.exposureComponent.ExposureTexture);
			}

			if (this.bloomComponent != null)
			{
				// Uses the default blur count of 3, and the bloom component hands back the bloom
				// texture of the current camera.
				this.bloomComponent.UpdateBloom(source, renderInfo);
				this.tonemapMaterial.SetParameter("BloomTexture", this.bloomComponent.BloomTexture);
			}

			if (this._dirtLensEnable)
			{
				this.tonemapMaterial.SetParameter("DirtLensTexture", this.dirtLensTexture);
				this.tonemapMaterial.SetParameter("DirtLensIntensity", this._dirtLensIntensity);
			}

			ColorAdjustParameters colorAdjust = this.colorAdjustParameters;
			// Each active colour adjuster receives the output of the previous one, starting from
			// the cached parameters, so their order changes the result.
			foreach (IColorAdjuster adjuster in this.GameObject.AllActiveComponents.OfType<IColorAdjuster>())
			{
				colorAdjust = adjuster.Adjust(colorAdjust);
			}
			this.tonemapMaterial.SetParameter("ColorCorrection", colorAdjust.ColorCorrection);
			this.tonemapMaterial.SetParameter("WhitePoint", this._gradingTexWhitePoint);

			// Draws from the source with the given pass index.
			renderInfo.GraphicsDevice.PostProcess(source, this.tonemapMaterial, pass);
		}

		public ExposureComponent ExposureComponent { get { return this.exposureComponent; } }
		public BloomComponent BloomComponent { get { return this.bloomComponent; } }

		private void UpdateColorAdjustParameters()
		{
			const float numAlmostZero = 0.000001f;

			// A channel whose white and black points differ by at most 1e-6 is reset to 0 and 1.
			// For example, black (0.5, 0.2, 0) and white (0.5, 0.8, 1) become black (0, 0.2, 0)
			// and white (1, 0.8, 1).
			Vector3 direction = (this._colorCorrectWhitePoint - this._colorCorrectBlackPoint);

			if (direction.X >= -numAlmostZero && direction.X <= numAlmostZero)
			{
				// The stored fields themselves are overwritten, even when colour correction is
				// disabled.
				this._colorCorrectBlackPoint.X = 0.0f;
				this._colorCorrectWhitePoint.X = 1.0f;
			}

			if (direction.Y >= -numAlmostZero && direction.Y <= numAlmostZero)
			{
				this._colorCorrectBlackPoint.Y = 0.0f;
				this._colorCorrectWhitePoint.Y = 1.0f;
			}

			if (direction.Z >= -numAlmostZero && direction.Z <= numAlmostZero)
			{
				this._colorCorrectBlackPoint.Z = 0.0f;
				this._colorCorrectWhitePoint.Z = 1.0f;
			}

			// Without colour correction the correction is neutral: black 0, white 1, saturation 1.
			this.colorAdjustParameters = this._colorCorrectEnabled
				? new ColorAdjustParameters { BlackPoint = this._colorCorrectBlackPoint, WhitePoint = this._colorCorrectWhitePoint, Saturation = this._colorCorrectSaturation }
				: new ColorAdjustParameters { BlackPoint = new Vector3(0.0f, 0.0f, 0.0f), WhitePoint = new Vector3(1.0f, 1.0f, 1.0f), Saturation = 1.0f };
		}

		public virtual bool PostProcessEnabled { get { return this.tonemapMaterial != null; } }

		/// <summary>
		/// There is one pass when the material loaded, and none otherwise.
		/// </summary>
		public virtual int PostProcessPassCount { get { return this.PostProcessEnabled ? 1 : 0; } }
		public virtual void DisposeMaterials()
		{
			if (this.tonemapMaterial != null)
			{
				this.tonemapMaterial.DataChanged -= this.material_DataChanged;
				this.tonemapMaterial.Dispose();
				this.tonemapMaterial = null;
			}
		}

		private void LoadDirtLensTexture()
		{
			this.dirtLensTexture?.Dispose();
			this.dirtLensTexture = string.IsNullOrEmpty(this.dirtLensTexturePath) ? null : Texture.Load(this.dirtLensTexturePath);
		}

		protected override void OnCreate()
		{
			// Builds the colour parameters and loads the material from the current settings, so
			// the first PostProcess call has both.
			this.UpdateColorAdjustParameters();
			this.UpdateMaterials();
		}

		public virtual void Dispose()
		{
			this.DisposeMaterials();
			// Clears the cached components, so the next PostProcess call looks them up again.
			this.exposureComponent = null;
			this.bloomComponent = null;
		}

		/// <summary>
		/// Hidden from templates and the property grid. The value is sent to the material as
		/// "WhitePoint" on every pass.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public float WhitePoint
		{
			set
			{
				this._gradingTexWhitePoint = value;
			}
		}
	}
}
