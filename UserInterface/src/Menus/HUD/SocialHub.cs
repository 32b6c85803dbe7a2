/*
 * A menu screen that derives from MenuBase and implements IFastAccess. Construction runs the field
 * initializers: each bridge field takes the bridge's current static Instance, and the live-ops
 * index list is created empty; every other field keeps its default (null, 0 or false). Each
 * lifecycle override, listener hook, tween callback and input handler has an empty body, so the
 * menu system can call them in any order and no shared state changes. SocialHUBUIBitmap is the
 * only method with statements; it hands null back through both out parameters. The public and
 * interface setters accept values and discard them.
 */
using System;
using Game;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;
using Type = System.Type;

namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// Overrides MenuBase's lifecycle hooks and focus callbacks. Implements IFastAccess explicitly,
    /// so SetFastValue is reachable only through an IFastAccess reference.
    /// </summary>
    public class SocialHub : MenuBase, IFastAccess
    {
        /// <summary>
        /// Write-only: the setter ignores its value and there is no getter, so reading TransitionID
        /// fails to compile.
        /// </summary>
        public string TransitionID
        {
            // NoInlining stops the JIT from inlining this accessor into callers. The same
            // attribute on every member below keeps each call a real call frame.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        private TweenMax tween_chat;
        /// <summary>
        /// The seven tab constants run from 0 to 6 with no gaps or duplicates. Being const, their
        /// values are copied into any code that uses them at compile time.
        /// </summary>
        private const int TAB_IDX_NEWS = 0;
        private const int TAB_IDX_INBOX = 1;
        private const int TAB_IDX_SOCIAL = 2;
        private const int TAB_IDX_LEADERBOARD = 3;
        private const int TAB_IDX_GUILD = 4;
        private const int TAB_IDX_QUEST = 5;
        private const int TAB_IDX_FRIENDS = 6;
        protected TweenMax _fadeTween;
        /// <summary>
        /// Field initializers run before the base MenuBase constructor. Each bridge field therefore
        /// holds whatever Instance returned at that moment; if Instance is later replaced, this
        /// menu keeps the older reference.
        /// </summary>
        private ShopBridge _shopBridge = UserInterface.Bridges.Shop.ShopBridge.Instance;
        /// <summary>
        /// Starts null; nothing shown assigns it.
        /// </summary>
        private ChallengeItemVO _currentChallengeVO;
        private ChallengeBridge _challengeBridge = UserInterface.Bridges.Challenge.ChallengeBridge.Instance;
        /// <summary>
        /// Kept separate from _currentChallengeVO; it also stays null until something assigns it.
        /// </summary>
        private ChallengeItemVO _unclaimedChallengeVO;
        private GachaBridge _gachaBridge = UserInterface.Bridges.Gacha.GachaBridge.Instance;
        private InventoryBridge _inventoryBridge = UserInterface.Bridges.PlayerProfile.InventoryBridge.Instance;
        private InboxBridge _inboxBridge = UserInterface.Bridges.Inbox.InboxBridge.Instance;
        private QuestBridge _questBridge = UserInterface.Bridges.Quest.QuestBridge.Instance;
        private TutorialBridge _tutorialBridge = UserInterface.Bridges.Tutorial.TutorialBridge.Instance;
        private ChatBridge _chatBridge = UserInterface.Bridges.Chat.ChatBridge.Instance;
        /// <summary>
        /// Read at construction like the other bridges; if this Instance is null then, the field
        /// stays null, because nothing shown reassigns it.
        /// </summary>
        private ChinaSpecificsBridge _chinaSpecificsBridge = UserInterface.Bridges.ChinaSpecifics.ChinaSpecificsBridge.Instance;
        
        /// <summary>
        /// These protected component references start null. Derived classes can assign them, since
        /// SetInterfaceVisibility and StageResizedHandler are the only extension points shown.
        /// </summary>
        protected ControlModeManager _controlModeManager;
        protected HudGamepadComponent _gamepadComponent;
        protected SocialHUBRoomComponent socialHubRoomComponent;
        protected GameDeltaDNA GameDeltaDNAComponent;

        /// <summary>
        /// Defaults to false; no shown method sets it.
        /// </summary>
        protected bool _isInTransition;

        /// <summary>
        /// The three dictionaries keyed by object are never created here, so they are null until
        /// assigned. With object keys, lookups use each key's own Equals and GetHashCode, so boxed
        /// numbers with the same value find the same entry.
        /// </summary>
        private Dictionary<object, TextBase> _waitingTimerByID;
        private Dictionary<object, TextBase> _collectTextByID;
        private Dictionary<object, TweenMax> _collectTweenByID;
        private Dictionary<object, Sprite> _podiumNameById;
        /// <summary>
        /// Type here is System.Type through the file's alias, which keeps it from being confused
        /// with any Type declared in the imported UI namespaces.
        /// </summary>
        private List<Type> _pendingMenus;
        /// <summary>
        /// The string keys use the default comparer, which is ordinal and case-sensitive.
        /// </summary>
        protected Dictionary<string, TextBase> _debugTextByID;
        /// <summary>
        /// Starts at 0, which is also a valid-looking touch ID. Code that reads it cannot tell
        /// "unset" apart from touch 0 by value alone.
        /// </summary>
        protected int _touchMoveTouchID;
        private GameNotificationComponent notificationComponent;

        #region Socialhub UI controls
        protected Sprite mc_fade;
        private BitmapBase leftFrame;
        private Sprite mc_guidanceHolder;
        private Sprite mc_guidanceBgCanvas;
        private SocialHubChallengeButton btn_challenge;
        private SocialHubRoadmapButton btn_roadmap;
        private SocialHubPromoButton btn_promo;
        private Sprite mc_adsHolder;
        private SocialHubIncentivizedBoost mc_incentivizedBoost;
        private SocialHubAdsReplacementBoost mc_adsReplacementBoost;
        private Sprite mc_chatHolder;
        private TextBase tf_chat;
        private TextBase tf_username;
        private Sprite mc_chatFrame;
        protected Sprite mc_debugTextHolder;
        private TextBase tf_leaderBoardName;
        private Sprite mc_leaderBoardTitleHolder;
        private string _liveOpsFeedData;
        /// <summary>
        /// This is the only collection built by an initializer, so it is empty rather than null
        /// from construction. The LiveOpsFeedIndexes setter does not replace it.
        /// </summary>
        private List<int> _liveOpsFeedIndexes = new List<int>();
        /// <summary>
        /// Null until assigned; the LiveOpsFeedImages setter below does not touch it.
        /// </summary>
        private Dictionary<string, LiveOpsFeedImage> _liveOpsFeedImages;
        #endregion
        
        #region Socialhub UI controls

        /// <summary>
        /// Write-only, and the setter drops the list it receives. After `hub.LiveOpsFeedIndexes =
        /// list`, _liveOpsFeedIndexes is still the empty list created at construction.
        /// </summary>
        public List<int> LiveOpsFeedIndexes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }                
        }

        
        /// <summary>
        /// Same behaviour as LiveOpsFeedIndexes: the dictionary passed in is discarded and
        /// _liveOpsFeedImages stays as it was.
        /// </summary>
        public Dictionary<string, LiveOpsFeedImage> LiveOpsFeedImages
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        

        #endregion    
        
        #region Macroresources UI
        /// <summary>
        /// A get-only auto-property can be assigned only in this class's constructor, which is
        /// empty. So BtnPromo reads null. It has no link to the btn_promo field.
        /// </summary>
        public SocialHubPromoButton BtnPromo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        
        #endregion
        
        
        
        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool _debugIsJumping;
        /// <summary>
        /// This array and the three below it start null; any code that indexes them before
        /// assignment would throw NullReferenceException.
        /// </summary>
        private string[] tabIconUriArr;
        private string[] tabLabelArr;
        private int[] tabIndexArr;
        private NewsIconType[] redDotTypes;

        private MainCharacterControlsComponent _mainCharacterControls;
        private bool mRightPressState;

        
        /// <summary>
        /// Null at start; it is a lighter tween type than the TweenMax fields.
        /// </summary>
        private TweenLite tick_update;
        private SocialHubUserButton btn_user;


        /// <summary>
        /// The body is empty, but field initializers have already run by the time it executes, so
        /// the bridge references and _liveOpsFeedIndexes are set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialHub()
        {
        }

        /// <summary>
        /// Overrides without calling base.Init(), so when the menu system calls Init on this menu,
        /// MenuBase's own Init does not run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }

        /// <summary>
        /// Destroy does not call the base version either, and nothing here releases the tweens or
        /// clears the dictionaries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
        }

        /// <summary>
        /// Registers nothing and skips the base registration, so the matching Unregister call below
        /// has nothing to undo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterBaseListeners()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterBaseListeners()
        {
        }

        /// <summary>
        /// The focused-listener pair below is empty too, so focus changes add or remove no
        /// handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterFocusedListeners()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterFocusedListeners()
        {
        }
        /// <summary>
        /// Receives the push notification and ignores both sender and MenuEventArgs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
        }

        /// <summary>
        /// Focus in and focus out both leave the screen unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Takes no input and changes no field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMinimizedChatVisibility()
        {
        }

        #region window_box transition
        /// <summary>
        /// The optional object parameter defaults to null, so it can be called with no argument;
        /// the value is not inspected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeMainMenu(object isTargetEngagement = null)
        {
        }

        // Notification and Engagements response
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnterSection(object isTargetEngagement = null)
        {
        }


        /// <summary>
        /// Does not read _inventoryBridge or _shopBridge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAdsReplacementStatus()
        {
        }

        // DAILY REWARDS CALENDAR
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DailyRewardCallback(PlayerProfileComponent.CalendarResult obj)
        {
        }

        /// <summary>
        /// Does not touch btn_promo or BtnPromo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshPromotion()
        {
        }

        /// <summary>
        /// The object parameter lets this method fit a delayed-call callback that takes one
        /// argument; it is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckForCoppa(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveInputBlocker(object param)
        {
        }

        /// <summary>
        /// Both PopUpAnswer handlers below return without looking at the answer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CoppaAlertRestricted(object sender, PopUpAnswer args)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CoppaAnniversaryAlertLegal(object sender, PopUpAnswer args)
        {
        }

        /// <summary>
        /// The optional parameter allows calling it directly or as a one-argument callback;
        /// redDotTypes is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshNewsIcons(object param = null)
        {
        }

        /// <summary>
        /// The two clan response callbacks below share a signature and both ignore the response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPendingInvitationsCallBack(ClanOperationRequestResponse obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPendingRequestCallBack(ClanOperationRequestResponse obj)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFriendsRefreshedHandler(UserInterfaceRequestResponse obj)
        {
        }
        #endregion

        #region Refresh Texts
        /// <summary>
        /// None of the three refresh methods below reads the bridge fields or _currentChallengeVO.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshAchievementDisplay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshChallengeDisplay()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshQuestDisplay()
        {
        }
        #endregion

        #region Update Interface
        /// <summary>
        /// Protected and virtual, so a subclass can override it; the base body does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetInterfaceVisibility()
        {
        }

        /// <summary>
        /// Write-only bool whose setter ignores the value; UpdateBitmapData is not called from it.
        /// </summary>
        public bool debugBitmapData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBitmapData()
        {
        }

        /// <summary>
        /// The enabled flag is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitingForReadyChanged(bool enabled)
        {
        }
        #endregion

        #region UI Touch Handlers

        #region ListView Handlers

        /// <summary>
        /// The three ListView callbacks below take ListViewItemEventArgs and leave the tab arrays
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GuidanceTabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GuidanceTabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GuidanceTabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }
        #endregion
        #endregion

        #region Frame Event handlers

        #region Gamepad specific implementations
        /// <summary>
        /// Public override with no base call, so regaining focus changes nothing here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnFocusRegained()
        {
        }
        #endregion
        #endregion

        #region Notification Callers

        /// <summary>
        /// The config dictionary is not read, and EngagementDelayedCall is not scheduled from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EngagementReceivedHandler(Dictionary<string, object> config)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EngagementDelayedCall(object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotificationReceivedHandler()
        {
        }
       
        /// <summary>
        /// The leaderboard exit and enter handlers below leave tf_leaderBoardName and
        /// mc_leaderBoardTitleHolder unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExitedLeaderboardSectionHandler(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EnteredLeaderboardSectionHandler(object sender, string e)
        {
        }

        /// <summary>
        /// C# requires both out parameters to be assigned before return. Both get null whatever
        /// iconPath and text are, so callers must handle null diffuse and alpha.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SocialHUBUIBitmap(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha)
        {
            // Because diffuse is assigned before any other statement, even an empty iconPath
            // returns normally.
            diffuse = null;
            alpha = null;
        }
        #endregion

        #region Social component handlers
        /// <summary>
        /// The three refresh handlers below match an (EventDispatcher, Event) listener shape and
        /// ignore both arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCrmRefreshedHandler(EventDispatcher sender, Event e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInboxRefreshedHandler(EventDispatcher sender, Event e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSocialRefreshedHandler(EventDispatcher sender, Event e)
        {
        }
        #endregion

        #region Touch Handlers
        /// <summary>
        /// Every touch-end handler in this region receives TouchEventArgs and leaves all fields
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SummonsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SoloBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MobaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Uses ListViewItemEventArgs instead of TouchEventArgs, matching the list item callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabBtnTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PromoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShopBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChallengeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChallengeLinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChallengeClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// The response is not inspected, so _unclaimedChallengeVO stays as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClaimChallengeRewardHandler(UserInterfaceRequestResponse response)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RoadmapClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RoadmapGoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RoadmapTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Like the challenge claim callback, it ignores the response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClaimRoadmapRewardHandler(UserInterfaceRequestResponse response)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheatBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Does not change _debugIsJumping.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void JumpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SocialHUBRequestMenuHandler(object sender, string e)
        {
        }

        /// <summary>
        /// fedId and name are accepted and not used to open anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowPlayerProfile(string fedId, string name)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LiveOpsFeedItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Tapping a feed item reads neither _liveOpsFeedIndexes nor _liveOpsFeedImages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LiveOpsFeedItemTapHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Takes HudComponent's nested chest-status event args and ignores them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SocialHUBChestStatusHandler(object sender, HudComponent.SocialHUBChestStatusEventArgs e)
        {
        }
        #endregion

        #region PrivateChat Handlers
        /// <summary>
        /// The chat event, room name and fedId are all ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChatEventHandler(PrivateChat.ChatEvent chat_event, string room_name, string fedId)
        {
        }

        /// <summary>
        /// tf_chat and tf_username are not updated from the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
        }


        #endregion
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// The object id is not looked up in _podiumNameById.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveSocialHUBLeaderboardhandler(object id)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void JoysticTapHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Joystick movement is ignored; _mainCharacterControls is never used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveJoystickMoveHandler(object sender, JoystickEventArgs e)
        {
        }

        /// <summary>
        /// Protected, so subclasses can call it or subscribe with it; it does not reposition
        /// anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void StageResizedHandler(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Overrides without calling the base, so a back key press on this menu has no effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBackKeyPress()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
        }

        #region Stage Event Handlers

        /// <summary>
        /// The stage touch trio below does not write _touchMoveTouchID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StageTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        #endregion

        #region Transition Event Handlers
        /// <summary>
        /// _isInTransition stays false through begin and end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TransitionBeginHandler(object sender, HudComponent.SkipTransitionEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TransitionEndHandler(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Does not remove entries from _debugTextByID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveDebugTextHandler(string id)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ControlChangeEventHandler(object sender, ControlChangeEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        #endregion

        #region Application Event Handlers

        /// <summary>
        /// Takes no arguments and keeps all state as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppFocusLostHandler()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TutorialStartedHandler(object sender, UITutorialEventArgs args)
        {
        }

        #endregion

        #region Tween Helpers

        /// <summary>
        /// Neither _fadeTween nor mc_fade is driven from the fade event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScreenFadeHandler(object sender, HudComponent.FadeInFadeOutEventArgs e)
        {
        }

        /// <summary>
        /// The tween callbacks below all share the (ITween, object) signature and do nothing when a
        /// tween finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FadeCompleteHandler(ITween tween, object param)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatTweenCompleteHandler(ITween t, object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectTweenCompleteHandler(ITween tween, object param)
        {
        }

        /// <summary>
        /// tick_update is not restarted, so no repeating tick runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TickUpdateCompleteHandler(ITween tween, object param)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugTweenCompleteHandler(ITween tween, object param)
        {
        }

        #endregion

        #region IFastAccess

        /// <summary>
        /// Static, so all instances share one map; it is never created, so it stays null.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// An explicit implementation, so it cannot be called through a SocialHub reference without
        /// a cast. token, level and value are all ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
