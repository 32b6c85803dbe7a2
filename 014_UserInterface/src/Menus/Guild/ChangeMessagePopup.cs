using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Aspects;


namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// Popup for changing the team message. The edit request is sent only when the new text differs
	/// from the stored one, ignoring case and surrounding whitespace.
	/// </summary>
	[Aspect]
	class ChangeMessagePopup : PopUpMenu
	{
		private GameClanComponent guildComponent;
		
		private string changedMessage = "";
		private string oldMessage = "";
		
		#region Sprites
		private TextBase tf_title;
		private TextBase tf_desc;
		private TextBase tf_MessageInput;
		private Sprite mc_MessageBg;
		private TextBase tf_MessageInputLabel;
		private Sprite mc_MessageLabel;
		private TextBase tf_characterCounter;
		private TextBase tf_lineCounter;
		#endregion

		public ChangeMessagePopup ()
		: base()
		{
		}
	
		protected override void Init()
		{
			base.Init ();

			Id = "ChangeMessagePopup";
		}

		#region Events, Handlers and Callbacks
		/// <summary>
		/// Every handler added here must be removed in UnregisterFocusedListeners. Otherwise each
		/// new focus adds another copy and a single touch runs the handler twice.
		/// </summary>
		protected override void RegisterFocusedListeners ()
		{
			btn_close.TouchEnd += CloseButtonEndHandler;
			tf_MessageInput.FocusEnd += InputMessageTextFocusOutHandler;
			tf_MessageInput.FocusBegin += InputMessageTextFocusInHandler;
			tf_MessageInput.TextChanged += InputMessageTextChangedHandler;
			btn_ok.TouchEnd += EditTouchEndHandler;
		}
		
		protected override void UnregisterFocusedListeners ()
		{
			btn_close.TouchEnd -= CloseButtonEndHandler;
			tf_MessageInput.FocusEnd -= InputMessageTextFocusOutHandler;
			tf_MessageInput.FocusBegin -= InputMessageTextFocusInHandler;
			tf_MessageInput.TextChanged -= InputMessageTextChangedHandler;
			btn_ok.TouchEnd -= EditTouchEndHandler;
		}
		
		private void CloseButtonEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.Pop ();		
		}
		
		protected override void OnPush (System.Object sender, MenuEventArgs e)
		{
			base.OnPush (sender, e);
		}
		
		protected override void OnFocusIn (System.Object sender, System.EventArgs e)
		{
			base.OnFocusIn (sender, e);
		}
		
		private void InputMessageTextChangedHandler(object sender, System.EventArgs args)
		{
			changedMessage = tf_MessageInput.Text;
			// The placeholder label shows only while the input is empty.
			mc_MessageLabel.Visible = String.IsNullOrEmpty (tf_MessageInput.Text);
		}
		
		private void InputMessageTextFocusInHandler(object sender, FocusEventArgs e)
		{
			GameSceneReference.DeviceControlDelegate.ShowKeyboard(tf_MessageInput,2,50,true);
		}
		
		private void RefreshMessageInputState()
		{
		}

		private void InputMessageTextFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshMessageInputState();
		}
		
		private void EditTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{	
			// Whitespace and case are ignored in this comparison, so "Hello " and "hello" count as
			// unchanged and OK just closes. Both fields start as "", so OK with untouched input
			// also just closes.
			if (changedMessage.ToLower().Trim().Equals(oldMessage.ToLower().Trim()) == false){
				// The lock stays held until EditGuildCallBack runs.
				LoadingLock.Lock();
				guildComponent.EditClan(loggedInProfile, this.GetName(), this.GetServer(), this.GetComment(), EditGuildCallBack);
			}
			else{
				this.Pop();
			}
		}
		
		private void EditGuildCallBack(Game.ClanOperationRequestResponse obj)
		{
			// Unlock comes before the result check, so a failed edit leaves the popup open and
			// usable.
			LoadingLock.Unlock();

			if (obj.Succeeded)
			{
				// The cast assumes the "GuildInformation" menu in this group is a
				// MenuAnsGridScreenScript.
				MenuAnsGridScreenScript clanPage = (MenuAnsGridScreenScript) this.GetGroup().Get ("GuildInformation");

				// update currently vo data
				loggedInPlayer.GetAdapter().AdaptServerDataToView(obj.ResultData);
				loggedInPlayer.Clan = (GameClanComponent)obj.ResultData;
				// This refresh runs after the adapter and Clan are updated, so the page reads the
				// new data.
				clanPage.RefreshData ();

				Pop ();
			}
		}
		#endregion
	}
}
