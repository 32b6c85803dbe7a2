/*
 * Shows the selected champion's outfit and lets the player equip it. Init seeds default level and
 * battle-rating values, hides the extra messages and the upgrade clip, and clears the selection,
 * so nothing else is drawn until a caller sets SelectedChampionVO and calls RefreshData. The equip
 * button opens an EquipGearConfirmPopUp whose OnClosed callback sends the equip request through
 * InventoryBridge. On success the champion record is updated and the panel is redrawn. Animate
 * raises OnChampionStatsChanged and replays the upgrade clip once it has stopped while still
 * visible.
 */
#region

using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Utilities;
using UserInterface.Managers;

#endregion

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionInventoryTabOutfits : ContainerBase, IFastAccess
    {
        #region Fields

        /// <summary>
        /// Set this first and then call RefreshData; while it is null, RefreshDisplay returns
        /// before touching any component.
        /// </summary>
        public ChampionVO SelectedChampionVO;
        private bool _isProcessingRequest;

        #endregion

        #region Componentization Stuff

        private TextBase tf_championName;
        private ElementIcon mc_championElement;
        private Sprite mc_equipped;
        private TextBase tf_rarityType;
        private TextBase tf_level;
        private TextBase tf_extraMsgOnTop;
        private TextBase tf_extraMsgOnBottom;
        private TextBase tf_bonus;
        private TextBase tf_orLabel;
        private TextBase tf_equipped;
        private TextBase tf_equippedShadow;
        private BattleRatingUpgrade mc_battleRatingUpgrade;
        private ButtonBase btn_equip;

        #endregion

        #region FastAccessVariables

        /// <summary>
        /// These values are seeded in Init with 10, false and 5500.
        /// </summary>
        private int _championBattleRating;
        private int _level;
        private bool _isOutfitLevelMaxed;

        #endregion

        #region Properties

        public Element ChampionElement
        {
            set { }
        }

        public bool ShowBattleRatingUpgradeAnimation
        {
            set { }
        }

        public int ChampionBattleRating
        {
            set { }
        }

        public string RarityTypeStrId
        {
            set { }
        }

        public int OutfitLevel
        {
            set { }
        }

        public bool IsOutfitLevelMaxed
        {
            set { }
        }

        #endregion

        #region Events and Delegates

        /// <summary>
        /// This is a public delegate field, not an event, so callers can assign or invoke it
        /// directly. Animate raises it with null event args.
        /// </summary>
        public EventHandler OnChampionStatsChanged;

        #endregion

        #region Constructor

        public ChampionInventoryTabOutfits()
        {
        }

        #endregion

        #region ContainerBase Implementation

        /// <summary>
        /// SelectedChampionVO is cleared before RefreshDisplay, so that call returns at once and
        /// the panel keeps only the hidden and cleared state set here.
        /// </summary>
        protected override void Init()
        {
            _level = 10;
            _isOutfitLevelMaxed = false;
            _championBattleRating = 5500;

            tf_extraMsgOnTop.SetVisible(false);
            tf_extraMsgOnBottom.SetVisible(false);
            mc_battleRatingUpgrade.SetVisible(false);
            // The clip is started while hidden. Animate acts only on a visible, stopped clip, so
            // this leaves it idle.
            mc_battleRatingUpgrade.Play();

            tf_championName.SetText("");
            SelectedChampionVO = null;
            RefreshDisplay();
        }

        protected override void Destroy()
        {
        }

        protected override void RegisterEventListeners()
        {
            // This pairs with the removal in UnregisterEventListeners. Both use the same method
            // group, so the handler can be detached cleanly.
            btn_equip.TouchEnd += EquipBtnTouchEnd;
        }

        protected override void UnregisterEventListeners()
        {
            btn_equip.TouchEnd -= EquipBtnTouchEnd;
        }

        #endregion

        #region Callbacks

        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The purchase pop-up is pushed by its type, not as an instance.
            Root.PopUpStack.Push(typeof(UserInterface.Menus.Shop.Controls.ShopOutfitPurchasePopUp));
        }

        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void IndicatorsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void IndicatorsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void UnlockBtn1TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void UnlockBtn2TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void OnUnlockOutfitConfirmed(object sender, PopUpAnswer args)
        {
            // The sender must be the GenericAlert that raised the event. Any other sender makes
            // the cast yield null and the next line throw.
            GenericAlert genericAlertData = sender as GenericAlert;
            // The handler detaches itself before checking the answer, so it runs once per
            // subscription even when the answer is NO.
            genericAlertData.OkButtonTouchEnd -= OnUnlockOutfitConfirmed;

            if (PopUpAnswer.NO == args)
                return;
        }

        private void EquipBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // The pop-up reports true on confirm and false on cancel through OnClosed, which leads
            // to EquipOutfitConfirmClosed.
            Root.CurrentMenu.ShowPopUp(new EquipGearConfirmPopUp { OnClosed = EquipOutfitConfirmClosed });
        }

        /// <summary>
        /// A confirmed equip puts the outfit shown on the selected champion.
        /// </summary>
        private void EquipOutfitConfirmClosed(bool confirmed)
        {
            // A cancel, or no selected champion, stops here before any request is sent.
            if (!confirmed || SelectedChampionVO == null)
                return;

            // The request carries the champion's UniqueID and the outfit id being shown. The
            // callback only changes state on Success; any other status leaves the record and the
            // display as they were.
            InventoryBridge.Instance.EquipOutfit(SelectedChampionVO.UniqueID, SelectedChampionVO.CrmOutfitId, response =>
            {
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // The equipped outfit is recorded on the local record first, so the redraw
                    // that follows reflects it.
                    SelectedChampionVO.EquippedOutfit = SelectedChampionVO.CrmOutfitId;
                    RefreshDisplay();
                }
            });
        }

        private void UnequipBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        private void UpgradeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void OnUpgradeOutfitConfirmed(object sender, PopUpAnswer args)
        {
            GenericAlert genericAlertData = sender as GenericAlert;
            genericAlertData.OkButtonTouchEnd -= OnUpgradeOutfitConfirmed;

            if (PopUpAnswer.NO == args)
                return;
        }

        private void RemoveBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        private void AddBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        #endregion

        public void RefreshData()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// This returns at once with no selection. Otherwise it looks up the outfit by CrmOutfitId
        /// and needs a non-null result, because Rarity is read from it. The element and the
        /// localized name both come from HeroID; for example, HeroID 3 reads the key
        /// "UI_PROTAGONIST_NAME_3".
        /// </summary>
        private void RefreshDisplay()
        {
            if (SelectedChampionVO == null)
                return;

            tf_equippedShadow.SetVisible(false);

            tf_championName.SetText("");

            OutfitData outfitDataComponent =
                GameDatabase.Instance.OutfitDatabase.GetOutfitById(SelectedChampionVO.CrmOutfitId);

            mc_championElement.Element =
                CharacterElementType.GetElementForHero(SelectedChampionVO.HeroID);

            tf_championName.SetText(LocalizationManager.GetString("UI_PROTAGONIST_NAME_" + SelectedChampionVO.HeroID));


            tf_rarityType.SetText("");

            // DLC outfits are shown with the Epic rarity; every other rarity is shown as itself.
            OutfitData.OutfitRarity rarity
            = (outfitDataComponent.Rarity == OutfitData.OutfitRarity.DLC)

            ? OutfitData.OutfitRarity.Epic

            : outfitDataComponent.Rarity;

            tf_rarityType.SetText(CommonBridge.UpperCamelCase(rarity.ToString()));

            // The multi-style is chosen by the raw enum name, so each displayed rarity name needs
            // a style of that name.
            tf_rarityType.TextRef.SetMultiStyle(rarity.ToString());


            tf_bonus.SetVisible(false);

            tf_orLabel.SetVisible(false);

            // tf_level may be null, so both the text refresh and its visibility are guarded.
            if (tf_level != null)
            {
                RefreshLevelText();
            }


            tf_championName.SetVisible(true);
            mc_championElement.SetVisible(true);
            if (tf_level != null) tf_level.SetVisible(true);
            tf_rarityType.SetVisible(true);
            mc_equipped.SetVisible(false);
            tf_equipped.SetVisible(false);

            // Each redraw hides and stops the upgrade clip, which keeps Animate from firing until
            // something makes the clip visible again.
            mc_battleRatingUpgrade.SetVisible(false);
            mc_battleRatingUpgrade.Stop();
        }


        private void RefreshLevelText()
        {
        }

        /// <summary>
        /// This acts only when the clip is visible and not playing. It raises the event before
        /// replaying the clip. When a champion is selected, the closing RefreshDisplay hides and
        /// stops the clip again, so a second call does nothing until the clip is made visible
        /// again.
        /// </summary>
        internal void Animate()
        {
            if (!mc_battleRatingUpgrade.IsPlaying && mc_battleRatingUpgrade.GetVisible())
            {
                // The delegate field may have nothing assigned, so it is checked before the call.
                if (OnChampionStatsChanged != null)
                    OnChampionStatsChanged(this, null);
                mc_battleRatingUpgrade.Play();
                RefreshDisplay();
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
