/*
 * Shows the journal's "today" pop-up and decides, each time it is pushed, which tab is shown: news
 * feed, bingo event, calendar or notice board. OnPush reads a JournalTodayParam, works out which
 * tabs have data from the live-ops bridge, the player's calendars, the CRM news feed and the
 * notice bridge, and records each tab with its availability in _tabPhaseKVs. It hides every tab
 * holder, then shows only the requested one. The news-feed and bingo tabs load their backgrounds
 * through TodayEventBackgroundItem children, which turn a news feed item into an image key and
 * fetch the image through the CRM component. OnPush also registers a callback so that a finished
 * image download rebuilds those backgrounds.
 */
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.LiveOps.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal.Controls;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using Ixtarex.Engine.UI.Flash.Geom;

using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Tweeners = Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// Push parameter for JournalToday; OnPush does nothing without it. A non-null EventId replaces
	/// TabPhase with CurrencyEvent.
	/// </summary>
	public class JournalTodayParam
	{
		public JournalToday.TabPhase TabPhase;
		public string EventId;
	}

	/// <summary>
	/// Journal "today" pop-up; its tab is chosen on push from JournalTodayParam.TabPhase and the
	/// data found at that moment.
	/// </summary>
	public class JournalToday : PopUpMenu
	{
		/// <summary>
		/// Chooses what the back button and the back key do in EventBackTouchEndHandler.
		/// </summary>
		private enum TabDisplay
		{
			Full,
			Short,
		}

		/// <summary>
		/// Tabs a push can request; _tabPhaseKVs stores them in a different order from this enum.
		/// </summary>
		public enum TabPhase
		{
			NewsFeed,
			NoticeBoard,
			Calendar,
			CurrencyEvent,
			BingoEvent,
		}

		private const int EVENT_NAME_SIZE = 60;

		/// <summary>
		/// Cancelled together with the base tokens in InvokeCancellationTokens, which also creates
		/// it when asked to reinstantiate; it stays null until then.
		/// </summary>
		private TweenCancellationToken CycleCancellationToken;
		/// <summary>
		/// Nothing in this class assigns it, so it holds Full, the enum's zero value, and the back
		/// button plays "Today_close".
		/// </summary>
		private TabDisplay CurrentTabDisplay;
		/// <summary>
		/// Rebuilt on every push; each entry pairs a tab with a boxed bool saying whether that tab
		/// has data.
		/// </summary>
		private List<KeyValuePair<TabPhase, object>> _tabPhaseKVs;
		/// <summary>
		/// Stays null when the push had no JournalTodayParam, because OnPush then returns early.
		/// </summary>
		private JournalTodayParam _param;

		private bool _isFirstLogin;
		private DungeonEventVO _currentDungeon;

        private EventVO _currentAnnouncement;

        private int _dailyRewardIndex;
        private List<string> _dailyRewardIds;
        private bool _isPendingClaimAnimation;
        private int _cycleDuration;
        private float _swipeThreshold;
        private int _cycleFadeDuration;
        private float _cycleFadeAlpha;

        /// <summary>
        /// Reads the bridge's singleton each time it is accessed, so no reference is kept.
        /// </summary>
        private UserInterface.Bridges.ChinaSpecifics.ChinaSpecificsBridge NoticeBridge
        {
            get { return ChinaSpecificsBridge.Instance; }
        }

		/// <summary>
		/// Parent of the close, back and go buttons and of the scroll pane, all found by name; a
		/// notice board created at runtime is added here too.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_inputBlocker;

        #region [ Editor Members ]

        // Texts
        private TextBase tf_title;

        /// <summary>
        /// One holder per tab; OnPush hides all of them before showing the requested one.
        /// </summary>
        private Sprite mc_currencyEventHolder;
        private Sprite mc_bingoEventHolder;
        private Sprite mc_calendarHolder;
        
        // holders
        private Sprite mc_todayHolder;

        // today/full
        private Sprite mc_eventFull;

        private TextBase tf_eventFullLabel;
        private TextBase tf_eventFullName;
        private Sprite mc_eventFullScrollFill;
        private TextBase tf_eventFullDescription;
        private TextBase tf_eventFullTimerLabel;
        private TimerText mc_eventFullTimer;

        // today/reduced
        private Sprite mc_event;
        private Sprite mc_eventMiddleHitZone;

        private TextBase tf_eventLabel;
        private TextBase tf_eventName;
        private TextBase tf_eventDescription;
        private TextBase tf_eventTimerLabel;
        private TimerText mc_eventTimer;
        private UserInterface.Components.BitmapBase mc_eventSeparator;
        private UserInterface.Components.BitmapBase mc_eventShadow;
        private Sprite mc_eventBackgroundHolder;

        // dungeon / vip
        private Sprite mc_dungeonLocked;

        private TextBase tf_dungeonLabel;
        private TextBase tf_dungeonName;
        private TextBase tf_dungeonRewards;

        // announcements
        private TextBase tf_announcementLabel;
        private TextBase tf_announcementName;
        private TextBase tf_announcementTimerLabel;
        private TimerText mc_announcementTimer;
        private UserInterface.Components.BitmapBase mc_announcementShadow;

        /// <summary>
        /// Created on the first push that has an open notice, then kept and only shown or hidden on
        /// later pushes.
        /// </summary>
        private NoticeBoard mc_noticeBoard;

        #endregion // Editor Members

		public bool IsFirstLogin
		{
			set
			{
				_isFirstLogin = value;
			}
		}

		public GameCrmComponent.GameNewsFeedItem CurrentEvent
		{
			set
			{
			}
		}

		public DungeonEventVO CurrentDungeon
		{
			set
			{
				_currentDungeon = value;
			}
		}

		public EventVO CurrentAnnouncement
		{
			set
			{
				_currentAnnouncement = value;
			}
		}

		public int DailyRewardIndex
		{
			set
			{
				_dailyRewardIndex = value;
			}
		}

		public List<string> DailyRewardIds
		{
			set
			{
				_dailyRewardIds = value;
			}
		}

		public bool IsPendingClaimAnimation
		{
			set
			{
				_isPendingClaimAnimation = value;
			}
		}

		public int CycleDuration
		{
			set
			{
				_cycleDuration = value;
			}
		}

		public float SwipeThreshold
		{
			set
			{
				_swipeThreshold = value;
			}
		}

		public int CycleFadeDuration
		{
			set
			{
				_cycleFadeDuration = value;
			}
		}

		public float CycleFadeAlpha
		{
			set
			{
				_cycleFadeAlpha = value;
			}
		}

        private PlayerProfileBridge ProfileBridge
        {
            get{ return PlayerProfileBridge.Instance; }
        }

		#region [ MenuBase ]

		/// <summary>
		/// The dungeon and announcement are copied from the live-ops bridge before base.Init runs;
		/// SetDungeonDisabledState reads _currentDungeon.
		/// </summary>
		protected override void Init()
		{
            CurrentDungeon = LiveOpsBridge.Instance.CurrentDungeonEvent;
            CurrentAnnouncement = LiveOpsBridge.Instance.CurrentAnnouncement;

			base.Init();
		}

		/// <summary>
		/// Each child is found by name and cast with "as"; a child that is missing or of another
		/// type gets no handler and causes no error.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			InteractiveObject control;
			
			// Close button
			SimpleButton closeBtn = mc_inputBlocker.GetChildByName("mc_closeBtn") as SimpleButton;
			control = (closeBtn != null) ? closeBtn : null;
			if (control != null)
				control.TouchEnd += CloseTouchEndHandler;
			
			// Left button
			Sprite hitZoneLeft = mc_currencyEventHolder.GetChildByName("mc_leftHitZone") as Sprite;
			control = (hitZoneLeft != null) ? hitZoneLeft : null;
			if (control != null)
				control.TouchEnd += EventLeftHitZoneTouchEndHandler;
			
			// Middle button
			if (mc_eventMiddleHitZone != null)
				mc_eventMiddleHitZone.TouchEnd += EventMiddleHitZoneTouchEndHandler;
			
			// Right button
			Sprite hitZoneRight = mc_currencyEventHolder.GetChildByName("mc_rightHitZone") as Sprite;
			control = (hitZoneRight != null) ? hitZoneRight : null;
			if (control != null)
				control.TouchEnd += EventRightHitZoneTouchEndHandler;

			// More button
			SimpleButton moreBtn = mc_event.GetChildByName("mc_btn") as SimpleButton;
			control = (moreBtn != null) ? moreBtn : null;
			if (control != null)
				control.TouchEnd += EventMoreTouchEndHandler;
			
			// Back button
			SimpleButton backBtn = mc_inputBlocker.GetChildByName("mc_backBtn") as SimpleButton;
			control = (backBtn != null) ? backBtn : null;
			if (control != null)
				control.TouchEnd += EventBackTouchEndHandler;
			
			// Go button
			SimpleButton goButton = mc_inputBlocker.GetChildByName("mc_goBtn") as SimpleButton;
			control = (goButton != null) ? goButton : null;
			if (control != null)
				control.TouchEnd += EventGoTouchEndHandler;

			// Scrolled
			ScrollPane scrollPane = mc_inputBlocker.GetChildByName("mc_scrollPane") as ScrollPane;
			// The handler is assigned rather than added, so registering again replaces the
			// previous handler and does not add a second one.
			if (scrollPane != null)
				scrollPane.Change = ScrollPaneScrollHandler;
			
			// Dungeon
			if (mc_dungeonLocked != null)
				mc_dungeonLocked.TouchEnd += DungeonTouchEndHandler;

			// Announcement
			if (mc_announcementShadow != null)
				mc_announcementShadow.TouchEnd += AnnouncementTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			if(mc_eventMiddleHitZone != null)
			{
				mc_eventMiddleHitZone.TouchEnd -= EventMiddleHitZoneTouchEndHandler;
			}

			if (mc_dungeonLocked != null)
				mc_dungeonLocked.TouchEnd -= DungeonTouchEndHandler;

			if (mc_announcementShadow != null)
				mc_announcementShadow.TouchEnd -= AnnouncementTouchEndHandler;
		}
		
		/// <summary>
		/// A push without a JournalTodayParam returns before base.OnPush, so none of the setup
		/// below runs for it.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			_param = e.Param as JournalTodayParam;
			if (_param == null)
				return;

			// The callback fires when a news feed image finishes, and it rebuilds the background
			// items for the newly arrived image.
			base.OnPush(sender, e);

            ((GameCrmComponent)CRMComponent.Instance).OnNewsFeedFullImageCompleted = this.OnNewsFeedFullImageHandler;

			// Init tab phase order
			_tabPhaseKVs = new List<KeyValuePair<TabPhase, object>>();
            // The calendar tab shows when there is a login bonus event (a daily login calendar) or
            // a bingo event. The news-feed tab needs at least one item with a big image.
            bool showBingo = LiveOpsBridge.Instance.GetBingoEvent() != null;
            // For example, a player with no calendars during a bingo event still gets the calendar
            // tab, because showBingo is true.
            bool showCalendar = (ProfileBridge.Calendars != null && ProfileBridge.Calendars.Count > 0) || showBingo;
            // Counts news feed items whose Image string is non-empty; each item needs a non-null
            // Image for Length to be read.
            bool showCurrency = ((GameCrmComponent)CRMComponent.Instance).NewsFeedItems.FindAll(x => x.Image.Length > 0).Count > 0;
            // A notice tab needs a notice to exist and the notice board to be open; either false
            // hides it.
            bool showNotice = NoticeBridge.HaveNotice && NoticeBridge.IsNoticeOpen;

			mc_todayHolder.Visible = false;
			
            // The board is built only once, on the first push that needs it, and it is rooted
            // under the input blocker.
            if(showNotice && mc_noticeBoard == null)
            {
                mc_noticeBoard = new NoticeBoard();
                mc_noticeBoard.Init(Root);

                mc_inputBlocker.AddChild(mc_noticeBoard);
            }

            if(mc_noticeBoard != null)
            {
                // This visibility is cleared a few lines below; the board is shown again only when
                // the NoticeBoard tab is selected.
                mc_noticeBoard.Visible = showNotice;
            }

			// List order is NewsFeed, BingoEvent, Calendar, CurrencyEvent, NoticeBoard;
			// CurrencyEvent is always marked unavailable.
			_tabPhaseKVs.Add(new KeyValuePair<TabPhase, object>(TabPhase.NewsFeed, showCurrency));
			_tabPhaseKVs.Add(new KeyValuePair<TabPhase, object>(TabPhase.BingoEvent, showBingo));
			_tabPhaseKVs.Add(new KeyValuePair<TabPhase, object>(TabPhase.Calendar, showCalendar));
			_tabPhaseKVs.Add(new KeyValuePair<TabPhase, object>(TabPhase.CurrencyEvent, false));
			_tabPhaseKVs.Add(new KeyValuePair<TabPhase, object>(TabPhase.NoticeBoard, showNotice));

            // Local Notification
            PlayerProfileComponent.Instance.GetComponent<GameNativeNotificationComponent>()?.ScheduleNotifications(PlayerProfileComponent.Instance);

            // hide all by default
            mc_currencyEventHolder.Visible = false;
            mc_bingoEventHolder.Visible = false;
            mc_calendarHolder.Visible = false;
            if (mc_noticeBoard != null)
                mc_noticeBoard.Visible = false;

			// redirect to event
			if (_param.EventId != null)
			{
				// CurrencyEvent matches none of the branches below, so a push that carries an
				// EventId leaves every tab holder hidden.
				_param.TabPhase = TabPhase.CurrencyEvent;
			}

            // Only the requested tab is made visible, and only when its availability flag computed
            // above is true; otherwise an error is logged and the holder stays hidden.
            if (_param.TabPhase == TabPhase.NewsFeed)
            {
                if (showCurrency)
                {
                    mc_currencyEventHolder.Visible = true;
                    // Marks first login and loads the news feed background images.
                    RefreshEventDisplay();
                }
                else
                {
                    // This shouln't happen
                    Ixtarex.Log.Error("There is no Events to show for this user'", "UI");
                    mc_currencyEventHolder.Visible = false;
                }
            }
            else if (_param.TabPhase == TabPhase.BingoEvent)
            {
                if (showBingo)
                {
                    mc_bingoEventHolder.Visible = true;
                    RefreshEventDisplay();
                }
                else
                {
                    // This shouln't happen
                    Ixtarex.Log.Error("There is no Events to show for this user'", "UI");
                    mc_bingoEventHolder.Visible = false;
                }
            }
            else if (_param.TabPhase == TabPhase.Calendar)
            {
                if (showCalendar)
                {
                    // The calendar holder is only made visible; unlike the event tabs, nothing is
                    // refreshed for it.
                    mc_calendarHolder.Visible = true;
                }
                else
                {
                    // This shouln't happen
                    Ixtarex.Log.Error("There is no Calendar for this user'", "UI");
                    mc_calendarHolder.Visible = false;
                }
            }else if(_param.TabPhase == TabPhase.NoticeBoard){
                if (showNotice)
                {
                    // mc_noticeBoard is not null here, because showNotice being true made sure it
                    // was created above.
                    mc_noticeBoard.Visible = true;
                }
            }
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);

		}

		/// <summary>
		/// The red dots are refreshed on every focus gain, after the base class has handled the
		/// focus.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			RefreshRedDots();
		}

		/// <summary>
		/// The cycle token is cancelled together with the base tokens. A fresh token is created
		/// only when reinstantiate is true; otherwise the invoked token stays in the field.
		/// </summary>
		protected override void InvokeCancellationTokens(bool reinstantiate = false)
		{
			base.InvokeCancellationTokens(reinstantiate);

			if (CycleCancellationToken != null)
			{
				CycleCancellationToken.Invoke();
			}

			if (reinstantiate)
			{
				CycleCancellationToken = new TweenCancellationToken();
			}
		}

		/// <summary>
		/// Cancels running cycle tweens and puts a fresh token in place, but only if a token
		/// already exists; a null field stays null.
		/// </summary>
		private void InvokeCycleCancellationToken()
		{
			if (CycleCancellationToken != null)
			{
				CycleCancellationToken.Invoke();
				CycleCancellationToken = new TweenCancellationToken();
			}
		}

		#endregion // MenuBase

		#region [ Event Handler ]

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

		private void EventLeftHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

		}

		private void EventMiddleHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

		}

		private void EventRightHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

		}

		private void EventMoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			
		}

		/// <summary>
		/// Short closes the menu at once, while Full plays "Today_close" instead of closing.
		/// </summary>
		private void EventBackTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
            // Short hides the holder and closes the menu at once, while Full hides it and plays
            // "Today_close" without calling Close.
            if(CurrentTabDisplay == TabDisplay.Short)
			{
				mc_todayHolder.Visible = false;
				Close();
			}
			else if(CurrentTabDisplay == TabDisplay.Full)
			{
				mc_todayHolder.Visible = false;
				GotoAndPlay("Today_close");
			}
		}
		
		private void EventGoTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
         
		}

		private void EventsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void EventsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void ScrollPaneScrollHandler(object sender)
		{

		}

		private void DungeonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			
		}

		private void AnnouncementTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			
		}

		private void DungeonRewardItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		#endregion // EventHandler

		#region [ Helpers ]

		/// <summary>
		/// Only the announcement timer's text is updated here.
		/// </summary>
		private void RefreshData()
		{
			mc_announcementTimer.UpdateContent();
		}

		private void RefreshEventDisplay()
		{
            // Sets the first-login flag to true whatever value IsFirstLogin was given.
            _isFirstLogin = true;

			LoadEventsBackground();
		}

		/// <summary>
		/// Hides and resets every background item, then shows the first one with the first news
		/// feed item, but only once all news feed images are present. With no news feed items it
		/// returns before touching any item.
		/// </summary>
		private void LoadEventsBackground()
		{
            // Without an item, the background items keep whatever state they had.
            GameCrmComponent.GameNewsFeedItem gameNewsFeedItem = ((GameCrmComponent)CRMComponent.Instance).NewsFeedItems.FirstOrDefault();
            if(gameNewsFeedItem == null){
                return;
            }

			Sprite visibleItem = null;
            for ( int i = 0; i < mc_eventBackgroundHolder.NumChildren; i++)
			{
                // Every child of the holder must be a TodayEventBackgroundItem; the direct cast
                // throws for any other child.
                TodayEventBackgroundItem item = (TodayEventBackgroundItem)mc_eventBackgroundHolder.GetChildAt(i);
                item.Visible = false;

                // Disable all input
                item.GetChildByName<InteractiveObject>("itemInputBlocker").IsTouchable = false;

                // MUST RESET AND DECLARE ON ITEM PREPARATION
                item.ImageKey = null;
				// Clearing these flags before reuse means an item left over from an earlier call
				// does not keep a stale image key or download state.
				item.IsDownloading = false;
				item.IsDownloadableImage = false;

                // data is not yet loaded, wait untill data is loaded to load data
                if(!((GameCrmComponent)CRMComponent.Instance).HasAllNewsFeedImages()){
                    continue;
                }

                // Only the first item's image
                if(visibleItem == null){
                    item.CRMEventItem = gameNewsFeedItem;
                    visibleItem = item;
                }
			}

            // prepare visible item
			if(visibleItem != null)
			{
				visibleItem.Visible = true;
				visibleItem.GetChildByName<InteractiveObject>("itemInputBlocker").IsTouchable = true;
			}
		}

        /// <summary>
        /// Ignores the response and rebuilds every background item from the CRM component's current
        /// state.
        /// </summary>
        private void OnNewsFeedFullImageHandler(GameCrmComponent.NewsfeedRequestResponse response){
            LoadEventsBackground();
        }
        
        private void RefreshEventFullDisplay()
        {
        }
        
        /// <summary>
        /// With fewer than two news feed items, both event layouts lose their cycle button input,
        /// separator and shadow.
        /// </summary>
        private void InitEventCycle()
        {
            // 1 event
            if(((GameCrmComponent)CRMComponent.Instance).NewsFeedItems.Count < 2)
            {
                mc_event.GetChildByName<InteractiveObject>("btnBtn").MouseEnabled = false;
                mc_event.GetChildByName("mc_separator").Visible = false;
                mc_event.GetChildByName("mc_shadow").Visible = false;
                mc_eventFull.GetChildByName<InteractiveObject>("btnBtn").MouseEnabled = false;
                mc_eventFull.GetChildByName("mc_separator").Visible = false;
                mc_eventFull.GetChildByName("mc_shadow").Visible = false;
            }
        }

        private void CycleEvent(object isBackward = null)
        {
        }

        private void CompleteEventCycle( ITween tween, object isBackward )
        {
        }

        private void RefreshRedDots()
        {
        }

        /// <summary>
        /// Returns silently if either difficulty bitmap is missing; it needs _currentDungeon, which
        /// Init copies from the live-ops bridge, to be non-null.
        /// </summary>
        private void SetDungeonDisabledState()
        {
            BitmapBase backgroundBitmap = mc_dungeonLocked.GetChildByName("mc_unlockedLevel") as BitmapBase;
            if (backgroundBitmap == null)
                return;
			
            BitmapBase diffBitmap = backgroundBitmap.GetChildByName("mc_diffType") as BitmapBase;
            if (diffBitmap == null)
                return;

			Ixtarex.Log.Info("-------\nDungeonnnnn test: {0} {1}", _currentDungeon.Name, _currentDungeon.Difficulty);
			
            // The dungeon's difficulty value is used directly as the frame of the difficulty
            // bitmap.
            diffBitmap.GotoAndStop(_currentDungeon.Difficulty);

            SimpleButton button = mc_dungeonLocked.GetChildByName("btnBtn") as SimpleButton;
            InteractiveObject control = (button != null) ? button : null;
			if (control != null)
				control.MouseEnabled = !(_currentDungeon.IsItFlag == false ? true : false);
        }

		/// <summary>
		/// Event handler form of RefreshNoticeBoard; the event arguments are not used.
		/// </summary>
		private void OnChangeNoticeBoadData(object sender, EventArgs e)
		{
			RefreshNoticeBoard(null);
		}

        /// <summary>
        /// Does nothing until a notice board has been created in OnPush.
        /// </summary>
        private void RefreshNoticeBoard(object param)
        {
			
			if (mc_noticeBoard != null)
				mc_noticeBoard.RefreshData();
        }
		
		public void PlayClaimAnimations(int tabIndex = 0)
		{
		}
		
		/// <summary>
		/// The device back key takes the same path as the back button; the handler never reads its
		/// null arguments.
		/// </summary>
		public override void OnBackKeyPress()
		{
			EventBackTouchEndHandler( null, null );
		}

		public void OpenEventIndex(int index)
		{
		}

		public bool DebugClaim
		{
			set
			{
			}
		}

		#endregion // Helpers
	}

    #region mc_CRMEventBackgroundItem

    /// <summary>
    /// One background image slot in the news feed holder; it tracks its image key and download
    /// state and shows Throbber and Blocker while an image is downloading.
    /// </summary>
    class TodayEventBackgroundItem : Sprite
    {
        private Tween _tween = null;

        public bool IsDownloadableImage = false;
        public bool IsDownloading       = false;
        public string ImageKey          = null;
        public Sprite Blocker           = null;
        public DotThrobber Throbber     = null;

        /// <summary>
        /// Set the CRMEvent to update pictures
        /// </summary>
        public GameCrmComponent.GameNewsFeedItem CRMEventItem
        {
            // value must be non-null. An item with no big image shows frame 0 and gets no image key.
            set
            {
                // An item with an empty Image shows frame 0 and returns, leaving ImageKey and
                // IsDownloadableImage as they were; LoadEventsBackground clears them beforehand.
                if(value.Image.Length <= 0)
                {
                    var backgroundBitmap = this.GetChildByName("mc_image1") as BitmapBase;

					backgroundBitmap.GotoAndStop(0);
                    return;
                }

                string path;

                // create image key
                IsDownloadableImage = (value.Image.Length > 0);

                path = System.IO.Path.Combine("Textures", String.Format("newsfeed_{0}", value.Id));
                // For example, with Id 42 the path is composed from "Textures" and "newsfeed_42",
                // with a .png extension. Without a big image the key is "image_blank".
                ImageKey = IsDownloadableImage ? System.IO.Path.ChangeExtension(path, "png") : "image_blank";
            }
        }
        
        /// <summary>
        /// Stops a running throbber fade so it does not keep running on an item that has left the
        /// stage.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
			if (_tween != null)
				_tween.Stop();
			_tween = null;
		}
		
		/// <summary>
		/// Loads the downloaded image when the CRM component has a local path for it, then fades
		/// the throbber from 1 to 0 over 0.2 s and hides Blocker at the end; Throbber and Blocker
		/// must both be set.
		/// </summary>
		private void OnDownloadComplete(GameCrmComponent.NewsfeedRequestResponse response){

			string localImagePath = ((GameCrmComponent)CRMComponent.Instance).GetNewsFeedImagePath(response.Image_Big);
			if (localImagePath.Length != 0)
			{
                BitmapBase backgroundBitmap = this.GetChildByName("mc_image1") as BitmapBase;

                backgroundBitmap.LoadBitmap(localImagePath);
            }

            _tween = Tween.Play( Throbber,
                   1.0f,
                   0.0f,
                   TimeSpan.FromSeconds(0.2f),
                   Tweeners.Cubic.EaseIn,
                   (tween, param) =>
                   {
                       _tween = null;
                       Blocker.Visible = false;
                   },
                   null);
        }
        
        /// <summary>
        /// Try to download again image if error
        /// </summary>
        /// <param name="param"></param>
        private void RetryDownloading(object param)
        {
            // Retries with the item's current ImageKey and the game's CRM component.
            DownloadImage((GameCrmComponent)CRMComponent.Instance, ImageKey);
        }

        /// <summary>
        /// Skips the request while a download is in progress, when the item has no downloadable
        /// image, or when the key is null. A cached image is loaded at once without the blocker or
        /// throbber.
        /// </summary>
        public void DownloadImage( GameCrmComponent crmComponent, string image )
        {
			if (IsDownloading == true || IsDownloadableImage == false || image == null)
				return;

			string localImagePath = ((GameCrmComponent)CRMComponent.Instance).GetNewsFeedImagePath(image);
            if (localImagePath.Length != 0)
			{
                BitmapBase backgroundBitmap = this.GetChildByName("mc_image1") as BitmapBase;

                backgroundBitmap.LoadBitmap(localImagePath);
				return;
			}

			// From here the item counts as downloading; the blocker is shown, and the throbber
			// fades from its current alpha to 1 over 0.2 s.
			IsDownloading = true;
            Blocker.Visible = true;
            _tween = Tween.Play( Throbber,
                       Throbber.Alpha,
                       1.0f,
                       TimeSpan.FromSeconds(0.2f),
                       Tweeners.Cubic.EaseIn,
                       null,
                       null);
			// An exception is logged and not rethrown. A retry is scheduled after 3 s.
			try {
                // The request goes to the component passed in, while the cache check above reads
                // CRMComponent.Instance.
                crmComponent.ForceNewsFeedImageDownload(image);
			} catch ( System.Exception ex ) {
                Ixtarex.Log.Error(ex.ToString(), "UI");
                // Try again
                RootManager.Instance.AddCallback(RetryDownloading, 3000);
            }
        }
    }

    #endregion // mc_CRMEventBackgroundItem
} // UserInterface.Menus.ActivityJournal
