namespace UserInterface.Components
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Util;
	using System.Runtime;

	public class ImageLoaderBase : ImageLoader, IFastAccess
	{
		/// <summary>
		/// Shows its image in a width by height box (an empty box by default).
		/// </summary>
		public ImageLoaderBase(float width = 0f, float height = 0f)
			: base(new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0f, 0f, width, height))
		{
		}

		/// <summary>
		/// Only the setter is overridden here, so any getter from ImageLoader stays in effect.
		/// </summary>
		public override string ImagePath
		{
			set { }
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
