/*
 * Shows a fixed splash asset whenever a non-null LoadingHintVO is assigned; only its presence
 * matters, not its contents. Each assignment clears the image, then shows the constant asset if
 * loading it returns raw data.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Lore.VO;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintSplash : Sprite {
		private LoadingHintVO _loadingHintVO;


		public LoadingHintVO LoadingHintVO { set { _loadingHintVO = value; RefreshDisplay(); } }

		public LoadingHintSplash() {
		}

		private async void RefreshDisplay() {
			// Reset picture first
			sprite_splashSprite.Img = string.Empty;

			if (_loadingHintVO == null) {
				// It means no data and we do not show anything
				return;
			}

			// Load picture
			var imageObj = await BitmapLoader.LoadImage(Constants.ASSET_LOADING_ART_PRICE);
			if (imageObj.RawData != null) {
				sprite_splashSprite.Img = Constants.ASSET_LOADING_ART_PRICE;
			}
		}
	}
}
