namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System;
	using System.ComponentModel;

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
		/// Basic exposure settings are static and shared by all ToneMap instances.
		/// </summary>
		private static bool _basicExposure;
		private static float _basicExposureValue;
		private Texture basicExposureTexture;
		private bool _dirtLensEnable;
		private float _dirtLensIntensity;
		private ToneMapTypes toneMapType;
		protected string dirtLensTexturePath;
		private Texture dirtLensTexture;
		private Material tonemapMaterial;
		private ExposureComponent exposureComponent;
		private BloomComponent bloomComponent;
		private float _gradingTexWhitePoint;

		[Category("000.Tone Map")]
		public ToneMapTypes ToneMapType { set { this.toneMapType = value; this.UpdateMaterials(); } }

		private bool _colorCorrectEnabled;

		[Category("010.Color Correction")]
		public bool ColorCorrectEnabled { set { _colorCorrectEnabled = value; this.UpdateColorAdjustParameters(); } }
		[Category("010.Color Correction")]
		[EnabledIf("ColorCorrectEnabled")]
		public Vector3 ColorCorrectBlackPoint { set { _colorCorrectBlackPoint = value; this.UpdateColorAdjustParameters(); } }
		[Category("010.Color Correction")]
		[EnabledIf("ColorCorrectEnabled")]
		public Vector3 ColorCorrectWhitePoint { set { _colorCorrectWhitePoint = value; this.UpdateColorAdjustParameters(); } }
		[Category("010.Color Correction")]
		[EnabledIf("ColorCorrectEnabled")]
		public float ColorCorrectSaturation { set { _colorCorrectSaturation = value; this.UpdateColorAdjustParameters(); } }

		[Category("020.Basic Exposure")]
		public static bool BasicExposure { set { _basicExposure = value; } }
		[Category("020.Basic Exposure")]
		public static float BasicExposureValue { set { _basicExposureValue = value; } }

		[Category("040.Dirt Lens")]
		public bool DirtLensEnable { set { _dirtLensEnable = value; this.UpdateMaterials(); } }
		[Category("040.Dirt Lens")]
		[EnabledIf("DirtLensEnable")]
		public float DirtLensIntensity { set { _dirtLensIntensity = value; } }
		[Category("040.Dirt Lens")]
		[FileName("Textures", "*.tga")]
		[EnabledIf("DirtLensEnable")]
		public string DirtLensTextureFile
		{
			set
			{
				this.dirtLensTexturePath = value;
				// A null or empty path is still stored, but no texture load is attempted.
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
		private void material_DataChanged()
		{
			this.LoadDirtLensTexture();
		}
		private void UpdateMaterials()
		{
		}

		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
		}

		public ExposureComponent ExposureComponent { get; }
		public BloomComponent BloomComponent { get; }

		/// <summary>
		/// Keeps a nonzero black-to-white span on every channel. A channel whose white and black
		/// points differ by at most 1e-6 is reset to 0 for black and 1 for white.
		/// </summary>
		private void UpdateColorAdjustParameters()
		{
			const float numAlmostZero = 0.000001f;

			Vector3 direction = (this._colorCorrectWhitePoint - this._colorCorrectBlackPoint);

			// Example: black X 0.5 and white X 0.5 give direction X 0, so X becomes 0 and 1.
			if (direction.X >= -numAlmostZero && direction.X <= numAlmostZero)
			{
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
		}

		public virtual bool PostProcessEnabled { get; }

		public virtual int PostProcessPassCount { get; }
		public virtual void DisposeMaterials()
		{
		}

		private void LoadDirtLensTexture()
		{
		}

		protected override void OnCreate()
		{
			// Checks the initial black and white points on creation, before any setter has run.
			this.UpdateColorAdjustParameters();
		}

		/// <summary>
		/// Clears the references to the exposure and bloom components without destroying those
		/// components.
		/// </summary>
		public virtual void Dispose()
		{
			this.DisposeMaterials();
			this.exposureComponent = null;
			this.bloomComponent = null;
		}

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
