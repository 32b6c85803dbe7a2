/*
 * A hint row with subtitle, text and icon; setting ImagePath starts an async load that first
 * clears the icon and assigns the path only once the loader returns raw data.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintItem : Sprite {
		private string _imagePath;
		private TextBase tf_subTitle;
		private TextBase tf_text;


		public string SubtitleStrId { set { tf_subTitle.SetText(value); } }
		public string TextStrId { set { tf_text.SetText(value); } }
		public string ImagePath { set { _imagePath = value; LoadImage(); } }

		public LoadingHintItem() {
		}

		private async void LoadImage() {
			// Reset image first
			mc_itemIcon.Img = string.Empty;

			// A null or empty path leaves the icon cleared and skips loading.
			if (string.IsNullOrEmpty(_imagePath)) {
				return;
			}

			// Load image
			var image = (await BitmapLoader.LoadImage(_imagePath)).RawData;
			if (image != null) {
				mc_itemIcon.Img = _imagePath;
			}
		}
	}
}
