/*
 * Runs the character gacha menu: it lists each gacha visible to the player as a group item holding
 * one payment tile per payment option, and on a purchase it asks the gacha bridge to start a pull
 * and shows the result. Calls must come in order: Init fetches the holder sprites from the layout,
 * OnPush attaches the bridges and then builds the list, and the focus hooks subscribe to the
 * static purchase event on GachaPaymentItem. A purchase stores the tile, calls
 * GachaBridge.StartGacha with OnGachaResultHandler as its callback, and the callback either shows
 * the not-enough-currency pop-up or adds a new result animation. Popping the menu awaits its
 * closing animation.
 */
#region

using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Util;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

#endregion

namespace UserInterface.Menus.Gacha
{
    #region Regular Menu

    public class Gacha : MenuBase
    {
        /// <summary>
        /// The tile whose purchase was last sent to the bridge. It is assigned before StartGacha,
        /// so it is already set when the result callback runs.
        /// </summary>
        private Controls.GachaPaymentItem _currentPaymentItem;
        /// <summary>
        /// Getter-only and set only in the constructor, so the tab stays Characters for the life of
        /// the menu.
        /// </summary>
        public GachaTab CurrentTab { get; }

        private GachaVO _currentGachaVo;
        private ITween tween_video;
        private HeroReward _heroReward;
        private PlayerProfileBridge _playerProfileBridge;
        private GachaBridge _gachaBridge;
        private AnimationBridge _animationBridge;
        private bool _isDiscAnimationOn;
        private EmbeddedAnimatorComponent _discAnimation;
        private int DefaultTimeSlideOffset { set { } }
        private int DefaultTimeInfoOffset { set { } }
        private float _originalPosXOfCurrentScenario;
        private int _timeSlideOffset = 0;
        private int _timeInfoOffset = 0;
        /// <summary>
        /// All four reserved fields start null. The two indexes are int? so that having no value
        /// stays distinct from a valid index of 0.
        /// </summary>
        private string _reservedTab = null;
        private string _reservedItemSlot = null;
        private int? _reservedFusionItemIndex = null;
        private int? _reservedItemSlotIndex = null;
        private bool _isCombinationOn;
        private int _defaultTimeSlideOffset;
        private int _defaultTimeInfoOffset;

        // UI Refs
        GachaFusionCombination mc_fusionCombination;
        GachaFusion mc_fusion;
        Video mc_video;
        private Sprite mc_gachaHolder;
        private Sprite mc_fusionHolder;
        private GachaGroupItem _currentGacha;
        private GachaResultAnimation _gachaResultAnimation;
        private Sprite mc_gachaResultHolder;
        private Sprite _flash;
        private Sprite mc_modelHitzone;

        public Gacha() {
            CurrentTab = GachaTab.Characters;
        }

        #region Essential Methods

        /// <summary>
        /// Looks up the two holders by their layout names. RefreshData and OnGachaResultHandler
        /// both use these fields, so they must be filled before either method runs.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            mc_gachaHolder = GetAS3Member<Sprite>("mc_gachaHolder");
            mc_gachaResultHolder = GetAS3Member<Sprite>("mc_gachaResultHolder");
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            // Removing before adding keeps a second registration (push, then focus) from stacking it.
            GachaPaymentItem.OnGachaPurchase -= OnGachaPurchase;
            GachaPaymentItem.OnGachaPurchase += OnGachaPurchase;
        }

