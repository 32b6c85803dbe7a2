using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Loads an image file (found in the data folders) into a result holding its data and a bitmap of it.
	/// </summary>
	public static class BitmapLoader
	{
		public static Task<ImageLoadingResult> LoadImage(string path)
		{
			BitmapData bitmapData = BitmapData.FromFile(path);
			ImageLoadingResult result = new ImageLoadingResult(bitmapData != null);
			if (bitmapData != null)
			{
				result.RawData = bitmapData;
				result.Sprite = new Bitmap(bitmapData);
			}
			return Task.FromResult(result);
		}
	}
}
