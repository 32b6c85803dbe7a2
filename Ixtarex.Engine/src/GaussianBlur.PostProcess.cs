namespace Ixtarex.Engine
{
	using System;
	using System.Diagnostics;
	using Ixtarex.Templates;
	using Ixtarex.Sequences;
	using Ixtarex.Logs;
	using Ixtarex.Util;
	using TemplateFactory = Ixtarex.Templates.TemplateActivator;

	/// <summary>
	/// <para>Gaussian blur, a blur effect using a Gaussian kernel.</para>
	/// </summary>
	[ComponentAttribute("Graphics/Post Process/Gaussian Blur")]
	[KeepInHeadlessMode(false)]
	public partial class GaussianBlur : Component, IPostProcess, IDisposable
	{
		/// <summary>
		/// Number of taps in one 1D filter. Each filter array holds two copies of it: 2 * 15 = 30
		/// floats.
		/// </summary>
		public const int FilterKernelSize = 15;

		private float amount = 1.0f;
		private float sigmaHorizontal = 1.0f;
		private float sigmaVertical = 1.0f;

		// Both the horizontal and vertical filter have the same size and are packed into a single float[] array
		private float[] blurHFilter = new float[2 * FilterKernelSize];
		private float[] blurVFilter = new float[2 * FilterKernelSize];

		private Material blurHMaterial;
		private Material blurVMaterial;

		///Computes the kernel for a 1D gaussian blur filter with a given sigma value.
		///@param sigma Standard deviation of the Gaussian kernel.
		///@param outFilter The array where the filter is written to.
		///@sequenceApi{Graphic.Effect.GaussianBlur.ComputeGaussianFilter1D}
		public static void ComputeGaussianFilter1D(float sigma, float[] outFilter)
		{
			// Compute the Gaussian values
			float sigmaDoubledSquared = 2.0f * (sigma * sigma);

			// x runs from -7 to 7 because 15 / 2 is 7 in integer division. The weight is
			// exp(-x²/(2σ²)), so the centre tap is always 1 and the weights are not scaled to sum
			// to one. With sigma 1, x = ±1 gives about 0.607 and x = ±2 about 0.135.
			for (int i = 0; i < 15; ++i)
			{
				int x = i - 15 / 2;

				outFilter[i] = (float)Math.Exp(-(x * x) / sigmaDoubledSquared);
			}
		}

		public string RenderLayer
		{
			get { return ""; } // all
		}

		/// <summary>
		/// After computing each kernel, the first 15 weights are copied into the second half of
		/// each array, so the shader receives the same kernel twice.
		/// </summary>
		private void UpdateFilters()
		{
			ComputeGaussianFilter1D(sigmaHorizontal, blurHFilter);
			ComputeGaussianFilter1D(sigmaVertical, blurVFilter);

			for (int i = 0; i < 15; ++i)
			{
				blurHFilter[15 + i] = blurHFilter[i];
				blurVFilter[15 + i] = blurVFilter[i];
			}
		}

		public float Amount
		{
			get { return amount; }
			set { amount = value; }
		}

		public float SigmaHorizontal
		{
			get { return sigmaHorizontal; }
			set { sigmaHorizontal = value; UpdateFilters(); }
		}

		public float SigmaVertical
		{
			get { return sigmaVertical; }
			set { sigmaVertical = value; UpdateFilters(); }
		}

		public virtual void Dispose()
		{
			DisposeMaterial();
		}

		public virtual bool PostProcessEnabled
		{
			// Disabled when either sigma is NaN or amount is about zero, so an amount of 0 skips
			// both passes.
			get { return !float.IsNaN(sigmaHorizontal) && !float.IsNaN(sigmaVertical) && Math.Approximately(amount, 0.0f) == false; }
		}

		public virtual int PostProcessPassCount
		{
			get { return 2; }
		}

		/// <summary>
		/// Pass 0 blurs source horizontally into target. Pass 1 blurs target vertically back into
		/// source, so the final result ends up in source. Pass 1 relies on pass 0 having written
		/// target.
		/// </summary>
		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			if (pass == 0)
			{
				float w = source.Width;
				float h = source.Height;

				// Doesn't need to be of constructed type.
				if (blurHMaterial == null)
				{
					// Loaded on first use and reused until DisposeMaterial clears it.
					blurHMaterial = Material.Load("Default/Techniques/GaussianBlur_Horizontal.bdae#GaussianBlur");
				}

				blurHMaterial.SetFloatArray("gBlurFilterH", blurHFilter);
				// Texture size followed by texel size. For 1024×512 this is (1024, 512, 1/1024,
				// 1/512).
				blurHMaterial.SetFloat4("gBlurAttributes", new Vector4(w, h, 1.0f / w, 1.0f / h));
				// amount is passed only in the horizontal pass; the vertical pass uses 1, so
				// amount is applied once.
				blurHMaterial.SetFloat4("gColorAttributes", new Vector4(0.0f, 0.0f, amount, 0.0f));

				// Blur source into target using target as a temp RT. 
				renderInfo.GraphicsDevice.PushRenderTarget(target);
				renderInfo.GraphicsDevice.PostProcess(source, blurHMaterial, 0);
				renderInfo.GraphicsDevice.PopRenderTarget();
			}
			else // pass = 1
			{
				// Verticle blur
				float w = target.Width;
				float h = target.Height;

				// Doesn't need to be of constructed type.
				if (blurVMaterial == null)
				{
					blurVMaterial = Material.Load("Default/Techniques/GaussianBlur_Vertical.bdae#GaussianBlur");
				}

				blurVMaterial.SetFloatArray("gBlurFilterV", blurVFilter);
				blurVMaterial.SetFloat4("gBlurAttributes", new Vector4(w, h, 1.0f / w, 1.0f / h));
				blurVMaterial.SetFloat4("gColorAttributes", new Vector4(0.0f, 0.0f, 1.0f, 0.0f));

				// Blur the temp into the output (source) RT
				renderInfo.GraphicsDevice.PushRenderTarget(source);
				renderInfo.GraphicsDevice.PostProcess(target, blurVMaterial, 0);
				renderInfo.GraphicsDevice.PopRenderTarget();
			}
		}

		public void DisposeMaterial()
		{
			if (blurHMaterial != null)
			{
				blurHMaterial.Dispose();
				blurVMaterial.Dispose();

				// With the fields nulled, the next PostProcess loads fresh materials.
				blurHMaterial = null;
				blurVMaterial = null;
			}
		}

		/// <summary>
		/// Filters are rebuilt after every update, except while a template is being constructed.
		/// </summary>
		public override void OnPostUpdate()
		{
			if (TemplateFactory.Constructing() == false)
			{
				UpdateFilters();
			}
		}
	}
}
