/*
 * Shows the challenges as a paged list, one page per chapter taken from the bridge's
 * ChallengeVOList, with one page indicator per chapter. Init attaches the bridge and wires the
 * list data handlers and the buttons, OnPush sizes the indicator array to the chapter count, and
 * OnFocusIn redraws the current chapter. The next and previous buttons work out a wrapped target
 * chapter, mark its indicator and start a cross-fade tween. When the tween completes, the target
 * becomes the current chapter and RefreshData rebuilds the indicators and the item list. Hidden
 * debug buttons send claim and complete requests through the bridge, and the complete requests are
 * chained through their callback by a countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Challenge.Controls;
namespace UserInterface.Menus.Challenge
{
    /// <summary>
    /// Carries a chapter and a mission index. ItemsListItemDataHandler fills one from each item's
    /// ChallengeVO (ChapterId and Index) and hands it to the item's Param.
    /// </summary>
    public class ChallengeParam
    {
        public int ChapterIndex = 0;
        public int MissionIndex = 0;
    }

    public class Challenge : UserInterface.Menus.ActivityJournal.JournalMenu, IFastAccess
    {
        //-----------------------------------------------------------------------
        #region Members
        //-----------------------------------------------------------------------

        #region Bridge Members

        private ChallengeBridge _challengeBridge;

        #endregion

        //-------------------------------------------------------------------------
        #region Display Fields

        //----------Members-------------
        private int? _reservedChapterIndex = null;
        /// <summary>
        /// When both this and the field above hold values, RefreshDisplay scrolls the item list to
        /// the reserved mission's row before redrawing.
        /// </summary>
        private int? _reservedMissionIndex = null;
        /// <summary>
        /// The chapter on screen, used as an index into ChallengeVOList. It changes only in
        /// OnPagingCompleteHandler, after a paging tween has finished.
        /// </summary>
        private int _chapterIndex = 0;
        /// <summary>
        /// Target of the paging in progress. The next and previous handlers set it before the tween
        /// starts, OnPagingCompleteHandler copies it into _chapterIndex, and OnFocusIn resets it to
        /// the current chapter.
        /// </summary>
        private int _nextChapterIndex = 0;

        //----------Display Objects-------------
        private ListView items_il = new ListView(typeof(ChallengeListItem));
        /// <summary>
        /// The item list holds the current chapter's ChallengeVO entries. The page list's
        /// DataProvider is a bool array with one entry per chapter, allocated in OnPush, where true
        /// marks the page shown.
        /// </summary>
        private ListView page_il = new ListView(typeof(PageIndicatorItem));

        #endregion

        //-------------------------------------------------------------------------
        #region Debug Fields

        private int _debugCompleteLoopCnt = 0;

        #endregion

        #region Implementations

        /// <summary>
        /// The data handler gives the first item drawn after a reset IsPulseRemove = false and
        /// every later item true. Paging resets it to false, so only the first item of the new page
        /// keeps its pulse.
        /// </summary>
        private bool _pulseDisplayed = false;
        /// <summary>
        /// When true, items that are neither locked nor completed play their "intro" frame instead
        /// of "idle". It becomes true on paging and when a debug completion chain ends.
        /// </summary>
        private bool _showAnimation = false;

        #endregion

        #endregion


        //-----------------------------------------------------------------------
        #region Cosntructors
        //-----------------------------------------------------------------------

        public Challenge()
        { }

        #endregion

        //-----------------------------------------------------------------------
        #region MenuBase Overriden Methods
        //-----------------------------------------------------------------------
        protected override void Init()
        {
            base.Init();

            #region Bridge Attach

            // The bridge supplies the chapter lists read by OnPush, the paging handlers,
            // RefreshDisplay and the debug handlers.
            _challengeBridge = AttachBridge<ChallengeBridge>();

            #endregion

            #region List Item Data Placement

            // Init runs at each opening: each handler is set once.
            items_il.ItemData -= ItemsListItemDataHandler;
            items_il.ItemData += ItemsListItemDataHandler;

            page_il.ItemData -= PageIndicatorItemDataHandler;
            page_il.ItemData += PageIndicatorItemDataHandler;
            #endregion

            #region Page Touch Events Placement

            #region Debug
            // Each debug button is wired with the same remove-then-add pattern as the list
            // handlers and then hidden.
            var debugClaimAll_btn = this.GetAS3Member<Sprite>("debugClaimAll_btn");

            debugClaimAll_btn.TouchEnd -= DebugClaimAllTouchEndHandler;
            debugClaimAll_btn.TouchEnd += DebugClaimAllTouchEndHandler;

            debugClaimAll_btn.Visible = false;


            var debugCompleteActive_btn = this.GetAS3Member<Sprite>("debugCompleteActive_btn");

            debugCompleteActive_btn.TouchEnd -= DebugCompleteActiveHandler;
            debugCompleteActive_btn.TouchEnd += DebugCompleteActiveHandler;

            debugCompleteActive_btn.Visible = false;

            // Same as the single-complete button, but it starts the completion chain with a count
            // of 8.
            var debugCompleteActiveX8_btn = this.GetAS3Member<Sprite>("debugCompleteActiveX8_btn");

            debugCompleteActiveX8_btn.TouchEnd -= DebugCompleteActiveX8Handler;
            debugCompleteActiveX8_btn.TouchEnd += DebugCompleteActiveX8Handler;

            debugCompleteActiveX8_btn.Visible = false;

            #endregion

            #region Control Btn
            // The next and previous buttons both page with wrap-around; only the index arithmetic
            // differs between their handlers.
            var nextBtn = this.GetAS3Member<Sprite>("nextBtn");
            nextBtn.TouchEnd -= NextBtnTouchEndHandler;
            nextBtn.TouchEnd += NextBtnTouchEndHandler;

            var prevBtn = this.GetAS3Member<Sprite>("previousBtn");
            prevBtn.TouchEnd -= PrevBtnTouchEndHandler;
            prevBtn.TouchEnd += PrevBtnTouchEndHandler;


            #region Help Btn
            // Opens the help popup described in HelpTouchEndHandler.
            var help_mc = this.GetAS3Member<Sprite>("help_btn");
            help_mc.TouchEnd -= HelpTouchEndHandler;
            help_mc.TouchEnd += HelpTouchEndHandler;
            
            #endregion

            #endregion
            #endregion

        }
        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The indicator array is allocated here. The paging handlers and RefreshData cast
        /// page_il.DataProvider back to bool[], so they rely on OnPush having run first.
        /// </summary>
        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // One page indicator a chapter.
            page_il.DataProvider = new Boolean[_challengeBridge.ChallengeVOList.Count];
        }

        protected override void RegisterFocusedListeners()
        {

        }

        protected override void UnregisterFocusedListeners()
        {

        }

        /// <summary>
        /// Aligns the paging target with the current chapter and redraws, so returning to this menu
        /// shows the same chapter again.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            RegisterFocusedListeners();
             
            _nextChapterIndex = _chapterIndex;

            RefreshData();
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

        }

        #endregion

        //-----------------------------------------------------------------------
        #region ChampionItemHandlers
        //-----------------------------------------------------------------------
        private void ItemsListItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var view = (ChallengeListItem)e.DisplayItem;

            // The item's own chapter and mission ids are copied into a fresh param object for each
            // draw.
            ChallengeParam param = new ChallengeParam();
            param.ChapterIndex = view.ChallengeVO.ChapterId;
            param.MissionIndex = view.ChallengeVO.Index;

            view.Param = param;

            // Every item drawn here is made active, whatever its locked or completed state.
            view.IsActive = true;

            // Read-then-set: only the first item drawn since _pulseDisplayed was last cleared gets
            // false.
            view.IsPulseRemove = _pulseDisplayed;
            _pulseDisplayed = true;

            // The intro frame needs all three: unlocked, not completed, and a page change or debug
            // completion already seen.
            if (!view.ChallengeVO.IsLocked && !view.ChallengeVO.IsCompleted && _showAnimation)
            {
                view.GotoAndStop("intro");
            }
            else
            {
                view.GotoAndStop("idle");
            }
            
        }

        /// <summary>
        /// Each indicator's active state is its bool from the page array.
        /// </summary>
        private void PageIndicatorItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var view = (PageIndicatorItem)e.DisplayItem;
            if ((Boolean)e.Data)
            {
                view.IsActive = true;
            }
            else
            {
                view.IsActive = false;
            }
        }
        #endregion

        //-----------------------------------------------------------------------
        #region Touch Handlers

        private void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            {
                _showAnimation = true;
                _pulseDisplayed = false;

                // This is the array OnPush created; it is cleared and marked in place before the
                // tween runs.
                var pageIndicators = (Boolean[])page_il.DataProvider;
                for (int i = 0; i < pageIndicators.Length; ++i)
                {
                    pageIndicators[i] = false;
                }

                // Wraps past the last chapter: with 3 chapters, from index 2 the target is 0.
                _nextChapterIndex = ((_chapterIndex + 1) >= _challengeBridge.ChallengeVOList.Count ? 0 : (_chapterIndex + 1));
                // Only the target's indicator is set now; RefreshData sets it again from
                // _chapterIndex after the tween.
                pageIndicators[_nextChapterIndex] = true;

                // The tween is added to this display so it can run, and OnPagingCompleteHandler
                // removes it again.
                var animation = this.CrossFadeTween(OnPagingCompleteHandler);
                this.Add(animation);

                animation.Begin();
            }
        }


        private void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            {
                _showAnimation = true;
                _pulseDisplayed = false;

                var pageIndicators = (Boolean[])page_il.DataProvider;
                for (int i = 0; i < pageIndicators.Length; ++i)
                {
                    pageIndicators[i] = false;
                }

                // Count is added before subtracting 1 so the operand stays non-negative: with 3
                // chapters, from index 0 the target is (0 + 3 - 1) % 3 = 2.
                _nextChapterIndex = ((_chapterIndex + _challengeBridge.ChallengeVOList.Count - 1) % _challengeBridge.ChallengeVOList.Count);
                pageIndicators[_nextChapterIndex] = true;

                var animation = this.CrossFadeTween(OnPagingCompleteHandler);
                this.Add(animation);

                animation.Begin();
            }
        }

        /// <summary>
        /// Called when the cross-fade ends: it removes the tween, commits the target chapter and
        /// redraws.
        /// </summary>
        private void OnPagingCompleteHandler(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
            this.Remove(tween);

            _chapterIndex = _nextChapterIndex;
            RefreshData();
        }

        #endregion

        //-----------------------------------------------------------------------
        #region Display
        //-----------------------------------------------------------------------

        private void RefreshData()
        {
            // Rewrites the indicator array so the entry at _chapterIndex is the one true entry.
            var pageIndicators = (Boolean[])page_il.DataProvider;
            for (int i = 0; i < pageIndicators.Length; ++i)
            {
                pageIndicators[i] = i == _chapterIndex;
            }

            RefreshDisplay();
        }

        //----------Helpers-------------
        private void RefreshDisplay(Boolean showAnimation = false)
        {
            #region List Initialization

            // Selects the current chapter's list of ChallengeVO entries as the items shown.
            var list = _challengeBridge.ChallengeVOList[_chapterIndex];
            items_il.DataProvider = list;

            #region JournalHack
            if (_reservedChapterIndex != null && _reservedMissionIndex != null)
            {
                // The reserved mission index is reduced modulo 5 and scaled by 356. Mission 7
                // gives 7 % 5 = 2 and a scroll position of 712.
                var index = _reservedMissionIndex.Value % 5;
                items_il.ScrollToPosition(null, index * 356);
            }
            #endregion

            items_il.RefreshList();

            // The indicator array, already updated in place, is set back on page_il before its
            // list is redrawn.
            page_il.DataProvider = (Boolean[])page_il.DataProvider;
            page_il.RefreshList();

            #endregion
        }
        #endregion

        #region Debugging

        //-----------------------------------------------------------------------

        private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var _chapterNumber = _challengeBridge.ChallengeVOList.Count;
            var _chapterIteration = _challengeBridge.ChallengeVOList[_chapterNumber - 1].Count;
            // The mission count comes from the last chapter, and the loop runs from chapters times
            // missions minus one down to 0 inclusive. With 3 chapters of 5 it sends 15 requests,
            // for indices 14 to 0.
            for (int index = (_chapterNumber * _chapterIteration) - 1; index >= 0; --index)
            {
                // Splits the flat index by the last chapter's mission count. With 5 missions,
                // index 7 gives chapter 1 and mission 2.
                var selectedChapter = index / _chapterIteration;
                var selectedMission = index % _chapterIteration;

                // Requests are sent back to back, with no callback and no wait between them.
                _challengeBridge.ClaimReward(selectedChapter, selectedMission);
            }
        }

        /// <summary>
        /// The chapters changed: the current page is drawn again.
        /// </summary>
        private void OnChapterChangedHandler(object sender, EventArgs e)
        {
            RefreshData();
        }

        private void DebugClaimAllCallback(object param)
        {
           
        }

        //-----------------------------------------------------------------------

        private void DebugCompleteActiveHandler(object sender, TouchEventArgs touchEvent)
        {
            // A count of 1 sends a single completion request before the chain ends.
            _debugCompleteLoopCnt = 1;
            DebugCompleteActiveChallengeRequest();
        }

        /// <summary>
        /// While the count is positive, it sends one request. The callback then decrements the
        /// count and calls this again, so requests go out one after another, each after the
        /// previous response. At zero it redraws and enables the intro animation.
        /// </summary>
        private void DebugCompleteActiveChallengeRequest()
        {
            if (_debugCompleteLoopCnt > 0)
            {
                _challengeBridge.DebugCompleteActiveChallenge(DebugCompleteActiveCallback);
            }
            else
            {
                OnChapterChangedHandler(_challengeBridge, EventArgs.Empty);

                _showAnimation = true;
            }
        }

        private void DebugCompleteActiveX8Handler(object sender, TouchEventArgs touchEvent)
        {
            _debugCompleteLoopCnt = 8;
            DebugCompleteActiveChallengeRequest();
        }

        /// <summary>
        /// Each response, whatever it holds, uses up one step of the count and triggers the next
        /// step.
        /// </summary>
        private void DebugCompleteActiveCallback(UserInterfaceRequestResponse reponse)
        {
            --_debugCompleteLoopCnt;
            DebugCompleteActiveChallengeRequest();
        }

        #endregion

        #region Extension


        /// <summary>
        /// Shows the shared GenericAlert with localized texts and a single OK answer that has no
        /// handler attached.
        /// </summary>
        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var callbacks = new Dictionary<PopUpAnswer, EventHandler<PopUpAnswer>>();
            callbacks.Add(PopUpAnswer.OK, null);
            var popUp = GenericAlert.Instance;
            popUp.Show(LocalizationManager.GetString(UIStringResource.POPUP_HELP_BTN_OK),LocalizationManager.GetString(UIStringResource.POPUP_DAILY_TITLE),
            LocalizationManager.GetString(UIStringResource.POPUP_DLY_CHALLENGES_MSG),
            callbacks, "DAILY_CHALLENGE_HELP");
        }
        #endregion
    }
}
