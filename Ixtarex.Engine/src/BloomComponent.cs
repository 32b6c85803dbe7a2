namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;

	[Component("Graphics/Post Process/Bloom")]
	public class BloomComponent : Component, IFastAccess
	{
		/// <summary>
		/// Static, so Enable switches bloom for every BloomComponent at once, not per instance.
		/// </summary>
		static bool _enabled;

		private float _intensity;
		private float _threshold;
		private float _clamp;

		private bool _advanced;
		private float _sigma;
		private float _sigmaScale;
		private BloomSampling _sampling;
		private float _tailLoss;

		/// <summary>
		/// One Bloom per camera handle, created lazily in UpdateBloom and disposed in OnDestroy.
		/// </summary>
		private Dictionary<IntPtr, Bloom> blooms;

		/// <summary>
		/// Enables/disables the Bloom post effect.
		/// </summary>
		/// <value>Enable.</value>
		public static bool Enable { set { _enabled = value; } }

		protected override void OnCreate()
		{
			_intensity = 2;
			_clamp = 0;
			_threshold = 1;

			_advanced = false;
			_sigma = 2.5f;
			// Default sigma scale is one third, about 0.333.
			_sigmaScale = 1.0f / 3.0f;
			_sampling = BloomSampling.High;
			_tailLoss = 0.5f;
		}

		protected override void OnDestroy()
		{
			if (blooms != null)
			{
				foreach (var bloom in blooms.Values)
				{
					bloom.Dispose();
				}

				// Set to null after disposing so a later UpdateBloom builds a fresh dictionary
				// instead of reusing disposed blooms.
				blooms = null;
			}
		}

		/// <summary>
		/// Updates the bloom post effect.
		/// </summary>
		/// <param name="source">Source renderine.</param>
		/// <param name="renderInfo">Render info.</param>
		/// <param name="blurCount">Blur count.</param>
		public void UpdateBloom(RenderTarget source, RenderInfo renderInfo, int blurCount = 3)
		{
			if (blooms == null)
			{
				blooms = new Dictionary<IntPtr, Bloom>();
			}

			Bloom bloom;

			// Cameras are told apart by their native handle; the first call for a camera creates
			// its Bloom, and later calls reuse it.
			if (!blooms.TryGetValue(renderInfo.Camera.CameraInfo.Camera, out bloom))
			{
				bloom = new Bloom();
				blooms[renderInfo.Camera.CameraInfo.Camera] = bloom;
			}

			// The settings reach the camera's bloom before each frame; the tail loss of its last
			// kernel comes back.
			bloom.Enabled = _enabled;
			bloom.Intensity = _intensity;
			bloom.Threshold = _threshold;
			bloom.Clamp = _clamp;
			bloom.Sigma = _sigma;
			bloom.SigmaScale = _sigmaScale;
			bloom.Sampling = _sampling;

			bloom.PrepareBloom(source, renderInfo, blurCount);

			TailLoss = bloom.TailLoss;
			BloomTexture = bloom.Texture;
		}

		/// <summary>
		/// The blurred bright pass of the last updated camera; null while bloom is off.
		/// </summary>
		public Texture BloomTexture { get; private set; }

		/// <summary>
		/// Sets the intensity.
		/// </summary>
		/// <value>The intensity.</value>
		public float Intensity { get { return _intensity; } set { _intensity = value; } }
		/// <summary>
		/// Sets the threshold.
		/// </summary>
		/// <value>The threshold.</value>
		public float Threshold { get { return _threshold; } set { _threshold = value; } }
		/// <summary>
		/// Sets the clamp.
		/// </summary>
		/// <value>The clamp.</value>
		public float Clamp { get { return _clamp; } set { _clamp = value; } }

		/// <summary>
		/// Factor of the intensity in the bloom's final composite (set by the template).
		/// </summary>
		public float ConvolveBloom_Constant { get; set; }
		/// <summary>
		/// Factor of the threshold in the bloom's final composite (set by the template).
		/// </summary>
		public float ConvolveBloom_ExpConstant { get; set; }

		/// <summary>
		/// Enables/disables advanced or simple bloom.
		/// </summary>
		/// <value>Advanced falg.</value>
		[TemplateIgnore(true)]
		public bool Advanced
		{
			set
			{
				_advanced = value;
			}
		}

		/// <summary>
		/// Sets the sigma parameter used in gauss blur.
		/// </summary>
		/// <value>The sigma.</value>
		[VisibleIf("Advanced")]
		public float Sigma { get { return _sigma; } set { _sigma = value; } }

		/// <summary>
		/// Sets the sigma scale factor.
		/// </summary>
		/// <value>The sigma scale.</value>
		[VisibleIf("Advanced")]
		public float SigmaScale { get { return _sigmaScale; } set { _sigmaScale = value; } }

		/// <summary>
		/// Sets the sampling.
		/// </summary>
		/// <value>The sampling.</value>
		[VisibleIf("Advanced")]
		public BloomSampling Sampling { get { return _sampling; } set { _sampling = value; } }

		/// <summary>
		/// Gets a value indicating the tail loss value.
		/// </summary>
		/// <value>The tail loss.</value>
		[VisibleIf("Advanced")]
		[Browsable(true)]
		public float TailLoss
		{
			get
			{
				return _tailLoss;
			}
			// Only this class can set the tail loss (each bloom update hands back its kernel's);
			// callers can read it, and OnCreate sets it to 0.5.
			private set
			{
				_tailLoss = value;
			}
		}
	}
}
