using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.MailBox;
using UserInterface.Components;
using UserInterface.Data;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using static Ixtarex.Engine.TouchGamepad;
using static UserInterface.Menus.Setting.SelectionMenu;
using Platform= Ixtarex.OnlinePlatform.Platform;

namespace UserInterface.Menus.Social
{
	/// <summary>
	/// Pop-up where the player types a code. On a successful redeem, each reward that maps to a
	/// recipe is mailed to the inbox.
	/// </summary>
	public class RedeemCodePopUp : PopUpMenu, IFastAccess
	{
		#region Variables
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
		}

		protected override void Destroy()
		{
		}
		
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

		}
		
		protected override void RegisterFocusedListeners()
		{
			RemoveInvalidEventListeners();
			BitmapBase closeBtn = (BitmapBase)handlerByTargetClip[UIConstants.CLOSE];
			closeBtn.TouchEndHandler += CloseBtnTouchEndHandler;

			Assert(tf_input != null);
			tf_input.FocusInHandler += InputFocusInHandler;
			tf_input.FocusOutHandler += InputFocusOutHandler;
			tf_input.TextChangedHandler += TextChangedHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			
			BitmapBase closeBtn = (BitmapBase)handlerByTargetClip[UIConstants.CLOSE];
			closeBtn.TouchEndHandler -= CloseBtnTouchEndHandler;

			Assert(tf_input != null);
			tf_input.FocusInHandler -= InputFocusInHandler;
			tf_input.FocusOutHandler -= InputFocusOutHandler;
			tf_input.TextChangedHandler -= TextChangedHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			RefreshData();
		}

        /// <summary>
        /// Empty input is ignored. The handler unhooks itself from the button so that repeated taps
        /// send no duplicate request, and the failure path re-arms it. The response handler is
        /// subscribed before sending so that the reply is not missed.
        /// </summary>
        private void ValidateTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (string.IsNullOrEmpty(tf_input.Text))
            {
                return;
            }

            TouchSystem.Get().SetMouseState(TouchInfo.MouseState.DOWN);
            touchEvent.StopPropaggation();
            SpriteButton SpBtn = (SpriteButton)sender;
            SpBtn.ClickHandler -= ValidateTouchEndHandler;
            Platform.Instance().GetRedeemRequestManager().OnResponse += OnRedeemRequestResponse;
            Platform.Instance().GetRedeemRequestManager().SendRedeemRequest(tf_input.Text, true);
        }

        /// <summary>
        /// A non-zero m_code means failure: the handler stays subscribed and the validate button is
        /// re-armed for another try.
        /// </summary>
        private void OnRedeemRequestResponse(Game.TwitchRedeemRequestResponse response)
        {
            if (response.m_code!=0)
            {
                SpriteButton validateTouchButton = (SpriteButton)handlerByTargetClip[UIConstants.VALIDATE_TOUCH];
                validateTouchButton.ClickHandler += ValidateTouchEndHandler;
                return;                
            }
            else
            {
                // On success the handler is removed first, so a later response is not processed by
                // this pop-up.
                Platform.Instance().GetRedeemRequestManager().OnResponse -= OnRedeemRequestResponse;
                foreach (var item in response.itemRewardList)
                {
                    Game.FunctionItemsDefinition itemDef = Instances.RecipeManager.GetItemFunction(item.Key);
                    int itemRewardAmount = item.Value;
                    
                    // Reward keys with no function item are only logged, and nothing is mailed for
                    // them.
                    if (itemDef != null)
                    {
                        TWITCH_RECIPE recipe = itemDef.m_RecipeID;
                        MailboxItem mailboxItem =
                            new MailboxItem(
                                null,
                                LocalizationService.Get().GetString(Instances.RecipeManager.GetRecipeName(recipe)),
                                LocalizationService.Get().GetString(UIConstants.RECIPE_MAIL_CONTENT),
                                MailboxItem.ItemType.ITEM,
                                (int)recipe,
                                -1,
                                -1,
                                itemRewardAmount,
                                -1,
                                1);
                        mailboxItem.ItemAmount = itemRewardAmount;
                        // The item is initialized and its content retrieval started before it is
                        // added to the mailbox.
                        mailboxItem.Initialize();
                        mailboxItem.LaunchContentRetrieval();
                        MailBoxData.Get().AddMailboxItem(mailboxItem);
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine("No function item with this ID " + item.Key);
                    }


                }
            }
        }

        /// <summary>
        /// Moves the menu up by half the keyboard height, measured from this pop-up's position. For
        /// example, a 600 px keyboard lifts it 300 px.
        /// </summary>
        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			MenuManager.Get().ThisMenu.Position =
				Position - new Vector3(
					0,
					(float)e.Height * 0.5f);
		}

		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			MenuManager.Get().ThisMenu.Position = Vector3.zero;
		}

		private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// Stops the touch so that it does not reach the clips behind the hitzone.
			touchEvent.StopPropaggation();
		}

		private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			touchEvent.StopPropaggation();
			// Tapping the hitzone sends a focus event to the input field.
			tf_input.DispatchEvent(new FocusEventArgs());
		}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			OnBackKeyPress();
		}

		private void InboxTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Sprite scrollContainer =
				(Sprite)handlerByTargetClip[UIConstants.SCROLLZONE];
			scrollContainer.TouchEndHandler -= InboxTouchEndHandler;

			EventSystem.Get().PushIntEvent(
                (int)EventID.EVENT_MAILBOX,
				1);
		}

		private void TextChangedHandler(object sender, EventArgs args)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// The localized placeholder is cleared on focus, so the player types into an empty field.
		/// </summary>
		private void InputFocusInHandler(object sender, FocusEventArgs e)
		{
			if (tf_input.Text == LocalizationService.Get().GetString(
				ScriptUtils.GetDefaultString(55798)))
			{
				tf_input.Text = "";
			}

			// The hitzone handlers live only while the input has focus. Focus-out removes them.
			mc_inputHitzone.TouchBeginHandler += HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEndHandler += HitzoneTouchEndHandler;

		}

		private void InputFocusOutHandler(object sender, FocusEventArgs e)
		{
			// An empty field gets the placeholder back when focus leaves.
			if (tf_input.Text.Equals("", StringComparison.Ordinal) == true)
			{
				tf_input.Text =
					LocalizationService.Get().GetString(
						ScriptUtils.GetDefaultString(
							55798));
			}

			mc_inputHitzone.TouchBeginHandler -= HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEndHandler -= HitzoneTouchEndHandler;
			FocusRemove(tf_input);
		}
		
		private void OnIconDownloaded(Game.DownloadIconUserInterfaceRequestResponse response)
		{
			BitmapBase requestIcon =
				(BitmapBase)handlerByTargetClip[UIConstants.REQUEST_ICON];

			Sprite.LoadDynamicTexture(
				_downloadedIconPath,
				requestIcon,
				new Vector2(
                    UIConstants.BITMAP_RESIZE,
                    UIConstants.BITMAP_RESIZE),
				false);
        }
        
        private void RefreshData()
        {
            RefreshDisplay();
        }

		/// <summary>
		/// Non-empty input shows the code on a second title line and arms validation with a 50 px
		/// touch radius. Empty input shows the prompt, resets the menu position and disarms the
		/// button with a zero radius.
		/// </summary>
		private void RefreshDisplay()
		{
			if (!string.IsNullOrEmpty(tf_input.Text))
			{
				string title =
					LocalizationService.Get().GetString(
						UIConstants.REDEEM_CODE_TITLE)
					+ "\n"
					+ tf_input.Text;
				tf_title.Text = title;

				tf_empty.Visible = false;
				tf_title.Visible = true;

				SpriteButton smc_validateTouch =
					(SpriteButton)handlerByTargetClip[UIConstants.VALIDATE_TOUCH];
				smc_validateTouch.ClickHandler += ValidateTouchEndHandler;
				smc_validateTouch.TouchResponseRadius = 50f;

				return;
			}

			tf_title.Visible = false;
			tf_empty.Visible = true;
			tf_empty.Text =
				LocalizationService.Get().GetString(
					UIConstants.VALIDATION_CODE_TITLE);

			MenuManager.Get().ThisMenu.Position = Vector3.zero;
			SpriteButton mc_validateTouch =
				(SpriteButton)handlerByTargetClip[UIConstants.VALIDATE_TOUCH];
			mc_validateTouch.ClickHandler -= ValidateTouchEndHandler;
			mc_validateTouch.TouchResponseRadius = 0f;

		}

        /// <summary>
        /// The response handler is removed here so that a redeem reply arriving after the pop-up
        /// closes is not processed.
        /// </summary>
        public override void OnBackKeyPress()
        {
            Sprite HitZone = (Sprite)handlerByTargetClip[UIConstants.SCROLLZONE];
            HitZone.TouchEndHandler -= InboxTouchEndHandler;
            Platform.Instance().GetRedeemRequestManager().OnResponse -= OnRedeemRequestResponse;
            BackToMenu();
        }
        #endregion Methods

        #region IFastAccess
		/// <summary>
		/// The token/level pair must be in __FastAccessMap. The mapped token is forwarded to the
		/// base with the level raised by one.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, System.Object value)
		{
			Assert(__FastAccessMap.ContainsKey(new FastTokenKey(token, level)) == true);
			((IFastAccess)base.BaseGetFastValue()).SetFastValue(__FastAccessMap[new FastTokenKey(token, level)], level + 1, value);
		}
		#endregion IFastAccess
	}
}
