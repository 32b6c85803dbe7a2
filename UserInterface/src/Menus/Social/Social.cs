#define ENABLE_LOGS
using System;
using System.Collections.Generic;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;

using UserInterface.Menus.Social.Controls;
using Game;
using UserInterface.Bridges.Social;
using System.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social.VO;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Social;
using UserInterface.Menus;
using UserInterface.Components;
using Newtonsoft.Json;
namespace UserInterface.Menus.Social
{
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.OnlinePlatform;
	using UserInterface.Bridges;
	using UserInterface.Bridges.PlayerProfile;
	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Bridges.Quest.VO;
	using UserInterface.Bridges.Social;
	using UserInterface.Bridges.Social.VO;
	using UserInterface.Components;
	using UserInterface.Controls.FreemiumBar.Controls;
	using UserInterface.Controls.GenericAlert;
	using UserInterface.Controls.Social;
	using static Ixtarex.OnlinePlatform.SocialApi;
	
	public class Social : MenuBase, IFastAccess
	{
		#region Event handling
		private string LastRequestId;
		#endregion
		
		#region Event handling
		private SocialMenuParam _param;
		#endregion
		private CaptchaPopUpParam _captchaResult = null;
		
		#region Data
		private SocialBridge _socialBridge;
		private GameClanComponent _guildComponent;
		
		private List<SocialItemVO> SocialList;
		private bool _hasGuildInvitation;
		private List<SocialCategory> _tabs;
		private SocialRequestObject _guildInvitation;
		
		private List<RewardVO> _recruiteeRewards;
		private List<RewardVO> _recruiterRewards;
		#endregion
		
		#region Accessors
		public bool IsManagingFriends
		{
			set
			{
			}
		}
		
		public SocialRequestObject CurrentGuildInfo { get; private set; }
		#endregion

		#region UI
		private Sprite mc_searchBg;
		private Sprite mc_searchLabel;
		
		private TextBase tf_inputLabel;
		private TextBase tf_input;
		
		private Sprite mc_inputHitzone;
		
		private TextBase tf_desc;
		private TextBase tf_emptyList;
		
		private Sprite mc_nearMeHolder;
		private TextBase tf_nearMeProximityDesc;
		
		private Sprite mc_recruitmentHolder;
		private TextBase tf_socialCodeLabel;
		private TextBase tf_socialCodeValue;
		private TextBase tf_socialCodeDesc;
		private TextBase tf_recruitRewardLabel;
		private TextBase tf_recruiterRewardLabel;
		
