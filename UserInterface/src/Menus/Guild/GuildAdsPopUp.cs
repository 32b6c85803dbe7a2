/*
 * Offers the player two ways into a team and a way out. The join and create buttons each push
 * their menu onto the root menu stack by type name and then force-close this popup, while the
 * close button only force-closes it. Button handlers are attached when the popup gains focus and
 * detached when it loses focus.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.Rewards;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// Prompt inviting the player to join or create a team. Each choice opens its menu through
	/// MenuManager and then force-closes this popup.
	/// </summary>
	[Aspect]
	public class GuildAdsPopUp : PopUpMenu
	{
		# region UIComponents
		private TextBase tf_title;
		private Sprite mc_rewardHolder;
		private ButtonBase btn_JoinGuild;
		private ButtonBase btn_CreateGuild;
		private ButtonBase btn_close;
		# endregion
		
		private RewardVO _rewardVO;
		private List<string> _hints;

		public GuildAdsPopUp ()
		: base()
		{
		}
		
		protected override void Init()
		{
			base.Init();
			this.ViewId = "GuildAdsPopUp";
		}
		
		protected override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// Each handler added here needs a matching removal in UnregisterFocusedListeners, or every
		/// refocus adds another copy and one touch runs it several times.
		/// </summary>
		protected override void RegisterFocusedListeners ()
		{
			btn_JoinGuild.TouchEnd += JoinGuildTouchEndHandler;
			btn_CreateGuild.TouchEnd += CreateGuildTouchEndHandler;
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
		}
		
		protected override void UnregisterFocusedListeners ()
		{
			btn_JoinGuild.TouchEnd -= JoinGuildTouchEndHandler;
			btn_CreateGuild.TouchEnd -= CreateGuildTouchEndHandler;
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
		}
		
		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}
						
		protected override void OnFocusOut (object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}
		
		#region Handlers
		private void JoinGuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The target menu is shown before this popup closes.
			Managers.RootManager.Instance.MenuStack.Push(Type.GetType("UserInterface.Menus.Guild.JoinGuild"));
			ForceClose ();
		}
		
		private void CreateGuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The string must be the namespace-qualified name of CreateGuild, since Type.GetType
			// returns null for a name it cannot resolve.
			Managers.RootManager.Instance.MenuStack.Push(Type.GetType("UserInterface.Menus.Guild.CreateGuild"));
			ForceClose ();
		}

		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		/// <summary>
		/// Unlike the other two buttons, this one pushes nothing.
		/// </summary>
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Closing opens no other menu.
			ForceClose ();
		}
		#endregion
	}
}
