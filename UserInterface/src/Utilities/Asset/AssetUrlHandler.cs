using Game;
using Ixtarex.Engine;

namespace UserInterface.Utilities.Asset
{
	/// <summary>
	/// Follows the asset links of the screens (a notice's action, a promotion's link).
	/// </summary>
	public static class AssetUrlHandler
	{
		/// <summary>
		/// Opens the link in the game's browser.
		/// </summary>
		public static void HandleAssetUrl(object sender, string url)
		{
			GameApplication.Instance.GameDefinition.GetComponent<BrowserComponent>(true)?.OpenUrl(url);
		}
	}
}
