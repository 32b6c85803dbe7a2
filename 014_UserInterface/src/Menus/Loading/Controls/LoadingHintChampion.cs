using System;
using System.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintChampion : Sprite {
		private LoadingHintVO _loadingHintVO;
		private TextBase tf_championName;
		private global::UserInterface.Controls.StarComponent.LinearStarComponent list_tier;


		public LoadingHintVO LoadingHintVO { set { _loadingHintVO = value; RefreshDisplay(); } }

		public LoadingHintChampion() {
		}

		/// <summary>
		/// Drops the splash image once the panel leaves the stage.
		/// </summary>
		private void RemovedFromStageHandler(object sender, System.EventArgs e) {
			sprite_splashSprite.SpriteAnimator = null;
		}

		/// <summary>
		/// Binds tier rows. A row must be a one-element object array. Its element is turned into a
		/// string and looked up in the string table; any other row is skipped.
		/// </summary>
		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e) {
			if ((e.DisplayItem is LoadingHintChampionItem) == false) {
				return;
			}
			LoadingHintChampionItem item = (LoadingHintChampionItem)e.DisplayItem;
			if ((e.Data is object[]) == false) {
				return;
			}
			object[] hintInfo = (object[])e.Data;
			if ((hintInfo.Length == 1) == false) {
				return;
			}
			item.TextStrId = StringTableManager.GetInstance().GetString(hintInfo[0].ToString());
		}

		private async void RefreshDisplay() {
			// Reset picture first
			sprite_splashSprite.SpriteAnimator = null;

			if (_loadingHintVO == null) {
				// It means no data and we do not show anything
				return;
			}

			// Load picture
			var imageObj = await AssetManager.LoadUriImageAsync(_loadingHintVO.IconPath, gl2d.Renderer.LINEAR_FILTERING);
			// Name and tier are set only after the await returns, even when no image loaded.
			if (imageObj.image != null) {
				sprite_splashSprite.SpriteAnimator = new GLImage((Ixtarex.Gl2d.GLImage)imageObj.image, -1, -1);
			}
			// Champion name
			tf_championName.SetText(_loadingHintVO.Name.ToUpper());
			// Champion tier

			list_tier.Data = new ListViewDataProvider(new object[] { new object[] { _loadingHintVO.Tier } });
			// The tier was wrapped as one single-element row to match the handler's length check.
			list_tier.ItemData += HintsItemDataHandler;

			// Update event, register
			RemovedFromStageEventHandler = RemovedFromStageHandler;
		}
	}
}
