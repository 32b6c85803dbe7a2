/*
 * Displays a champion hint: assigning the LoadingHintVO clears the splash image, then, for a
 * non-null value, loads the icon, writes the champion name in upper case and sets the tier stars.
 * HintsItemDataHandler fills a LoadingHintChampionItem from a one-entry array, localizing that
 * entry itself. Leaving the stage clears the splash image.
 */
using System;
using System.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHintChampion : Sprite {
		private LoadingHintVO _loadingHintVO;
		private TextBase tf_championName;
		private global::UserInterface.Controls.StarComponent.LinearStarComponent list_tier;


		public LoadingHintVO LoadingHintVO { set { _loadingHintVO = value; RefreshDisplay(); } }

		public LoadingHintChampion() {
		}

		private void RemovedFromStageHandler(object sender, System.EventArgs e) {
			sprite_splashSprite.Img = string.Empty;
		}

		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e) {
			if ((e.DisplayItem is LoadingHintChampionItem) == false) {
				return;
			}
			LoadingHintChampionItem item = (LoadingHintChampionItem)e.DisplayItem;
			if ((e.Data is object[]) == false) {
				return;
			}
			object[] hintInfo = (object[])e.Data;
			// Exactly one entry is expected; its ToString result is the string id passed to
			// LocalizationManager.
			if ((hintInfo.Length == 1) == false) {
				return;
			}
			item.TextStrId = LocalizationManager.GetString(hintInfo[0].ToString());
		}

		private async void RefreshDisplay() {
			// Reset picture first
			sprite_splashSprite.Img = string.Empty;

			if (_loadingHintVO == null) {
				// It means no data and we do not show anything
				return;
			}

			// Load picture
			var imageObj = await BitmapLoader.LoadImage(_loadingHintVO.IconPath);
			// Name and tier are set only after the awaited image load completes; the path is shown
			// only when the loader returned raw data, otherwise the splash stays blank from the
			// reset.
			if (imageObj.RawData != null) {
				sprite_splashSprite.Img = _loadingHintVO.IconPath;
			}
			// Champion name
			tf_championName.SetText(_loadingHintVO.Name.ToUpper());
			// Champion tier

			list_tier.Tier = _loadingHintVO.Tier;
			// The tier list shows the hint's tier.

			// Update event, register
			RemovedFromStage += RemovedFromStageHandler;
		}
	}
}
