/*
 * Guild-war attack menu: it assigns PrematuredEndMatchupCallback on PlayerProfileComponent through
 * the type name, so the slot is shared by the type. It sets the slot on Init and whenever focused
 * listeners are registered, and clears it when they are unregistered. Choosing a tab stores it in
 * CurrentTab and calls RefreshTabDisplay. Popping the menu clears its VFX pool. The kicked popup
 * returns the player to the Guild menu, as in GuildWar.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using UserInterface.Common;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.GuildWar;
using UserInterface.Menus.Guild;
using UserInterface.Managers;
using UserInterface.Menus.Guild.Controls;
using Ixtarex.Engine;

namespace UserInterface.Menus.GuildWar {
	[Aspect]
	internal class GuildWarAttack : MenuBase, IFastAccess {
		private bool showPlayerOnly;
		private List<BattleTabs> _activeTabs;
		private Sprite mc_attackBanner;
		private Sprite mc_Log;
		private TextBase tf_teamGuildName;
		private TextBase tf_opponentGuildName;
		private TextBase tf_remaining;
		private Sprite mc_vs;
		private BitmapBase vfx_vs;
		private VFXPool cmp_vfxPool;
		private VFX vfx_burning;
		private TextBase tf_sortLabel;
		private TextBase tf_noAttackYet;
		private TextBase tf_title;
		private BitmapBase mc_separator;

		public BattleTabs CurrentTab { get; private set; }

        #region FAST ACCESS
        #endregion FAST ACCESS

        public GuildWarAttack() : base() {
		}

		protected override void Init() {

			// Setting the slot here and again in RegisterFocusedListeners means it points at this
			// menu at start and after each regain of focus.
			PlayerProfileComponent.PrematuredEndMatchupCallback = DEBUG_OnEndMatchupCallback;
		}

		protected override void RegisterFocusedListeners() {
			PlayerProfileComponent.PrematuredEndMatchupCallback = DEBUG_OnEndMatchupCallback;
		}

		protected override void UnregisterFocusedListeners() {
			// Clearing the shared slot on unfocus stops end-of-matchup responses reaching this
			// menu while another one is in front.
			PlayerProfileComponent.PrematuredEndMatchupCallback = null;
		}

		private void SurrenderTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

		private void ConfirmationCallBack(object sender, PopUpAnswer args) {
		}

		private async Task DoRewardVFX(bool isVictory, CancellationToken ct) {
		}

		protected override void OnFocusIn(object sender, EventArgs e) { }

		private void NeedUpdateCallBack(object sender, PopUpAnswer args) { }

		private void DEBUG_OnEndMatchupCallback(PlayerProfileComponent.PrematuredEndMatchupResponse response) {
		}
		protected override void OnPush(object sender, MenuEventArgs e) {
			base.OnPush(sender, e);
		}

		/// <summary>
		/// The pool is optional; when it is absent, popping does nothing.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e) {
			if (cmp_vfxPool != null) {
				cmp_vfxPool.Clear();
			}
		}

		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			UserInterfaceHelpers.ContextualHelpShow("GuildWar_Attack_Help");
		}

		private void AttackListItemTapHandler(object sender, ListViewItemEventArgs e) { }

		private void AttackListItemDataHandler(object sender, ListViewItemEventArgs e) { }

		private void FilterTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

		/// <summary>
		/// The tapped item's data becomes CurrentTab before the tab display refreshes.
		/// </summary>
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e) {
			var mc = (ListViewItem)e.DisplayItem;
			var item = (GuildWarAttackTabItem)mc;
			CurrentTab = item.data;
			RefreshTabDisplay();
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e) { }

		private void LogsItemDataHandler(object sender, ListViewItemEventArgs e) { }

		private void RefreshData() {
		}

		private void RefreshTabDisplay() {
		}

		private void ShowKickedPopup()
		{
			GenericAlert.DisplayAlert(this, new GenericAlert.PopUpParams { Title = "GENERIC_ALERT_TITLE", Message = "GUILD_CLANWAR_KICK_PLAYER_DESCRIPTION", Buttons = new[] { "GUILD_TABS_MAIN_BUTTON_TEXT" } }, KickedFromGuildPopUpCloseHandler);
		}
		private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
		{
			// Leaves the stack as it is when any Guild menu is already on it; otherwise switches
			// to Guild.
			foreach (var menu in RootManager.Instance.MenuStack.Menus)
			{
				if (menu is Guild.Guild)
				{
					return;
				}
			}
			RootManager.Instance.MenuStack.Switch(typeof(Guild.Guild), null);
		}

        /// <summary>
        /// Ignores every token, so fast access sets nothing on this menu.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
        	return;
        }

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
