/*
 * A MenuBase that holds a GameClanComponent and a list of selected entries as strings, a
 * preselected team list, and flags for auto mode, registration, waiting for war and a cheat
 * toggle. Member list items raise hold, select, deselect and data events, each routed to its own
 * handler. The counter text and RecalculateMembersCounter sit alongside these handlers.
 * Start-battle touches go through an async handler, and generic-alert popups answer through
 * ConfirmationCallBack, NeedUpdateCallBack and KickedFromGuildPopUpCloseHandler.
 */
namespace UserInterface.Menus.GuildWar
{
	using Game;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Util;
	using System;
	using System.Collections.Generic;
	using Controls;
	using UserInterface.Controls.GenericAlert;
	using UserInterface.Components;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Managers;
	using Utilities;
	using Ixtarex.Aspects;
	
	internal class GuildWarWarriorsSelection : UserInterface.Components.MenuBase, Ixtarex.Aspects.IFastAccess
	{
		public GuildWarWarriorsSelection()
		{
		}

		protected override void Init()
		{
		}

		protected override void RegisterFocusedListeners()
		{
		}

		protected override void UnregisterFocusedListeners()
		{
		}

		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// async void, so a caller cannot await its completion. Its only input is the
		/// GuildwarStatus value from PlayerProfileComponent.
		/// </summary>
		private async void RefreshDisplay(Game.PlayerProfileComponent.GuildwarStatus guildWarStatus)
		{
		}

		/// <summary>
		/// Its (sender, object param) signature matches a completion callback from
		/// mc_nextRefreshTimer.
		/// </summary>
		private void Mc_nextRefreshTimerComplete(object sender, object param)
		{
		}

		private void AutoTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		private void HelpTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		private void MembersItemHoldHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		private void MembersItemDeselectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// Parameterless and private, so it can only be driven from inside this menu.
		/// </summary>
		private void RecalculateMembersCounter()
		{
		}

		private void MembersItemSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		private void MembersItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// async void touch handler: the touch event returns to the caller before any awaited work
		/// inside it finishes.
		/// </summary>
		private async void StartBattleTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Receives a PopUpAnswer from a generic alert; NeedUpdateCallBack and
		/// KickedFromGuildPopUpCloseHandler take the same argument type.
		/// </summary>
		private void ConfirmationCallBack(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
		{
		}

		private void NeedUpdateCallBack(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
		{
		}

		private void ShowKickedPopup()
		{
		}

		private void KickedFromGuildPopUpCloseHandler(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private Game.GameClanComponent guildComponent;
		private UserInterface.Components.TextBase tf_title;
		/// <summary>
		/// Despite its name, the list holds strings, not integer positions.
		/// </summary>
		private System.Collections.Generic.List<string> SelectedIndexes;
		private bool isCheatOn;
		private bool isAuto;
		private bool _isRegistration;
		private bool waitWar;
		/// <summary>
		/// A separate list from SelectedIndexes, also keyed by strings.
		/// </summary>
		private System.Collections.Generic.List<string> preselectedTeam;
		private UserInterface.Components.TextBase tf_counter;
		private UserInterface.Components.TextBase tf_desc;
		private UserInterface.Components.BitmapBase mc_icon;
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_writOfWarHolder;
		private UserInterface.Components.TextBase tf_writOfWarLabel;
		private UserInterface.Components.BitmapBase tf_writOfWarIcon;
		private UserInterface.Components.TextBase tf_writOfWarCounterLabel;
		/// <summary>
		/// A TimerText control paired with Mc_nextRefreshTimerComplete above.
		/// </summary>
		private UserInterface.Components.TimerText mc_nextRefreshTimer;
		private UserInterface.Components.BitmapBase mc_writOfWarBg;
		/// <summary>
		/// Uses the SettingsCheckBox control from UserInterface.Menus.Setting.Controls.
		/// </summary>
		private UserInterface.Menus.Setting.Controls.SettingsCheckBox mc_autoCheckBox;
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
