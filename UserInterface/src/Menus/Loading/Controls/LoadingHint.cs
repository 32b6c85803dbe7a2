/*
 * Displays one loading hint built from a LoadingHintVO: assigning the property stores it and
 * redraws the icon, a subtitle naming the hero, the hint text and a list of hint rows. The list
 * raises ItemData per row, and HintsItemDataHandler fills each LoadingHintItem from a three-entry
 * array. Leaving the stage clears the icon image.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using static UserInterface.Utils;
using UserInterface.Extensions;
using UserInterface.Managers;

namespace UserInterface.Menus.Loading.Controls {
	public partial class LoadingHint : Sprite {
		private LoadingHintVO _loadingHintVO;
		private TextBase tf_title;


		/// <summary>
		/// Assigning null keeps whatever was drawn before, since RefreshDisplay returns early
		/// without clearing anything.
		/// </summary>
		public LoadingHintVO LoadingHintVO { set { _loadingHintVO = value; RefreshDisplay(); } }

		public LoadingHint() {
		}

		private void RemovedFromStageHandler(object sender, System.EventArgs e) {
			mc_itemIcon.Img = string.Empty;
		}

		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e) {
			if ((e.DisplayItem is LoadingHintItem) == false) {
				return;
			}
			LoadingHintItem item = (LoadingHintItem)e.DisplayItem;
			if ((e.Data is object[]) == false) {
				return;
			}
			object[] hintInfo = (object[])e.Data;
			// Only arrays of exactly three entries are used: image path, subtitle id (uppercased)
			// and text id; any other shape leaves the row as it was.
			if ((hintInfo.Length == 3) == false) {
				return;
			}
			item.ImagePath = (string)hintInfo[0];
			item.SubtitleStrId = ((string)hintInfo[1]).ToUpper();
			item.TextStrId = (string)hintInfo[2];
			this.CenterSelfTextsLocalX();
		}

		private void RefreshDisplay() {
			if (_loadingHintVO == null) {
				// It means no data and we do not show anything
				return;
			}

			// Load picture
			mc_itemIcon.Img = _loadingHintVO.IconPath;
			// Current hero
			var heroName = HeroUtils.GetName(_loadingHintVO.HeroId).ToUpper();
			tf_subTitle.SetText($"{LocalizationManager.GetString("game_lb_loading_tips_is_meant_for")}: {heroName}");
			// Hint text
			tf_text.SetText(LocalizationManager.GetString(_loadingHintVO.HintImageTitleStrId));
			// List items
			list_hints.DataProvider = _loadingHintVO.HintTextItems;
			list_hints.ItemData += HintsItemDataHandler;
			// Center
			this.CenterSelfTextsLocalX();

			// Update event, register
			RemovedFromStage += RemovedFromStageHandler;
		}
	}
}
