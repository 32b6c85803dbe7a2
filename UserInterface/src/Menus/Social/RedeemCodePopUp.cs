/*
 * Provides a pop-up for entering a redeem code and sending it through the online platform's redeem
 * request manager. While the pop-up has focus, it listens to the close button and to the input
 * field's focus and text changes. Each text change rebuilds the display. With text present, the
 * title shows the code and the validate button is armed. With no text, a prompt shows and the
 * button is disarmed. A validate press sends the code. A failed response re-arms the button for
 * another try, and a successful one drops the response subscription.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using static Ixtarex.Log;
using Platform= Ixtarex.OnlinePlatform.Platform;

namespace UserInterface.Menus.Social
{
	public class RedeemCodePopUp : PopUpMenu, IFastAccess
	{
		#region Variables
		/// <summary>
		/// Path loaded into the request icon by OnIconDownloaded.
		/// </summary>
		private string _downloadedIconPath;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion Variables
        #region Components
        private Sprite mc_inputHitzone;
		private TextBase tf_title;
		private TextBase tf_input;
		private TextBase tf_empty;
		private TextBase tf_desc;

        #endregion Components
        #region Methods
        public RedeemCodePopUp()
			: base()
		{
		}

		protected override void Init()
		{
			base.Init();
		}

		protected override void Destroy()
		{
			base.Destroy();
		}
		
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

		}
		
		protected override void RegisterFocusedListeners()
		{
			// The listeners it may still hold go first, so each is added once.
			UnregisterFocusedListeners();
			// The close button is a BitmapBase child of mc_content found by name, not a
			// SpriteButton.
			BitmapBase closeBtn = mc_content.GetChildByName<BitmapBase>(UIConstants.CLOSE);
			closeBtn.TouchEnd += CloseBtnTouchEndHandler;

			// The input field must exist; the focus handlers and RefreshDisplay all read it.
			Assert(tf_input != null);
			tf_input.FocusIn += InputFocusInHandler;
			tf_input.FocusOut += InputFocusOutHandler;
			tf_input.TextChanged += TextChangedHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			
			BitmapBase closeBtn = mc_content.GetChildByName<BitmapBase>(UIConstants.CLOSE);
			closeBtn.TouchEnd -= CloseBtnTouchEndHandler;

			Assert(tf_input != null);
			tf_input.FocusIn -= InputFocusInHandler;
			tf_input.FocusOut -= InputFocusOutHandler;
			tf_input.TextChanged -= TextChangedHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Refreshing on each focus-in makes the title, prompt and validate button match the
			// input's current text.
			RefreshData();
		}

        private void ValidateTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // With no text the touch returns early without stopping propagation, so it reaches
            // other listeners.
            if (string.IsNullOrEmpty(tf_input.Text))
            {
                return;
            }

            touchEvent.StopPropagation();
            // The sender must be a SpriteButton, because the handler is subscribed only through
            // ClickHandler.
            SpriteButton SpBtn = (SpriteButton)sender;
            // The button is disarmed so only one request is in flight; OnRedeemRequestResponse
            // re-arms it on failure.
            SpBtn.ClickHandler -= ValidateTouchEndHandler;
            // Removing before adding leaves this pop-up subscribed once, however many times
            // validate is pressed.
            Platform.Instance().GetRedeemRequestManager().OnResponse -= OnRedeemRequestResponse;
            Platform.Instance().GetRedeemRequestManager().OnResponse += OnRedeemRequestResponse;
            Platform.Instance().GetRedeemRequestManager().SendRedeemRequest(tf_input.Text, true);
        }

        /// <summary>
        /// A sub-status other than Success means failure: the handler stays subscribed and the
        /// validate button is re-armed for another try.
        /// </summary>
        private void OnRedeemRequestResponse(Game.TwitchRedeemRequestResponse response)
        {
            if (response.SubStatus != Game.TwitchRedeemStatus.Success)
            {
                SpriteButton validateTouchButton = mc_content.GetChildByName<SpriteButton>(UIConstants.VALIDATE_TOUCH);
                validateTouchButton.ClickHandler += ValidateTouchEndHandler;
                return;                
            }
            else
            {
                // On success the response handler is detached, so later responses no longer reach
                // this pop-up.
                Platform.Instance().GetRedeemRequestManager().OnResponse -= OnRedeemRequestResponse;
                foreach (var item in response.Rewards)
                {
                    int itemRewardAmount = item.Amount;
                }
            }
        }

        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			// The pop-up moves up by half the keyboard height: a 600-pixel keyboard lowers Y by
			// 300, and hiding the keyboard puts Y back to 0.
			Y = Y - (float)e.KeyboardHeight * 0.5f;
		}

		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			Y = 0;
		}

		private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// The touch is stopped here so it does not reach listeners behind the input area.
			touchEvent.StopPropagation();
		}

		private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopPropagation();
			// Ending a touch on the hit zone sends a focus-in to the input field.
			tf_input.DispatchFocusIn(new FocusEventArgs());
		}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			OnBackKeyPress();
		}

		private void InboxTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Sprite scrollContainer =
				mc_content.GetChildByName<Sprite>(UIConstants.SCROLLZONE);
			// Detached before pushing the Inbox menu, so a second touch does not push it again.
			scrollContainer.TouchEnd -= InboxTouchEndHandler;

			Root.MenuStack.Push(typeof(UserInterface.Menus.Inbox.Inbox));
		}

		private void TextChangedHandler(object sender, EventArgs args)
		{
			RefreshDisplay();
		}

		private void InputFocusInHandler(object sender, FocusEventArgs e)
		{
			// The hit zone only answers while the input has focus; InputFocusOutHandler detaches
			// the same pair.
			mc_inputHitzone.TouchBegin += HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;

		}

		private void InputFocusOutHandler(object sender, FocusEventArgs e)
		{
			mc_inputHitzone.TouchBegin -= HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
			// Focus is removed from the input so it no longer keeps it.
			FocusRemove(tf_input);
		}
		
		private void OnIconDownloaded(Game.DownloadIconUserInterfaceRequestResponse response)
		{
			BitmapBase requestIcon =
				mc_content.GetChildByName<BitmapBase>(UIConstants.REQUEST_ICON);

			requestIcon.LoadBitmap(_downloadedIconPath);
        }
        
        private void RefreshData()
        {
            RefreshDisplay();
        }

		/// <summary>
		/// With text, the title becomes the localized title, a newline, then the code, so typing a
		/// code that reads "X" shows "&lt;title&gt;\nX". The validate button also gets a 50-unit
		/// touch radius.
		/// </summary>
		private void RefreshDisplay()
		{
			if (!string.IsNullOrEmpty(tf_input.Text))
			{
				string title =
					LocalizationManager.GetString(UIConstants.REDEEM_CODE_TITLE)
					+ "\n"
					+ tf_input.Text;
				tf_title.Text = title;

				tf_empty.Visible = false;
				tf_title.Visible = true;

				SpriteButton smc_validateTouch =
					mc_content.GetChildByName<SpriteButton>(UIConstants.VALIDATE_TOUCH);
				smc_validateTouch.ClickHandler += ValidateTouchEndHandler;
				smc_validateTouch.TouchResponseRadius = 50f;

				return;
			}

			// With no text, the prompt replaces the title, Y returns to 0, and the validate button
			// is disarmed with a touch radius of 0.
			tf_title.Visible = false;
			tf_empty.Visible = true;
			tf_empty.Text =
				LocalizationManager.GetString(UIConstants.VALIDATION_CODE_TITLE);

			Y = 0;
			SpriteButton mc_validateTouch =
				mc_content.GetChildByName<SpriteButton>(UIConstants.VALIDATE_TOUCH);
			mc_validateTouch.ClickHandler -= ValidateTouchEndHandler;
			mc_validateTouch.TouchResponseRadius = 0f;

		}

        public override void OnBackKeyPress()
        {
            // The inbox and redeem-response handlers are detached before Close, so neither fires
            // on a closed pop-up.
            Sprite HitZone = mc_content.GetChildByName<Sprite>(UIConstants.SCROLLZONE);
            HitZone.TouchEnd -= InboxTouchEndHandler;
            Platform.Instance().GetRedeemRequestManager().OnResponse -= OnRedeemRequestResponse;
            Close();
        }
        #endregion Methods

        #region IFastAccess
		void IFastAccess.SetFastValue(int token, int level, System.Object value)
		{
			Assert(__FastAccessMap.ContainsKey(new FastTokenKey(token, level)) == true);
			// The mapped index is forwarded with level + 1 to GenericFastAccess, which applies the
			// value.
			GenericFastAccess.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], level + 1, value);
		}
		#endregion IFastAccess
	}
}
