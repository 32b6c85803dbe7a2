using System;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls
{
	/// <summary>
	/// A guild's banner: its picture, loaded from the banner's path, handed to the callback once loaded.
	/// </summary>
	public class CustomGameClanBanner
	{
		public CustomGameClanBanner(string banner, Action<BitmapData> onLoaded)
		{
			Load(banner, onLoaded);
		}

		private async void Load(string banner, Action<BitmapData> onLoaded)
		{
			BitmapData picture = await AccountProfilePictures.LoadRegionalImageAsync(banner);
			if (picture != null)
				onLoaded(picture);
		}
	}

	/// <summary>
	/// Pictures of the accounts and their guilds, loaded by path.
	/// </summary>
	public static class AccountProfilePictures
	{
		/// <summary>
		/// The picture at that path, as the image loader serves it; null when it can't be loaded.
		/// </summary>
		public static async Task<BitmapData> LoadRegionalImageAsync(string path)
		{
			ImageLoadingResult result = await new ImageLoader().Load(path);
			return result.RawData;
		}
	}
}
