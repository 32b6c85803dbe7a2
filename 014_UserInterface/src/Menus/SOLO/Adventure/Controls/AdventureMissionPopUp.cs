using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using Game;
using Ixtarex.Engine;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    /// <summary>
    /// Pop-up for one adventure map node that shows its title, description, drop rewards and a rush
    /// shortcut. The node, mission, difficulty and title values are supplied through the setters
    /// below before Show is called.
    /// </summary>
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
        private string _titleStr;
        private AdventureMapNodeVO _adventureMapNodeVO;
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
                Header.Assert(value != null);
                _effUpdateMenuState = value;
            }
        }

        internal GetCurrentMenuState GetCurrentMenuState
        {
            set
            {
                Header.Assert(value != null);
                _effGetCurrentMenuState = value;
            }
        }

        public AdventureMapNodeVO AdventureMapNodeVo
        {
            set
            {
                Header.Assert(value != null);
                _adventureMapNodeVO = value;
            }
        }

        public MissionVO MissionVo
        {
            set
            {
                Header.Assert(value != null);
                _missionVO = value;

            }
        }

        public DifficultyVO DifficultyVo
        {
            set
            {
                Header.Assert(value != null);
                _difficultyVO = value;
            }
        }

        public AdventureMapVO AdventureMapVo
        {
            set
            {
                Header.Assert(value != null);
                _adventureMapVO = value;
            }
        }

        /// <summary>
        /// Setting the drop table fills the reward slots at once, so the reward holder clips must
        /// already exist. Show fills them again from the same table.
        /// </summary>
        public DropTableVO DropTableVo
        {
            set
            {
                Header.Assert(value != null);
                _dropTableVO = value;
                // The table is sorted in place here, so the caller's DropTableVO is reordered too.
                RefreshDropInfo();
            }
        }

        public string TitleStr
        {
            set
            {
                Header.Assert(value != null);
                _titleStr = value;
            }
        }
        #endregion
        #region Methods
        public AdventureMissionPopUp() : base()
        {

        }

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
            // Hide indexes tweens by E_FADEIN and E_BACKGROUND, so the list must hold exactly one
            // tween per TweenID.
            Header.Assert(tweens != null && tweens.Count == (int)TweenID.E_MAX);
            mc_block.TouchEndHandler += BattleTouchEnd;

            SpriteButton spr_button = (SpriteButton)handlerByTargetClip[UIConstants.START];
            spr_button.ClickHandler += StageTouchTapHandler;

            spr_button = (SpriteButton)handlerByTargetClip[UIConstants.BUTTONS+"/"+UIConstants.CLOSE];
            spr_button.ClickHandler += CloseTouchEndHandler;

            spr_button = (SpriteButton)handlerByTargetClip[UIConstants.BUTTONS + "/" + UIConstants.RUSH];
            spr_button.ClickHandler += RushTouchEndHandler;

            // This runs only when the menu manager exists and a state delegate was given. The
            // delegate receives, by ref, a getter that reads the top of the menu state stack.
            if (MenuManager.IsInitialized == true && _effUpdateMenuState != null)
            {
                Func<MenuStates> getCurrentMenuState = () => MenuManager.Get().States.Peek;
                _effUpdateMenuState(ref getCurrentMenuState);
            }
            // The rush-unavailable holder starts hidden each time listeners are registered.
            Sprite spr_rushUnavailable = (Sprite)handlerByTargetClip[UIConstants.TTL_INFOHOLDER+"/"+UIConstants.RUSH_UNAVAILABLE];
            spr_rushUnavailable.Visible = false;
        }

        protected override void UnregisterEventListeners()
        {
            mc_block.TouchEndHandler -= BattleTouchEnd;
            SpriteButton spr_button = (SpriteButton)handlerByTargetClip[UIConstants.START];
            spr_button.ClickHandler -= StageTouchTapHandler;

            spr_button = (SpriteButton)handlerByTargetClip[UIConstants.BUTTONS + "/" + UIConstants.CLOSE];
            spr_button.ClickHandler -= CloseTouchEndHandler;

            spr_button = (SpriteButton)handlerByTargetClip[UIConstants.BUTTONS + "/" + UIConstants.RUSH];
            spr_button.ClickHandler -= RushTouchEndHandler;
        }

        private void BattleTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            
        }

        /// <summary>
        /// Does nothing when either manager is missing or advanced rush is still locked. Otherwise
        /// it closes the current menu through its back-key path before opening the rush menu.
        /// </summary>
        private void RushTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (MenuManager.HasInstance() == false || FeatureUnlockManager.HasInstance() == false)
            {
                return;
            }
            if (FeatureUnlockManager.Get().IsUnlocked(FeatureType.ADVANCED_RUSH) == false)
            {
                return;
            }

            IMenu currentMenu = MenuManager.Get().States.First;
            currentMenu.OnBackKeyPress();

            // MenuManager is checked again after the back press so that Goto is not called on a
            // manager that is gone.
            if (MenuManager.HasInstance() == false)
            {
                return;
            }

            MenuManager.Get().Goto(
                MenuStates.ADVANCED_RUSH, null);
        }

        /// <summary>
        /// Closes the current menu, then opens level navigation at NORMAL difficulty with no second
        /// parameter.
        /// </summary>
        private void StageTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if (MenuManager.HasInstance() == false)
            {
                return;
            }

            IMenu currentMenu = MenuManager.Get().States.First;
            currentMenu.OnBackKeyPress();

            if (MenuManager.HasInstance() == false)
            {
                return;
            }

            AdventureNavigationMenu.Param adventureNavigationMenuParam = new AdventureNavigationMenu.Param(
               MissionDifficulty.NORMAL,
               null);

            MenuManager.Get().Goto(
                MenuStates.LEVEL_NAVIGATION, adventureNavigationMenuParam);
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Stage.TouchEndHandler -= CloseTouchEndHandler;
            Hide();
        }

        /// <summary>
        /// _titleStr, _difficultyVO and _missionVO must be set before Show, because their members
        /// are read directly here.
        /// </summary>
        public override void Show()
        {
            base.Show();

            if (_dropTableVO != null)
            {
                RefreshDropInfo();
            }

            string titleString = LocalizationService.Get().GetString(
                _titleStr);
            BitmapBase bitmapBase = (BitmapBase)handlerByTargetClip[UIConstants.TITLE_BACKGROUND];
            // The title auto-fits to half the width of its background bitmap. For example, a 400
            // px background gives a 200 px fit width.
            float stageWidth = bitmapBase.Width
                * 0.5f;
            tf_title.Text = titleString;
            tf_title.AutoFit = true;
            tf_title.AutoFitWidth = (int)stageWidth;
            tf_title.Align = TextBase.AlignEnum.CENTER;
            tf_title.ApplyFormat();

            tf_desc.Text = LocalizationService.Get().GetString(
                UserInterface.Data.Mission.GetDifficultyLevelDescription(_difficultyVO.MissionId,_difficultyVO.DifficultyLevelId));
            tf_nodeName.Text = LocalizationService.Get().GetString(_missionVO.KeyName);
            RefreshRush();
        }

        /// <summary>
        /// Fills the reward icon slots under REWARDRESOURCEICONS in sorted drop order. Requires
        /// _dropTableVO to be set.
        /// </summary>
        private void RefreshDropInfo()
        {
            _dropTableVO.Sort();
            int rewardsDisplayed = 0;
            int dropCount = _dropTableVO.Count;
            Sprite itemHolder = (Sprite)handlerByTargetClip[UIConstants.TTL_INFOHOLDER + "/" + UIConstants.REWARDS_DESC+"/"+UIConstants.REWARDRESOURCEICONS];
            for (int dropIndex = 0; dropIndex < dropCount; ++dropIndex)
            {
                DropTableVO.DropEntry dropEntry = _dropTableVO[dropIndex];

                // An entry whose id, count and type arrays differ in length ends the whole loop,
                // so no later entry is shown either.
                if (
                    dropEntry.IdList.Length != dropEntry.CountList.Length
                    || dropEntry.IdList.Length != dropEntry.TypeList.Length
                    || dropEntry.CountList.Length != dropEntry.TypeList.Length)
                {
                    break;
                }

                // Entries beyond the number of slot children are not shown.
                if (dropIndex >= itemHolder.NumChildren)
                {
                    break;
                }

                int dropItemCount = dropEntry.IdList.Length;
                for (int dropItemIndex = 0; dropItemIndex < dropItemCount; ++dropItemIndex)
                {
                    // rewardsDisplayed is the index of the next free slot. Filling stops once
                    // every slot is used.
                    if (rewardsDisplayed >= itemHolder.NumChildren)
                    {
                        break;
                    }

                    long itemId =
                        dropEntry.IdList[dropItemIndex];
                    long itemTypeId =
                        dropEntry.TypeList[dropItemIndex];
                    long itemTypeCount =
                        dropEntry.CountList[dropItemIndex];

                    Sprite dropInfoIconHolder =
                        (Sprite)itemHolder.Get(rewardsDisplayed);

                    TextBase itemCountTextBase =
                        (TextBase)dropInfoIconHolder.Get(UIConstants.ITEM_COUNT);
                    BitmapBase iconBitmapBase =
                        (BitmapBase)dropInfoIconHolder.Get(UIConstants.ITEM_ICON);

                    itemCountTextBase.Text = "x "+itemTypeCount.ToString();

                    // An icon left from an earlier refresh is removed. The count text is first
                    // shifted right by that icon's original width.
                    if (
                        0 <iconBitmapBase.NumChildren)
                    {
                        Sprite itemIconSprite = (Sprite)iconBitmapBase.Child;
                        itemCountTextBase.X = itemCountTextBase.OriginalX + itemIconSprite.OriginalWidth;


                        iconBitmapBase.RemoveChild(itemIconSprite);
                        itemIconSprite = null;
                    }

                    SpriteHolder.GetGUIUsingType(
                        SpriteHolderType.ITEM_ICON_SMALL, 
                        this);

                    dropInfoIconHolder.Visible = true;

                    rewardsDisplayed
                        += dropItemCount;
                }
            }
        }

        private void AddDropInfoItem(Sprite Item, float xOffset = 0f, float yOffset = 0f)
        { 
        }

        /// <summary>
        /// Hides the rush button and shows the level restriction when the player is below the
        /// unlock level. The int/uint comparison is done in long, so it stays correct for any int
        /// level.
        /// </summary>
        private void RefreshRush()
        {
            int userLevel = UserInterface.Data.ProfileModule.GetUserLevel();
            uint rushLevel = (uint)FeatureUnlockManager.Get().GetFeatureUnlockLevel(
                FeatureType.ADVANCED_RUSH);
            if (userLevel < rushLevel)
            {
                Sprite mc_rushButton = (Sprite)handlerByTargetClip[UIConstants.BUTTONS+"/"+UIConstants.RUSH];
                mc_rushButton.Visible = false;
                TextBase text = (TextBase)handlerByTargetClip[UIConstants.TTL_INFOHOLDER + "/" + UIConstants.RUSH_UNAVAILABLE + "/" + UIConstants.TEXT];
                text.Visible = true;
                text.Text = LocalizationService.Get().GetString(
                   UIConstants.RESTRICTED_FOR_PLAYERLEVEL,

                   rushLevel +"LVL.");
            }
        }

        /// <summary>
        /// Unregisters listeners and rewinds the intro, orange and blue clips to frame 0. It also
        /// stops both tweens and zeroes their alphas, so the next Show starts from a hidden state.
        /// </summary>
        public override void Hide()
        {
            UnregisterEventListeners();
            ClipAnimator introClipAnimator = animationControllerX.GetAnimationClip(
                UIConstants.INTRO);
            introClipAnimator.StopAtFrame(0);
            ClipAnimator orangeClipAnimator = animationControllerX.GetAnimationClip(
                UIConstants.ORANGE);
            orangeClipAnimator.StopAtFrame(0);
            ClipAnimator blueClipAnimator = animationControllerX.GetAnimationClip(
                UIConstants.BLUE);
            blueClipAnimator.StopAtFrame(0);

            if (animationControllerX.IsPlaying == true)
            {
                animationControllerX.Stop();
            }

            BaseTween fadeInTween = tweens[(int)TweenID.E_FADEIN];
            fadeInTween.Stop();
            mc_content.Alpha = 0;

            BaseTween backgroundTween = tweens[(int)TweenID.E_BACKGROUND];
            backgroundTween.Stop();
            mc_block.Alpha = 0.0f;

            Visible = false;
        }

        private void OnIntroStart(ITween tween, System.Object param)
        {
            SpriteButton spr_button = (SpriteButton)handlerByTargetClip[UIConstants.START];
            spr_button.Visible = true;
        }

        private void OnFadeInStart(ITween tween, System.Object param)
        {
            mc_content.Visible = true;
        }

        /// <summary>
        /// Once faded out, the content is detached from this container as well as hidden.
        /// </summary>
        private void OnFadeOutComplete(ITween tween, System.Object param)
        {
            mc_content.Visible = false;
            RemoveChild(mc_content);
        }

        /// <summary>
        /// The token/level pair must be in __FastAccessMap. The mapped token is forwarded to the
        /// base with the level raised by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            Header.Assert(__FastAccessMap.ContainsKey(new FastTokenKey(token, level)) == true);
            ((IFastAccess)base.BaseGetFastValue()).SetFastValue(__FastAccessMap[new FastTokenKey(token, level)], level + 1, value);
        }
        #endregion
    }
}