        /// <summary>
        /// The purchase event is static, so a handler left on it would keep this menu reachable and
        /// keep starting pulls after the menu loses focus.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            GachaPaymentItem.OnGachaPurchase -= OnGachaPurchase;
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
        }

        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Bridges are attached before RefreshData because it reads _gachaBridge.PlayerProfile;
        /// with the order reversed the first push would throw a NullReferenceException.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            _gachaBridge = AttachBridge<GachaBridge>();
            _playerProfileBridge = AttachBridge<PlayerProfileBridge>();
            RefreshData();
        }

        protected override async void OnPop(object sender, System.EventArgs e)
        {
            // Because OnPop is async void, the pop notification returns at this await while the
            // closing animation still runs. An exception thrown after the await is not passed back
            // to whoever raised the event.
            await AnimationClosing(this);
        }

        #endregion

        #region Event Handlers

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Passes the gacha id and payment index from the tile's GachaVO, which RefreshData built
        /// from the gacha and the tile's loop index. This method uses _gachaBridge, which is
        /// assigned only in OnPush.
        /// </summary>
        private void OnGachaPurchase(GachaPaymentItem item)
        {
            _currentPaymentItem = item;
            _gachaBridge.StartGacha(item.GachaVO.Id, item.GachaVO.PaymentIndex, OnGachaResultHandler);
        }

        private void OnChampionShardsSummon(GachaChampionShardsPaymentItem item)
        {
        }

        /// <summary>
        /// This method and the other async void handlers here cannot be awaited by their caller.
        /// Any failure after an await is not reported back to the caller either.
        /// </summary>
        private async void OnGachaResultHandler(GachaUserInterfaceRequestResponse obj)
        {
            // Only NotEnoughCurrency exits early, and it adds no animation. Every other SubStatus
            // falls through to building a result animation.
            if (obj.SubStatus == GachaStatus.NotEnoughCurrency)
            {
                ShowNotEnoughCurrencyPopUp();
                return;
            }
            _gachaResultAnimation = new GachaResultAnimation();
            // RewardsData is set before AddChild, so the animation already holds its rewards when
            // it joins the display list.
            _gachaResultAnimation.RewardsData = obj.RewardsData;
            mc_gachaResultHolder.AddChild(_gachaResultAnimation);
        }

        private void VideoPlaybackHandler(object sender, VideoPlaybackEventArgs videoEvent)
        {
        }

        private async void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private async void OnAnimationCompleteHandler(GachaResultAnimation animation)
        {
        }

        private void GachaGroupItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void GachaGroupItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void GachaItemCloseHandler(object sender, Event e)
        {
        }

        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void ModelTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void FusionToggleTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void CloseGachaGroup(GachaGroupItem item, int animationDuration = 200)
        {
        }

        #endregion

        #region Main Methods

        private void RefreshData()
        {
            // One entry a gacha the player sees, holding a payment tile a payment.
            while (mc_gachaHolder.NumChildren > 0)
                mc_gachaHolder.RemoveChildAt(0);
            // Each group item is named after the gacha id, so it can be found by name in the
            // holder. Clearing the holder first means a repeat call rebuilds the list rather than
            // adding a second copy.
            foreach (GachaData gacha in GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true).GetVisibleGacha(_gachaBridge.PlayerProfile))
            {
                GachaGroupItem item = new GachaGroupItem();
                item.Name = gacha.Id;
                // A null Payments list counts as zero, so the group item is still added, only with
                // no tiles. For example, a gacha with two payments gets tiles named btn_payment0
                // and btn_payment1, built with indexes 0 and 1.
                for (int i = 0; i < (gacha.Payments?.Count ?? 0); i++)
                    item.AddChild(new GachaPaymentItem { GachaVO = new GachaVO(gacha, i), Name = "btn_payment" + i });
                mc_gachaHolder.AddChild(item);
            }
        }

        public void RefreshNewsIcons()
        {
        }

        private void SpawnChampion(ITween t, object parameter)
        {
        }

        private void ShowNotEnoughCurrencyPopUp()
        {
        }

        public void SetTabIndex(int index)
        {
        }

        public void OpenGachaAt(int index = 0)
        {
        }

        /// <summary>
        /// Handles appropriate response for the GobackButton/Escape
        /// </summary>
        public override void OnBackKeyPress()
        {
            base.OnBackKeyPress();
        }

        #endregion
    }

    #endregion
}
