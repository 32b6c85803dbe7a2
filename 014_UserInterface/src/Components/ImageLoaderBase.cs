namespace UserInterface.Components
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Util;
	using System.Runtime;

	public class ImageLoaderBase : ImageLoader, IFastAccess
	{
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
