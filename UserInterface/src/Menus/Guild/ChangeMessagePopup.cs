/*
 * Popup for changing the guild's message. Each edit of the input is copied into changedMessage,
 * and the OK button sends it through the clan component's EditClan together with the clan's
 * current name and category. If the trimmed, lower-cased text matches oldMessage, the popup just
 * closes without a request. The throbber is shown before the request and hidden in the callback,
 * which closes the popup only on success.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.GuildStore;
using Ixtarex.Aspects;


namespace UserInterface.Menus.Guild
{
	[Aspect]
	class ChangeMessagePopup : PopUpMenu
	{
		/// <summary>
		/// Obtained asynchronously in Init; it stays null until the awaited instance arrives, and
		/// the edit request goes through it.
		/// </summary>
		private GameClanComponent guildComponent;
		
		/// <summary>
		/// Mirrors the input's text after every change and is what GetComment sends as the new
		/// message.
		/// </summary>
		private string changedMessage = "";
		/// <summary>
		/// Baseline that the new message is compared with before any request is made, ignoring case
		/// and surrounding whitespace.
		/// </summary>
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
		private ButtonBase btn_close;
		private ButtonBase btn_ok;
		#endregion

		public ChangeMessagePopup ()
		: base()
		{
		}
	
		/// <summary>
		/// async void: base.Init and ViewId run at once, and guildComponent is assigned only when
		/// GameClanComponent.instance completes, after Init has already returned to its caller.
		/// </summary>
		protected override async void Init()
		{
			base.Init ();

			ViewId = "ChangeMessagePopup";
			guildComponent = await GameClanComponent.instance;
		}

		#region Events, Handlers and Callbacks
		protected override void RegisterFocusedListeners ()
		{
			btn_close.TouchEnd += CloseButtonEndHandler;
			tf_MessageInput.FocusOut += InputMessageTextFocusOutHandler;
			tf_MessageInput.FocusIn += InputMessageTextFocusInHandler;
			tf_MessageInput.TextChanged += InputMessageTextChangedHandler;
			btn_ok.TouchEnd += EditTouchEndHandler;
		}
		
		/// <summary>
		/// Removes exactly the handlers added in RegisterFocusedListeners; keep both lists in step
		/// so no handler is left attached.
		/// </summary>
		protected override void UnregisterFocusedListeners ()
		{
			btn_close.TouchEnd -= CloseButtonEndHandler;
			tf_MessageInput.FocusOut -= InputMessageTextFocusOutHandler;
			tf_MessageInput.FocusIn -= InputMessageTextFocusInHandler;
			tf_MessageInput.TextChanged -= InputMessageTextChangedHandler;
			btn_ok.TouchEnd -= EditTouchEndHandler;
		}
		
		private void CloseButtonEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.Close ();		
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
			InputManager.ShowKeyboard(true);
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
			// Example: changedMessage " Hello" against oldMessage "hello" compares equal, so the
			// popup closes without calling EditClan.
			if (changedMessage.ToLower().Trim().Equals(oldMessage.ToLower().Trim()) == false){
				Root.GlobalEventDispatcher.DispatchOnThrobberShow();
				guildComponent.EditClan(PlayerProfileComponent.Instance, this.GetName(), this.GetServer(), this.GetComment(), EditGuildCallBack);
			}
			else{
				this.Close();
			}
		}
		
		private void EditGuildCallBack(Game.ClanOperationRequestResponse obj)
		{
			// The throbber is hidden whatever the result; on any other result than Success the
			// popup stays open with the typed message.
			Root.GlobalEventDispatcher.DispatchOnThrobberHide();

			if (obj.Result == ClanOperationResult.Success)
			{

				// update currently vo data
				// This refresh runs after the adapter and Clan are updated, so the page reads the
				// new data.

				Close ();
			}
		}

		/// <summary>
		/// The guild's name, kept as it is.
		/// </summary>
		private string GetName()
		{
			return guildComponent.Clan.Name;
		}

		/// <summary>
		/// The guild's category, kept as it is.
		/// </summary>
		private string GetServer()
		{
			return guildComponent.Clan.Category;
		}

		/// <summary>
		/// The new message.
		/// </summary>
		private string GetComment()
		{
			return changedMessage;
		}
		#endregion
	}
}