		private TextBase tf_socialCodeInputLabel;
		private Sprite mc_recruitHolder;
		private TextBase tf_socialCodeInput;
		private Sprite mc_socialCodeInputHitzone;
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Social ()
		{
			// constructor
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init ()
		{
			base.Init ();
			_socialBridge = new SocialBridge ();
			SocialList = new List<SocialItemVO> ();
			ListBase socialList = GetAS3Member<ListBase> ("list_social");
			socialList.CreateItemFunction = (index, args) => Library.CreateInstance (typeof(SocialItem).FullName, null);
			socialList.ItemData += SocialItemDataHandler;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy ()
		{
			base.Destroy ();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners ()
		{
			GetAS3Member<Sprite> ("btn_search").TouchEnd += SearchTouchEndHandler;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners ()
		{
			GetAS3Member<Sprite> ("btn_search").TouchEnd -= SearchTouchEndHandler;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush (object sender, MenuEventArgs e)
		{
			RefreshData ();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn (object sender, EventArgs e)
		{
		}
		
		#region Event handlers
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SocialCodeTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SocialCodeTextChangedHandler (object sender, EventArgs args)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshSocialCodeInputState ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruiteeRewardItemDataHandler (object sender, ListViewItemEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruiterRewardItemDataHandler (object sender, ListViewItemEventArgs e)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruitRewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HitzoneTouchBeginHandler (object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HitzoneTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDataHandler (object sender, ListViewItemEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemSelectHandler (object sender, ListViewItemEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDeselectionHandler (object sender, ListViewItemEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SocialItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			((SocialItem)e.DisplayItem).SendRequestMethod = SendRequest;
			((SocialItem)e.DisplayItem).ItemVO = (SocialItemVO)e.Data;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PatronageItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowProfile(string fedId)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SocialItemCountSetHandler (object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InputTextChangedHandler (object sender, EventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SearchTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
			_socialBridge.SearchFriend (tf_input.Text, SearchFriendCallback);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ManageTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruitTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruitCallback ()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CopyTouchEndHandler (object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SocialCodeHelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSocialRefreshedHandler(object sender, BridgeEventArgs args)
		{
			#if ENABLE_LOGS
			_socialBridge.Print("Social Refreshed : " + JsonConvert.SerializeObject(_socialBridge.Data));
			#endif
		}
		#endregion
		
		#region Method
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshCallback (UserInterfaceRequestResponse obj)
		{
			SocialList = _socialBridge.Data.ConvertAll<SocialItemVO> (connection => new FriendVO (connection));
			RefreshDisplay ();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData ()
		{
			_socialBridge.RefreshFriends (RefreshCallback);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void getInvitationCallBack(ClanOperationRequestResponse obj) 
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshDisplay ()
		{
			ListBase socialList = GetAS3Member<ListBase> ("list_social");
			socialList.DataProvider = SocialList;
			socialList.RefreshList ();
			tf_emptyList.Visible = SocialList.Count == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshInputState ()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GuildInvitationRequestAnswer( RequestOperation operation, SocialRequestObject GuildInfo)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendPendingRequestAnswer (RequestOperation operation, string id)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeclineGuildInvitationCallBack (ClanOperationRequestResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AcceptGuildInvitationCallBack(ClanOperationRequestResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void JoinSuccessfulPopupCallback(object sender, PopUpAnswer args)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PendingRequestAnswerCallback (GameSocialComponent.SocialRequestResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelSentRequest (string id)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelSentRequestCallback (GameSocialComponent.SocialRequestResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendRequest (string id)
		{
			_socialBridge.SendFriendRequest (id, SendRequestCallback, string.Empty);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendRequestCallback (GameSocialComponent.SocialRequestResponse obj)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void onPopupCloseHandler (object sender, PopUpAnswer args)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendGift (string id)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GiftCallback (GameSocialComponent.SendGiftResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveFriend (string id)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveFriendCallback (GameSocialComponent.SocialRequestResponse obj)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ValidateRecruitmentCodeCallback (GameSocialComponent.ValidateRecruitmentCodeResponse obj)
		{
			if(obj.data.result != 0)
				return;
			
			_captchaResult.PopupTitle = Managers.LocalizationManager.GetString("GAME_CAPTCHA_RECRUIT_ENTERED_TITLE");

            _captchaResult.SecurecodePopupMessage = Managers.LocalizationManager.GetString("GAME_CAPTCHA_RECRUIT_ENTERED");
			CaptchaPopUp.DisplayCaptchaPopUp(_captchaResult);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ConfirmRecruitmentCodeCallback (UserInterfaceRequestResponse obj)
		{
			if(obj.Response.result == 0)
			{
				GenericAlert.PopUpParams popupParam = new GenericAlert.PopUpParams();
				popupParam.Cancellable = false;
				popupParam.Title = Managers.LocalizationManager.GetString("IDS_REAL_PROMO_POPUP_TITLE");
				popupParam.Message = Managers.LocalizationManager.GetString("IDS_REAL_PROMO_POPUP_MSG01");
				popupParam.Buttons = new string[1] { Managers.LocalizationManager.GetString("GAME_POPUP_BUTTON_OK") };
				popupParam.Type = 0;
				GenericAlert.DisplayAlert(this, popupParam, this.RecruitmentGotoInboxConfirm);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecruitmentGotoInboxConfirm(object sender, PopUpAnswer args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SearchFriendCallback (GameSocialComponent.SuggestedFriendListResponse obj)
		{
			// Each player found is a row to send a friend request from.
			SocialList = obj.SuggestedFriends.ConvertAll<SocialItemVO> (friend => new FriendAddVO { FedID = friend.FedId, Name = friend.Name, Alias = friend.Alias, Level = friend.Level });
			RefreshDisplay ();
		}
		#endregion

        #region IFastAccess Members

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch(token)
            {
            	default:                
                    break;
            }
        }

        #endregion
	}
}
