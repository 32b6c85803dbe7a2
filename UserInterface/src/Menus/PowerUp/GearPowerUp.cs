/*
 * A menu for powering up and rerolling one gear item. Callers configure it through write-only
 * properties before pushing it: the target gear, the preview gear, the material ids, the set type,
 * the slot index and the VFX manager. The constructor starts it on the sub-stats reroll tab with
 * an upgrade cost of 10. OnPush initialises the inventory bridge and gives the menu a fresh VFX
 * instance list. Each focus-in redraws the menu through RefreshDisplay and then marks the
 * transaction as completed.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.PowerUp
{
    public class GearPowerUp : MenuBase, IFastAccess
    {
        /// <summary>
        /// Starts as SubStatsReroll in the constructor. CurrentTab can replace it before the menu
        /// is shown.
        /// </summary>
        private GearPowerUpTab _currentTab;
        /// <summary>
        /// Created with the menu but initialised only in OnPush, so it should not be used before
        /// the menu has been pushed.
        /// </summary>
        private InventoryBridge _inventoryBridge;
        private bool isEmpty;
        /// <summary>
        /// Starts true and is set back to true on every focus-in.
        /// </summary>
        private bool isTransactionCompleted;
        private bool isPowerUpSuccessed;
        private SubStats IncreasedSubStats;
        private GearPowerUpStatus PowerUpStatus;
        private int gearUpgradeCounter;
        /// <summary>
        /// Defaults to 10. RefreshBtnDisplay takes its own actionCost, which is 0 when a caller
        /// leaves it out.
        /// </summary>
        private int _upgradeCost;
        private GearSubStatsRerollResponse _rerollResponse;
        private GearVO _powerUpTargetGearVo;
        private GearVO _powerUpPreviewGearVo;
        /// <summary>
        /// Holds the list the caller passed in, as given; nothing shown here copies or empties it.
        /// </summary>
        private List<int> _powerUpMaterialIds;
        private GearSetData.Type _setType;
        /// <summary>
        /// Starts at -1 and keeps that value until SlotIndex is set.
        /// </summary>
        private int _slotIndex;
        /// <summary>
        /// Protected and set from outside through VfxManager. The menu does not create one itself.
        /// </summary>
        protected VFXManager _vfxManager;
        /// <summary>
        /// Replaced with a new empty list on every push, so VFX instances from an earlier push are
        /// not held in it.
        /// </summary>
        protected List<VFX> list_vfxInstances;

        private Sprite mc_tabButtonHolder;

        private TextBase tf_explanation;
        private TextBase tf_rerollLabel;
        private TextBase tf_failed;
        private BitmapBase mc_listBg;
        private TextBase tf_emptyList;
        private TextBase tf_mainStatsLabel;
        private TextBase tf_subStatsLabel;
        private BattleRatingUpgrade mc_battleRatingUpgrade;
        private WorldDisplay mc_vfxHolder;
        private VFX vfx_instance;

        private TextBase tf_triesleft;
        private Sprite mc_costHolder;
        private TextBase tf_cost;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Each of these setters only writes its backing field. The menu reads the values from the
        /// fields, and no getter exposes them again.
        /// </summary>
        public GearPowerUpTab CurrentTab
        {
            set { _currentTab = value; }
        }

        public GearVO PowerUpTargetGearVo
        {
            set { _powerUpTargetGearVo = value; }
        }

        public GearVO PowerUpPreviewGearVo
        {
            set { _powerUpPreviewGearVo = value; }
        }

        public List<int> PowerUpMaterialIds
        {
            set { _powerUpMaterialIds = value; }
        }

        public GearSetData.Type SetType
        {
            set { _setType = value; }
        }

        public int SlotIndex
        {
            set { _slotIndex = value; }
        }

        public VFXManager VfxManager
        {
            set { _vfxManager = value; }
        }

        /// <summary>
        /// The preview gear, the target gear and the reroll response all start as null, and the set
        /// type starts as None, until callers or later steps fill them in.
        /// </summary>
        public GearPowerUp()
        {
            _currentTab = GearPowerUpTab.SubStatsReroll;
            _inventoryBridge = new InventoryBridge();
            isEmpty = true;
            isTransactionCompleted = true;
            _upgradeCost = 10;
            _powerUpTargetGearVo = null;
            _powerUpPreviewGearVo = null;
            _setType = GearSetData.Type.None;
            _slotIndex = -1;
            _rerollResponse = null;
        }

        protected override void Init()
        {
        }

        protected override void Destroy()
        {
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }

        /// <summary>
        /// Initialises the bridge before the VFX list is created, and both happen again on each
        /// push of the same instance.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            _inventoryBridge.InitializeBridge();
            list_vfxInstances = new List<VFX>();
        }

        protected override void OnPop(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// RefreshDisplay runs while isTransactionCompleted still holds its old value. The flag
        /// becomes true only after the redraw.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            RefreshDisplay();
            isTransactionCompleted = true;
        }

        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void ReRoll1TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void ReRoll2TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void Reroll1ConfirmCallback(object sender, PopUpAnswer args)
        {
        }

        private void Reroll2ConfirmCallback(object sender, PopUpAnswer args)
        {
        }

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void AppFocusLostHandler()
        {
        }

        private void StopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void MainStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void SubStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void PowerUpX10TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StartAction()
        {
        }

        private void OnClipEndHandler(object sender, AnimatorEventArgs e)
        {
        }

        private void HideFailedlabel(object param)
        {
        }

        public void ReleaseVFX()
        {
        }

        private void GearPowerUpCallbackHandler(GearPowerUpUserInterfaceRequestResponse obj)
        {
        }

        private void ShowRerolledGearSubStatsPreview()
        {
        }

        private void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
        {
        }

        /// <summary>
        /// Takes the on and off state of the action and sell buttons together, plus an optional
        /// cost for the action.
        /// </summary>
        private void RefreshBtnDisplay(bool isActionBtnOn, bool isSellBtnOn, int actionCost = 0)
        {
        }

        private void RefreshDisplay()
        {
        }

        private void RefreshData()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
