/*
 * A Sprite-based general settings tab that fills a social list and reacts to taps on that list and
 * on a notification check box. Init must run first: it stores the RootManager and the
 * SettingBridge and sizes list_social to six SocialNetworkButton items built the same way.
 * RegisterFocusedListeners then wires the list's ItemTouchEnd and the check box's TouchEnd, and
 * UnregisterFocusedListeners removes both. A tap on item 0 pushes the CustomerCare menu, a tap on
 * item 5 pushes the RedeemCode pop-up, and a check box tap flips its value and hands the new value
 * to the bridge.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using static Ixtarex.Engine.AuthenticationComponent;
using Room = Ixtarex.OnlinePlatform.Room;
using TransferCode = Ixtarex.Engine.AuthenticationComponent.TransferCode;

namespace UserInterface.Menus.Setting.Controls
{
	internal class SettingTabGeneral : Sprite
    {
        private static bool ble;
        #region Social Button Properties
        private enum ButtonType
        {
            Facebook,
            Weibo,
            WeChat,
            Handover,
            Android,
            ProfileSwitch,
            Twitch,
            RedeemCode,
        }

        /// <summary>
        /// Item positions in list_social, from 0 to 5; Init derives the item count from the highest
        /// one, and SocialItemTouchEndHandler switches on them.
        /// </summary>
        private const int IDX_SOCIAL_CUSTOMER_CARE = 0;
        private const int IDX_SOCIAL_FACEBOOK = 1;
        private const int IDX_SOCIAL_TWITTER = 2;
        private const int IDX_SOCIAL_YOUTUBE = 3;
        private const int IDX_SOCIAL_FORUMS = 4;
        private const int IDX_REDEEM_CODE = 5;
        [Debug("Menu")] public static bool EnableIngameCustomerCare { set { } }

        #endregion

        #region Properties
        private SettingVO settingVO;
        private SettingBridge settingBridge;
        private List<ButtonType> _buttonList;
        private TextBase tf_gameLabel;
        private TextBase tf_musicLabel;
        private TextBase tf_sfxLabel;
        private TextBase tf_voiceLabel;
        private TextBase tf_socialLabel;
        private TextBase tf_combatTextLabel;
        private SettingsCheckBox mc_graphicsCheckBox;
        private SettingsCheckBox mc_notificationCheckBox;
        private Sprite mc_gameSetting;
        private static int HANDOVERCODE_POS_Y;
        /// <summary>
        /// Read through GameApplication.Instance on every access, so it returns whatever World the
        /// application holds at that moment.
        /// </summary>
        private World World => GameApplication.Instance.World;

        /// <summary>
        /// Set by Init; OpenCustomerCareCallback and SocialItemTouchEndHandler reach MenuStack and
        /// PopUpStack through it, so both depend on Init having run first.
        /// </summary>
        public RootManager Root { get; set; }
        /// <summary>
        /// Compares the platform id's string form with "Android" by exact, case-sensitive string
        /// equality.
        /// </summary>
        private bool AndroidPlatform => GameApplication.Instance.PlatformId.ToString() == "Android";
        /// <summary>
        /// True when the version string contains either "RES" or "SRP" anywhere; for example
        /// "2.1RES" gives true. string.Contains is case-sensitive, so "2.1res" gives false.
        /// </summary>
        private bool CopaRestricted => (GameApplication.Instance.Version.Contains("RES") || GameApplication.Instance.Version.Contains("SRP"));
        #endregion

        #region Publc Methods

        public SettingTabGeneral()
        {
        }

        /// <summary>
        /// The social list holds one item a position, IDX_SOCIAL_CUSTOMER_CARE to IDX_REDEEM_CODE.
        /// </summary>
        public void Init(RootManager newRootManager, SettingBridge newSettingBridge)
        {
            Root = newRootManager;
            // The bridge is kept for NotificationTouchEndHandler, which passes the check box value
            // to it.
            settingBridge = newSettingBridge;

            ListBase socialList = GetAS3Member<ListBase>("list_social");
            // The factory ignores both index and args, so every slot gets a SocialNetworkButton
            // built with a null argument, whatever position it holds.
            socialList.CreateItemFunction = (index, args) => new SocialNetworkButton(null);
            // IDX_REDEEM_CODE + 1 = 6 items, indices 0 to 5; a new index constant above
            // IDX_REDEEM_CODE would need this count changed to get a slot.
            socialList.ItemCount = IDX_REDEEM_CODE + 1;
        }
		
		public void RegisterFocusedListeners()
        {
            // C# events keep every added delegate, so a second call without an unregister in
            // between makes each touch run the handlers twice; for the check box, the value would
            // then flip twice and end up unchanged, while the bridge is called twice.
            GetAS3Member<ListBase>("list_social").ItemTouchEnd += SocialItemTouchEndHandler;
            mc_notificationCheckBox.TouchEnd += NotificationTouchEndHandler;
        }
		
        public void UnregisterFocusedListeners()
        {
            // Removes the same method groups added in RegisterFocusedListeners; removing a handler
            // that is not attached leaves the event as it was.
            GetAS3Member<ListBase>("list_social").ItemTouchEnd -= SocialItemTouchEndHandler;
            mc_notificationCheckBox.TouchEnd -= NotificationTouchEndHandler;
        }
		
		private void OnButtonListItemTapHandler(object sender, ListViewItemEventArgs e)
        {
		}
		
		private void TwitchComponent_TwitchLoginEvent(object sender, SnsResult result)
        {
		}
		
		private void SfxVolumeTouchBegin(object sender, TouchEventArgs touchEvent)
        {
		}

        private void SfxVolumeTouchEnd(object sender, TouchEventArgs touchEvent)
        {
		}
		
		private void MusicVolumeTouchBegin(object sender, TouchEventArgs touchEvent)
        {
		}

        private void MusicVolumeTouchEnd(object sender, TouchEventArgs touchEvent)
        {
		}

        private void MusicVolumeChangeHandler(object sender, float newValue, float prevValue)
        {
		}
		
		private void SFXVolumeChangeHandler(object sender, float newValue, float prevValue)
        {
		}
		
		private void VoiceVolumeChangeHandler(object sender, float newValue, float prevValue)
        {
		}
		
		private void VoiceVolumeTouchBegin(object sender, TouchEventArgs touchEvent)
        {
		}
		
		private void VoiceVolumeTouchEnd(object sender, TouchEventArgs touchEvent)
        {
		}
		
		private void GraphicsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void CreateHandoverCodeCallback(TransferCode _code)
        {
        }
		
		public void OpenCustomerCareCallback(object sender, PopUpAnswer args)
        {
            // Ignores both sender and args, so it behaves the same whether it runs as a pop-up
            // answer callback or is called directly from the social list.
            Root.MenuStack.Push(typeof(CustomerCare));
        }

        public async void CreateHandoverCode(Action<TransferCode> callback)
        {
		}
		
        private void HandOverCodeTouchEndCallback(object sender, PopUpAnswer args)
        {
		}

        public static void ConfirmExitGame(object sender, PopUpAnswer args)
        {
		}
		
		public static void ShowHandoverCodeSuccessPopup(RootManager parent)
        {
		}

        public void Auth_TransferCodeActionCallback(object sender, TransferCodeActionData e)
        {
        }
		
		private void NotificationTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The check box turns the notifications on or off.
            mc_notificationCheckBox.Value = !mc_notificationCheckBox.Value;
            // The bridge receives the value after the flip: a box that was false becomes true, and
            // true is what gets passed.
            settingBridge.ChangeNotificationOption(mc_notificationCheckBox.Value);
		}
		
		private void FacebookLoginCallback(SnsResult obj)
        {
		}
		
		private void TwitchLoginCallback(SnsResult obj)
        {
        }
		
		private void WeiboLoginCallback(SnsResult obj)
        {
		}
		
		private void WeChatLoginCallback(SnsResult obj)
        {
		}
		
		private void FacebookLogoutCallback(SnsResult obj)
        {
		}
		
		private void TwitchLogoutCallback(SnsResult obj)
        { 
		}
		
		private void WeiboLogoutCallback(SnsResult obj)
        {
		}

        private void WeChatLogoutCallback(SnsResult obj)
        {	
		}

        private void SnsConflictHandler(object sender, object args)
        {
		}
		
		private void HUDOptionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
		
		private void HUDOptionItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }
		
		private void HUDOptionItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
		}
		
		private void SocialItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            // Only indices 0 and 5 have a case; taps on items 1 to 4 match nothing, and the method
            // returns without pushing anything.
            switch (e.ItemIndex)
            {
                case IDX_SOCIAL_CUSTOMER_CARE:
                    // this and PopUpAnswer.OK only fill the callback's parameters; the callback
                    // reads neither of them.
                    OpenCustomerCareCallback(this, PopUpAnswer.OK);
                    break;
                case IDX_REDEEM_CODE:
                    // Unlike customer care, which goes on MenuStack, the redeem screen is pushed
                    // on PopUpStack.
                    Root.PopUpStack.Push(typeof(Redeem.RedeemCode));
                    break;
            }
        }
		
		public void RefreshData()
        {
		}
		
		public void RefreshSnsData()
        {
        }
		
		private void ScrollPaneScrollHandler(object sender)
        {
		}
		
		public void RefreshCustomerCareRedDot()
        {
        }
        #endregion
    }
}
