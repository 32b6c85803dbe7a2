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
		/// <summary>
		/// Every setter sets BlendChanged, so assigning even an unchanged value asks for the blend
		/// to be made again.
		/// </summary>
		public bool BlendChanged { get; set; }

		public float Amount
		{
			set { amount = value; BlendChanged = true; }
		}

		/// <summary>
		/// The vector setters mark the blend changed like the float setters.
		/// </summary>
		public Vector3 BlackPointOffset
		{
			set
			{
				BlendChanged = true;
			}
		}

		public Vector3 WhitePointOffset
		{
			set
			{
				BlendChanged = true;
			}
		}

		public float SaturationOffset
		{
			set { saturationOffset = value; BlendChanged = true; }
		}

		public Vector3 BlackPointScale
		{
			set
			{
				BlendChanged = true;
			}
		}

		public Vector3 WhitePointScale
		{
			set
			{
				BlendChanged = true;
			}
		}

		public float SaturationScale
		{
			set { saturationScale = value; BlendChanged = true; }
		}
	}
}
