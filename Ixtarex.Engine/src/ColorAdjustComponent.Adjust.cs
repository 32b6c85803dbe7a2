namespace Ixtarex.Engine
{
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Logs;
	using Ixtarex.Util;

	/// <summary>
	/// <para>Color Adjustment component.</para>
	/// </summary>
	[ComponentAttribute("Graphics/Color Adjust")]
	public partial class ColorAdjustComponent : Component, IColorAdjuster
	{
		private Vector3 blackPointOffset;
		private Vector3 whitePointOffset;
		private Vector3 blackPointScale = new Vector3(1.0f, 1.0f, 1.0f);
		private Vector3 whitePointScale = new Vector3(1.0f, 1.0f, 1.0f);

		/// <summary>
		/// This adjustment at its amount, as a scale and an offset of each value it adjusts.
		/// </summary>
		private ColorAdjustParameters blendScale;
		private ColorAdjustParameters blendOffset;

		/// <summary>
		/// Every setter calls Create and sets BlendChanged, so assigning even an unchanged value
		/// triggers a rebuild.
		/// </summary>
		public bool BlendChanged { get; set; }

		protected override void OnCreate()
		{
			Create();
		}

		/// <summary>
		/// Makes the blend of the adjustment with its amount a: a value v becomes
		/// v + a * (v * scale + offset - v), that is v * (1 + a * (scale - 1)) + a * offset, so an
		/// amount of 0 leaves the correction as it is.
		/// </summary>
		private void Create()
		{
			Vector3 one = new Vector3(1.0f, 1.0f, 1.0f);
			blendScale = new ColorAdjustParameters
			{
				BlackPoint = Vector3.Lerp(one, blackPointScale, amount),
				WhitePoint = Vector3.Lerp(one, whitePointScale, amount),
				Saturation = 1.0f + amount * (saturationScale - 1.0f)
			};
			blendOffset = new ColorAdjustParameters
			{
				BlackPoint = blackPointOffset * amount,
				WhitePoint = whitePointOffset * amount,
				Saturation = saturationOffset * amount
			};
		}

		public ColorAdjustParameters Adjust(ColorAdjustParameters parameters)
		{
			return new ColorAdjustParameters
			{
				BlackPoint = parameters.BlackPoint * blendScale.BlackPoint + blendOffset.BlackPoint,
				WhitePoint = parameters.WhitePoint * blendScale.WhitePoint + blendOffset.WhitePoint,
				Saturation = parameters.Saturation * blendScale.Saturation + blendOffset.Saturation
			};
		}

		public float Amount
		{
			get { return amount; }
			set { amount = value; Create(); BlendChanged = true; }
		}

		/// <summary>
		/// The vector setters go through the same rebuild path as the float setters.
		/// </summary>
		public Vector3 BlackPointOffset
		{
			get { return blackPointOffset; }
			set
			{
				blackPointOffset = value;
				Create();
				BlendChanged = true;
			}
		}

		public Vector3 WhitePointOffset
		{
			get { return whitePointOffset; }
			set
			{
				whitePointOffset = value;
				Create();
				BlendChanged = true;
			}
		}

		public float SaturationOffset
		{
			get { return saturationOffset; }
			set { saturationOffset = value; Create(); BlendChanged = true; }
		}

		public Vector3 BlackPointScale
		{
			get { return blackPointScale; }
			set
			{
				blackPointScale = value;
				Create();
				BlendChanged = true;
			}
		}

		public Vector3 WhitePointScale
		{
			get { return whitePointScale; }
			set
			{
				whitePointScale = value;
				Create();
				BlendChanged = true;
			}
		}

		public float SaturationScale
		{
			get { return saturationScale; }
			set { saturationScale = value; Create(); BlendChanged = true; }
		}
	}
}
