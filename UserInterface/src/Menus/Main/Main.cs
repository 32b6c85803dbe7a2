using System;
using System.Collections.Generic;

using UserInterface.Components;

using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.GenericAlert;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine;
using UserInterface.Utilities;

using UserInterface.Menus;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Menus.Main
{
    /// <summary>
    /// Main lobby menu. It holds one bridge per feature area (animation, inventory, challenges,
    /// quests, gacha, inbox, shop, multiplayer, map) along with the tab, challenge, shop, hero-draw
    /// and game-mode buttons.
    /// </summary>
    public class Main : MenuBase
    {
        /// <summary>
        /// Tab positions run 0 to 4 with no gaps. Anything indexed by them needs five entries in
        /// this order, or the highest index falls outside it.
        /// </summary>
        private const int TAB_IDX_NEWS = 0;
        private const int TAB_IDX_INBOX = 1;
        private const int TAB_IDX_QUEST = 2;
        private const int TAB_IDX_LEADERBOARD = 3;
        private const int TAB_IDX_SOCIAL = 4;

        private Bridges.Animation.AnimationBridge _animationBridge;
        private Bridges.PlayerProfile.InventoryBridge _inventoryBridge;
        private Bridges.Challenge.ChallengeBridge _challengeBridge;
        private Bridges.Quest.QuestBridge _questBridge;
        private Bridges.Gacha.GachaBridge _gachaBridge;
        private Bridges.Inbox.InboxBridge _inboxBridge;
        private Bridges.Shop.ShopBridge _shopBridge;
        /// <summary>
        /// Holds the Multiplayer bridge despite the moba name. The "Coop" button is handled by
        /// MobaBtnTouchEndHandler.
        /// </summary>
        private Bridges.Multiplayer.MultiplayerBridge _mobaBridge;
        private Bridges.MMOMap.MMOMapBridge _mmoMapBridge;

        //DATA OBJECTS
        private Bridges.Challenge.VO.ChallengeItemVO _currentChallengeVO;
        /// <summary>
        /// Kept in a separate field from _currentChallengeVO, so the two may refer to different
        /// challenges at the same time.
        /// </summary>
        private Bridges.Challenge.VO.ChallengeItemVO _unclaimedChallengeVO;

        private TweenMax tween;

        /// <summary>
        /// Stores menu types, not menu instances. Until assigned, the field is null, so any use
        /// must come after it is set.
        /// </summary>
        private List<Type> _pendingMenus;

        /// <summary>
        /// Starts false, so the starter-pack debug path stays off unless something sets it.
        /// </summary>
        private bool _debugStarterPackOn = false;

        private MainChallengeButton btn_challenge;

        /// <summary>
        /// The pixels by which the screen's width deviates from the menus' stage (0 without a root).
        /// </summary>
        public static float GetDevianceX()
        {
            Stage stage = Managers.RootManager.Instance?.Stage;
            return stage == null ? 0f : PlatformInfo.ScreenPixelWidth - stage.StageWidth;
        }

        /// <summary>
        /// The pixels by which the screen's height deviates from the menus' stage (0 without a root).
        /// </summary>
        public static float GetDevianceY()
        {
            Stage stage = Managers.RootManager.Instance?.Stage;
            return stage == null ? 0f : PlatformInfo.ScreenPixelHeight - stage.StageHeight;
        }
        
        /// <summary>
        /// The hub's tab list: one tab a position, TAB_IDX_NEWS to TAB_IDX_SOCIAL.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ListBase tabs = GetAS3Member<ListBase>("list_tabs");
            tabs.CreateItemFunction = (index, args) => new MainTabButton(null) { TabIndex = index };
            tabs.ItemCount = TAB_IDX_SOCIAL + 1;
        }
        protected override void Destroy() { base.Destroy(); }

        /// <summary>
        /// The hub's buttons answer while the hub has the focus, each once (a push while it has
        /// the focus registers them again).
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            GetAS3Member<Sprite>("btn_coop").TouchEnd -= MobaBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_coop").TouchEnd += MobaBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_cheat").TouchEnd -= CheatBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_cheat").TouchEnd += CheatBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_debug").TouchEnd -= DebugBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_debug").TouchEnd += DebugBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_gacha").TouchEnd -= GachaBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_gacha").TouchEnd += GachaBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_solo").TouchEnd -= SoloBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_solo").TouchEnd += SoloBtnTouchEndHandler;
            GetAS3Member<ListBase>("list_tabs").ItemTouchEnd += TabBtnTouchEndHandler;
        }
        protected override void UnregisterFocusedListeners()
        {
            GetAS3Member<Sprite>("btn_coop").TouchEnd -= MobaBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_cheat").TouchEnd -= CheatBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_debug").TouchEnd -= DebugBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_gacha").TouchEnd -= GachaBtnTouchEndHandler;
            GetAS3Member<Sprite>("btn_solo").TouchEnd -= SoloBtnTouchEndHandler;
            GetAS3Member<ListBase>("list_tabs").ItemTouchEnd -= TabBtnTouchEndHandler;
        }

        /***********
		 *Events
		************/
        private void ProfileItemPurchasedInInboxHandler(object sender, EventArgs args) {}

        /// <summary>
        /// Push triggers all the initialization needed when Main menu shows.
        /// </summary>
        /// <param name="sender">The StateMachine</param>
        /// <param name="e">StateMachine event object</param>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            _challengeBridge = AttachBridge<Bridges.Challenge.ChallengeBridge>();
            _challengeBridge.InitRawData(ChallengeDataInitHandler);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }

         protected override void OnFocusOut(object sender, EventArgs e)
        {
        }

        private void OnCrmRefreshedHandler(EventDispatcher sender, Event e)
        {
        }

        private void OnInboxRefreshedHandler(EventDispatcher sender, Event e)
        {
        }

        private void OnSocialRefreshedHandler(EventDispatcher sender, Event e)
        {
        }
        
        private void ChallengeDataInitHandler()
        {
        }
        
        private void SocialDataInitHandler()
        {
        }
        
        private void NewsRefreshedHandler(int unreadNews)
        {
        }

        /// <summary>
        /// The tabs are described by three separate arrays. Adding, removing or reordering an entry
        /// in one without doing the same in the others would mismatch icons, labels and red-dot
        /// types for the tab positions above.
        /// </summary>
        private string[] tabIconUriArr;
        private string[] tabLabelArr;
        private UserInterface.Controls.CommonMisc.NewsIconType[] redDotTypes;
        private void TabBtnTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            // The tabs whose screens are in the build push them.
            switch (e.ItemIndex)
            {
                case TAB_IDX_QUEST:
                    Root.MenuStack.Push(typeof(ActivityJournal.DailyQuests));
                    break;
                case TAB_IDX_LEADERBOARD:
                    Root.MenuStack.Push(typeof(Leaderboards.Leaderboards), new Leaderboards.LeaderboardParams());
                    break;
                case TAB_IDX_SOCIAL:
                    Root.MenuStack.Push(typeof(Social.Social));
                    break;
                case TAB_IDX_INBOX:
                    Root.MenuStack.Push(typeof(Inbox.Inbox));
                    break;
            }
        }

        /// <summary>
        /// Runs when "Champions" button is touched.
        /// </summary>
        /// <param name="sender">The champions button</param>
        /// <param name="touchEvent">The touch event</param>
        private void ChampionsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Runs when "Promo" button is touched.
        /// </summary>
        /// <param name="sender">The Promo button</param>
        /// <param name="touchEvent">The touch event</param>
        private void PromoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Runs when "Gacha" or "hero" button is touched.
        /// </summary>
        /// <param name="sender">The Gacha button</param>
        /// <param name="touchEvent">The touch event</param>
        private void GachaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(Gacha.Gacha));
        }

        /// <summary>
        /// Runs when "Achievement/Challenge" button is touched.
        /// </summary>
        /// <param name="sender">The Challenge button</param>
        /// <param name="touchEvent">The touch event</param>
        private void ChallengeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Runs when challengeLink is touched.
        /// </summary>
        /// <param name="sender">The Challenge link button</param>
        /// <param name="touchEvent">The touch event</param>
        private void ChallengeLinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Runs when "Claim" button is touched.
        /// </summary>
        private void ChallengeClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        private void OnClaimChallengeRewardHandler(UserInterfaceRequestResponse response)
        {
        }

        /// <summary>
        /// Runs when "Shop" button is touched.
        /// </summary>
        /// <param name="sender">The Shop button</param>
        /// <param name="touchEvent">The touch event</param>
        private void ShopBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        
        private void ShowOptionalUpdate()
        {
        }

        /// <summary>
        /// Runs when "Coop" button is touched.
        /// </summary>
        /// <param name="sender">The Coop button</param>
        /// <param name="touchEvent">The touch event</param>
        private void MobaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(MOBA.MobaModeSelection));
        }

        /// <summary>
        /// Runs when "Solo" button is touched.
        /// </summary>
        /// <param name="sender">The Solo button</param>
        /// <param name="touchEvent">The touch event</param>
        private void SoloBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(SOLO.Adventure.Adventure));
        }

        /// <summary>
        /// Runs when "Cheat" button is touched.
        /// </summary>
        /// <param name="sender">The Cheat button</param>
        /// <param name="touchEvent">The touch event</param>
        private void CheatBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(Debug.Cheat.Cheat));
        }

        /// <summary>
        /// Runs when "Debug And Development" button is touched.
        /// </summary>
        /// <param name="sender">The Debug button</param>
        /// <param name="touchEvent">The touch event</param>
        private void DebugBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.PushDebugMenu();
        }

        private void BtnTouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        
        /// <summary>
        /// Initializes the main menu.
        /// </summary>
        private void InitializeMainMenu() { }

        private void DailyRewardCallback(Game.PlayerProfileComponent.CalendarResult obj) { }
        private void RefreshPromotion() { }
        /// <summary>
        /// The parameter is optional and defaults to null, so this can be called with no argument
        /// or given an object where a callback supplies one.
        /// </summary>
        private void RefreshNewsIcons(object param = null) { }

        public void RefreshFriends() { }
        
        private void OnFriendsRefreshedHandler(UserInterfaceRequestResponse obj) { }
            
        private void RefreshAchievementDisplay() { }

        public override void OnBackKeyPress() { }

        private void PopUpConfirmationHandler(object sender, PopUpAnswer args) { }
        /// <summary>
        /// Matches an ITween completion callback. Inside this method the parameter named tween
        /// hides the tween field, so the field must be reached as this.tween.
        /// </summary>
        private void OnTweenComplete(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
        }
    }
}
