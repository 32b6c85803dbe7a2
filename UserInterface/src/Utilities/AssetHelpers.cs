using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Helpers for the movie's assets.
	/// </summary>
	public static class AssetHelpers
	{
		/// <summary>
		/// Gives the asset the area its touches are taken in.
		/// </summary>
		public static void UpdateHitBounds(InteractiveObject asset, Rectangle bounds)
		{
			asset.HitRect = bounds;
		}
	}
}
