/*
 * Shows a mission pop-up for an adventure map node and starts the mission's story level. A caller
 * first injects value objects through the write-only setters. Show reads _titleStr and _missionVO,
 * so TitleStr and MissionVo must be set before it runs. Show registers the touch listeners, and
 * Hide removes them, so the buttons only answer while the pop-up is shown. The Start button closes
 * the top menu, then asks the GameplayBridge to start the mission. PlayLevelCallback receives the
 * server's answer and loads the fight level.
 */
using System;
using System.Collections.Generic;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using Game;
using Ixtarex.Engine;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    public class AdventureMissionPopUp : ContainerBase, IFastAccess
    {
        #region Components
        private Sprite mc_block;
        private TextBase tf_title;
        private TextBase tf_nodeName;
        private TextBase tf_desc;
        private TextBase tf_rewards;
        private BitmapBase mc_titleBackground;
        private Sprite mc_rushUnavailable;
        private TextBase tf_rushUnavailable;
        #endregion

        #region Variables
        private UpdateMenuState _effUpdateMenuState;
        private GetCurrentMenuState _effGetCurrentMenuState;
        /// <summary>
        /// Localization key, not display text: Show passes it to LocalizationManager.GetString for
        /// the title.
        /// </summary>
        private string _titleStr;
        private AdventureMapNodeVO _adventureMapNodeVO;
        /// <summary>
        /// Its Mission is the localization key for the node name and, with Scenario, identifies the
        /// level that Start asks the gameplay bridge to play; Start will fail if this is still
        /// null.
        /// </summary>
        private MissionVO _missionVO;
        private DifficultyVO _difficultyVO;
        private AdventureMapVO _adventureMapVO;
        private DropTableVO _dropTableVO;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion

        #region Setters & Getters
        internal UpdateMenuState UpdateMenuState
        {
            set
            {
                Log.Assert(value != null);
                _effUpdateMenuState = value;
            }
        }

        internal GetCurrentMenuState GetCurrentMenuState
        {
            set
            {
                Log.Assert(value != null);
                _effGetCurrentMenuState = value;
            }
        }

        public AdventureMapNodeVO AdventureMapNodeVo
        {
            set
            {
                Log.Assert(value != null);
                _adventureMapNodeVO = value;
            }
        }

        public MissionVO MissionVo
        {
            set
            {
                Log.Assert(value != null);
                _missionVO = value;

            }
        }

        public DifficultyVO DifficultyVo
        {
            set
            {
                Log.Assert(value != null);
                _difficultyVO = value;
            }
        }

        public AdventureMapVO AdventureMapVo
        {
            set
            {
                Log.Assert(value != null);
                _adventureMapVO = value;
            }
        }

        /// <summary>
        /// The drop info is refreshed as soon as a table arrives, and again on each Show once one
        /// has been set.
        /// </summary>
        public DropTableVO DropTableVo
        {
            set
            {
                Log.Assert(value != null);
                _dropTableVO = value;
                RefreshDropInfo();
            }
        }

        public string TitleStr
        {
            set
            {
                Log.Assert(value != null);
                _titleStr = value;
            }
        }
        #endregion
        #region Methods
        public AdventureMissionPopUp() : base()
        {

        }

        /// <summary>
        /// Registration happens at Init and again on every Show, each time preceded by an
        /// unregister.
        /// </summary>
        protected override void Init()
        {
            RegisterEventListeners();
        }

        protected override void Destroy()
        {
            UnregisterEventListeners();
        }

        protected override void RegisterEventListeners()
        {
            // Init and the container's OnAdded both register: the second registration replaces the first.
            UnregisterEventListeners();
            mc_block.TouchEnd += BattleTouchEnd;

            // Buttons are found by display-list path: Start sits at the root, while Close and Rush
            // sit under the BUTTONS holder, joined with "/".
            Sprite spr_button = GetAS3Member<Sprite>(UIConstants.START);
            spr_button.TouchEnd += StageTouchTapHandler;

            spr_button = GetAS3Member<Sprite>(UIConstants.BUTTONS+"/"+UIConstants.CLOSE);
            spr_button.TouchEnd += CloseTouchEndHandler;

            spr_button = GetAS3Member<Sprite>(UIConstants.BUTTONS + "/" + UIConstants.RUSH);
            spr_button.TouchEnd += RushTouchEndHandler;

            // The rush-unavailable notice is hidden on every registration, so each Show starts
            // with it hidden.
            Sprite spr_rushUnavailable = GetAS3Member<Sprite>(UIConstants.TTL_INFOHOLDER+"/"+UIConstants.RUSH_UNAVAILABLE);
            spr_rushUnavailable.Visible = false;
        }

        protected override void UnregisterEventListeners()
        {
            mc_block.TouchEnd -= BattleTouchEnd;
            Sprite spr_button = GetAS3Member<Sprite>(UIConstants.START);
            spr_button.TouchEnd -= StageTouchTapHandler;

            spr_button = GetAS3Member<Sprite>(UIConstants.BUTTONS + "/" + UIConstants.CLOSE);
            spr_button.TouchEnd -= CloseTouchEndHandler;

            spr_button = GetAS3Member<Sprite>(UIConstants.BUTTONS + "/" + UIConstants.RUSH);
            spr_button.TouchEnd -= RushTouchEndHandler;
        }

        private void BattleTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            
        }

        /// <summary>
        /// Rush only sends a back-key press to whichever menu is on top of the stack, unlike Start,
        /// which also requests a level.
        /// </summary>
        private void RushTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Root == null)
            {
                return;
            }

            MenuBase currentMenu = (MenuBase)Root.MenuStack.Top;
            currentMenu.OnBackKeyPress();
        }

        private void StageTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Root == null)
            {
                return;
            }

            // The pop-up lives on the top menu, so its back-key press closes that menu before the
            // level is requested.
            MenuBase currentMenu = (MenuBase)Root.MenuStack.Top;
            currentMenu.OnBackKeyPress();

            // Root is read again because the back press just above can take the menu off the
            // stack; if Root is gone, no level is requested.
            if (Root == null)
            {
                return;
            }

            // If the profile has no loadouts, or none under the "Story" key, an empty team list is
            // sent; the difficulty is always Normal here.
            GameplayBridge gameplayBridge = (GameplayBridge)Root.BridgesByType[typeof(GameplayBridge)];
            // The adventure's missions are the story's; the team is the one the profile saved for it.
            gameplayBridge.PlayLevel(PlayLevelCallback, Root.Profile.LoadoutInfos?.GetValueOrDefault(LevelType.Story.ToString())?.TeamIds ?? new List<int>(), null, LevelType.Story, _missionVO.Scenario, _missionVO.Mission, Difficulty.Normal);
        }

        /// <summary>
        /// The mission started (its energy spent on the game server): its fight level, named as
        /// the mission in the data paths, is loaded.
        /// </summary>
        private void PlayLevelCallback(StartMissionResult result)
        {
            // On a server error or a missing mission name nothing is loaded, and the pop-up's menu
            // has already been closed by Start.
            if (!result.ServerError && result.strMission != null)
            {
                GameManager.GameplayManager.LoadLevel(result.strMission);
            }
        }

        /// <summary>
        /// It also detaches itself from the stage's TouchEnd; the button's own subscription is
        /// removed by Hide through UnregisterEventListeners.
        /// </summary>
        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchEnd -= CloseTouchEndHandler;
            Hide();
        }

        public override void Show()
        {
            base.Show();
            // What Hide took from the pop-up (its listeners, its content's alpha) comes back.
            RegisterEventListeners();
            mc_content.Alpha = 1f;

            if (_dropTableVO != null)
            {
                RefreshDropInfo();
            }

            string titleString = LocalizationManager.GetString(
                _titleStr);
            BitmapBase bitmapBase = GetAS3Member<BitmapBase>(UIConstants.TITLE_BACKGROUND);
            // The title may use at most half the title background's width, truncated to whole
            // pixels: a 301-pixel background gives 150.5, which becomes 150.
            float stageWidth = bitmapBase.Width
                * 0.5f;
            tf_title.Text = titleString;
            tf_title.AutoFit = true;
            tf_title.AutoFitWidth = (int)stageWidth;
            tf_title.Align = TextFormatAlign.CENTER;
            tf_title.ApplyFormat();

            // The node name comes from the mission key, not from _adventureMapNodeVO.
            tf_nodeName.Text = LocalizationManager.GetString(_missionVO.Mission);
            RefreshRush();
        }

        private void RefreshDropInfo()
        {
        }

        private void AddDropInfoItem(Sprite Item, float xOffset = 0f, float yOffset = 0f)
        { 
        }

        private void RefreshRush()
        {
        }

        /// <summary>
        /// Content and blocker are made transparent and the whole control invisible, with no fade
        /// and no base.Hide call.
        /// </summary>
        public override void Hide()
        {
            UnregisterEventListeners();
            mc_content.Alpha = 0;

            mc_block.Alpha = 0.0f;

            Visible = false;
        }

        /// <summary>
        /// Tween callbacks: the intro reveals the Start button, and fade-in makes the content
        /// visible as it begins.
        /// </summary>
        private void OnIntroStart(ITween tween, System.Object param)
        {
            Sprite spr_button = GetAS3Member<Sprite>(UIConstants.START);
            spr_button.Visible = true;
        }

        private void OnFadeInStart(ITween tween, System.Object param)
        {
            mc_content.Visible = true;
        }

        /// <summary>
        /// After fade-out the content is hidden and also taken off this container's display list.
        /// </summary>
        private void OnFadeOutComplete(ITween tween, System.Object param)
        {
            mc_content.Visible = false;
            RemoveChild(mc_content);
        }

        /// <summary>
        /// (token, level) pairs map to a member index in the static table shared by all instances;
        /// a pair missing from the map fails the assert, and the Dictionary indexer then throws
        /// KeyNotFoundException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            Log.Assert(__FastAccessMap.ContainsKey(new FastTokenKey(token, level)) == true);
            FastAccessBridge.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], value);
        }
        #endregion
    }
}
