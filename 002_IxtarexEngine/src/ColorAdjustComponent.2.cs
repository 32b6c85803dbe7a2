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
		/// Every setter calls Create and sets BlendChanged, so assigning even an unchanged value
		/// triggers a rebuild.
		/// </summary>
		public float Amount
		{
			set { amount = value; Create(); BlendChanged = true; }
		}

		/// <summary>
		/// The vector setters go through the same rebuild path as the float setters.
		/// </summary>
		public Vector3 BlackPointOffset
		{
			set
			{
				Create();
				BlendChanged = true;
			}
		}

		public Vector3 WhitePointOffset
		{
			set
			{
				Create();
				BlendChanged = true;
			}
		}

		public float SaturationOffset
		{
			set { saturationOffset = value; Create(); BlendChanged = true; }
		}

		public Vector3 BlackPointScale
		{
			set
			{
				Create();
				BlendChanged = true;
			}
		}

		public Vector3 WhitePointScale
		{
			set
			{
				Create();
				BlendChanged = true;
			}
		}

		public float SaturationScale
		{
			set { saturationScale = value; Create(); BlendChanged = true; }
		}
	}
}
