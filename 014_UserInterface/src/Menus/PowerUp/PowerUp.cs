#region Namespaces

#region Unity Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Controls;
using Ixtarex.Engine.UI.Controls;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Menus.Inventory;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Sound;
using UserInterface.Menus.PowerUp.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using static Ixtarex.Engine.UI.Animation.Tween;


#endregion

#endregion

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// Selects which flow the Action and Switch buttons run and how every list and the experience
    /// bar are filled.
    /// </summary>
    public enum PowerUpModes
    {
        POWERUP,
        EVOLUTION
    }

    /// <summary>
    /// Hero strengthening menu with a champion list, a materials list, a stats list and an
    /// experience bar. Most setters below trigger RefreshData, so the order in which fields are
    /// assigned matters.
    /// </summary>
    public class PowerUp : MenuBase
    {
        #region Fields

        private InventoryBridge _inventoryBridge = null;

        // Power Up / Evolution shared fields
        PowerUpModes _activeMode;

        /// <summary>
        /// After OnPush, index 0 holds a null placeholder and champions follow sorted by id. List
        /// view indices therefore equal indices into this list.
        /// </summary>
        private List<ChampionVO> _champions;
        private ChampionVO _selectedChampion;
        private ChampionVO _previewChampion;
        /// <summary>
        /// In power up mode each entry becomes the Type of one Materials_LV row, so the row count
        /// equals this list's count.
        /// </summary>
        private List<int> _materialIndexes;
        private List<PowerUpStat> _additionalStats;
        private List<Game.Stats.Type> _showStats;
        private Dictionary<int, int> _evolutionRequirements;
        private int _maxSelectableItems;
        private UserInterface.Bridges.PlayerProfile.ChampionFilter _filter;

        // Evolution specific fields
        public PlayerProfileComponent.Loadout DefenseLoadout { get; private set; }

        private Sprite mc_evolution = null;
        private TextBase tf_evolutionMaxed = null;

        // Power Up specific fields

        private Sprite mc_powerUp = null;
        private ProgressBar cmp_experience = null;
        private ProgressBar cmp_previewExperience = null;
        private BitmapBase mc_expGlow = null;
        private Sprite mc_arrowHolder = null;
        private VFXBase mc_arrowVfx = null;
        private TweenMax tween_expPreview = null;
        private List<TweenMax> list_arrowTweens = null;
        private TweenMax tween_star = null;

        // Common fields
        private TextBase tf_emptyList = null;
        private TextBase tf_skillLevelUp = null;
        private TextBase tf_explanation = null;
        private BitmapBase mc_listBg = null;

        // Get & Set methods
        public PowerUpModes ActiveMode { set { SetActiveMode(value); } }

        public List<ChampionVO> Champions
        {
            get { return _champions; }
            private set { _champions = value; }
        }

        /// <summary>
        /// Setting this triggers a partial refresh and re-runs both action checks. Setting null
        /// leaves the Action button disabled in power up mode.
        /// </summary>
        public ChampionVO SelectedChampion
        {
            get { return _selectedChampion; }
            set
            {
                _selectedChampion = value;
                RefreshData(false);
                CheckSkillsForPowerUp();
                CheckSkillsForEvolution();
            }
        }

        /// <summary>
        /// Write-only. It drives the preview experience bar and the preview stat rows.
        /// </summary>
        public ChampionVO PreviewChampion
        {
            set
            {
                _previewChampion = value;
                RefreshData(false);
            }
        }

        public List<int> MaterialIndexes
        {
            set
            {
                _materialIndexes = value;
                RefreshData(false);
            }
        }

        public List<PowerUpStat> AdditionalStats
        {
            set
            {
                _additionalStats = value;
                RefreshData(false);
            }
        }

        public List<Game.Stats.Type> ShowStats
        {
            set
            {
                _showStats = value;
                RefreshData(false);
            }
        }

        public Dictionary<int, int> EvolutionRequirements
        {
            set
            {
                _evolutionRequirements = value;
                RefreshData(false);
            }
        }

        /// <summary>
        /// Unlike the setters above, this runs a full refresh, which clears the lists and resets
        /// the experience bar.
        /// </summary>
        public int MaxSelectableItems
        {
            set
            {
                _maxSelectableItems = value;
                RefreshData();
            }
        }

        /// <summary>
        /// Also runs a full refresh.
        /// </summary>
        public UserInterface.Bridges.PlayerProfile.ChampionFilter Filter
        {
            set
            {
                _filter = value;
                RefreshData();
            }
        }

        #endregion

        #region Mono Methods

        /// <summary>
        /// Blocks input beneath it and is not closed on resume. Help opens the POWERUP section.
        /// </summary>
        public PowerUp()
            : base("Popup/PowerUp/PowerUp_Content", null, MENU_FLAGS.MENU_FLAG_IGNORE_MENU_FOCUSED | MENU_FLAGS.MENU_FLAG_BLOCKER | MENU_FLAGS.MENU_FLAG_DONT_EXIT_ON_RESUME, new HelpParams(2100, UIDatabase.Section.POWERUP, "POWERUP_POPUP"))
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Every child named here must exist in the layout. A missing one yields null from the cast
        /// and throws on its first member access below.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            Decor.SetAndInitFontsWithInCollection();

            _inventoryBridge = new InventoryBridge(bridge);

            // Evolution sprites
            mc_evolution = mc_controls.GetChildByName("mc_evolution") as Sprite;
            tf_evolutionMaxed = mc_evolution.GetChildByName("EvolutionMaxed_TF") as TextBase;
            tf_evolutionMaxed.Text = LocalizationManager.GetTranslation("ARENA_EVOLUTION_MAXED");

            // Power Up sprites
            mc_powerUp = mc_controls.GetChildByName("mc_powerUp") as Sprite;
            cmp_experience = mc_powerUp.GetChildByName("Exp_ProgressBar") as ProgressBar;
            cmp_previewExperience = mc_powerUp.GetChildByName("ExpPreview_ProgressBar") as ProgressBar;
            // The preview fill stays invisible until a preview is shown.
            cmp_previewExperience.Controls["progress_mc"].alpha = 0;
            mc_expGlow = mc_powerUp.GetChildByName("ExpGlow_BMP") as BitmapBase;

            // Arrow holder
            mc_arrowHolder = mc_powerUp.GetChildByName("Arrow_Holder") as Sprite;
            mc_arrowVfx = mc_powerUp.GetChildByName("ArrowVFX_VFX") as VFXBase;
            mc_arrowVfx.Visible = false;
            // Hides the arrow VFX once it finishes, so it is only visible while playing.
            mc_arrowVfx.SetCompletedAction(() => {
                mc_arrowVfx.visible = false;
            });

            mc_powerUp.cacheAsBitmap = true;

            // Common sprites
            tf_emptyList = mc_controls.GetChildByName("EmptyList_TF") as TextBase;
            tf_emptyList.Text = LocalizationManager.GetTranslation("GLOBAL_COMMON_EMPTY_TEXT");

            tf_skillLevelUp = mc_controls.GetChildByName("SkillLvlUp_TF") as TextBase;
            tf_skillLevelUp.Text = LocalizationManager.GetTranslation("SKILL_LEVEL_UP");
            tf_skillLevelUp.autoSize = TextFieldAutoSize.LEFT;

            tf_explanation = mc_controls.GetChildByName("Explanation_TF") as TextBase;
            mc_listBg = mc_controls.GetChildByName("ListBg_BMP") as BitmapBase;

            // Register handlers
            if (getButton("Action_Btn") != null)
                getButton("Action_Btn").AddEventListener(TouchEvent.TOUCH_END, ActionTouchEndHandler);

            if (getButton("Switch_Btn") != null)
                getButton("Switch_Btn").AddEventListener(TouchEvent.TOUCH_END, SwitchTouchEndHandler);

            if (getButton("Tutorial_Btn") != null)
                getButton("Tutorial_Btn").AddEventListener(TouchEvent.TOUCH_END, HelpBtnTouchEndHandler);
        }

        /// <summary>
        /// Star particles and their tweens are torn down before base.Destroy while mc_arrowHolder
        /// still holds them.
        /// </summary>
        protected override void Destroy()
        {
            KillStarAnimation();
            tf_skillLevelUp.Visible = false;
            UnregisterFocusedListeners();

            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            // Buttons stay disabled from here until the end of OnFocusIn, so no tap runs against
            // data that has not yet been refreshed.
            getButton("Action_Btn").enabled = false;
            getButton("Switch_Btn").enabled = false;
            getButton("Tutorial_Btn").enabled = false;
            
            base.RegisterEventHandler("Materials_LV", Events.ITEM_DATA_REQUEST, MaterialsItemDataHandler);
            base.RegisterEventHandler("Materials_LV", Events.ITEM_TAP, MaterialsItemTouchEndHandler);
            base.RegisterEventHandler("Stats_LV", Events.ITEM_DATA_REQUEST, StatsItemDataHandler);
            base.RegisterEventHandler("Champions_LV", Events.ITEM_DATA_REQUEST, ChampionsItemDataHandler);
            base.RegisterEventHandler("Champions_LV", Events.ITEM_TAP, ChampionsItemTapHandler);
            base.RegisterEventHandler("Champions_LV", Events.ITEM_SELECT, ChampionsItemSelectionHandler);
            base.RegisterEventHandler("Champions_LV", Events.ITEM_DESELECT, ChampionsItemDeselectionHandler);
            base.RegisterEventHandler("Champions_LV", Events.ITEM_COUNT_SET, ChampionsItemCountSetHandler);
        }

        protected override void UnregisterFocusedListeners()
        {
            UnRegisterEventHandler("Materials_LV", Events.ITEM_DATA_REQUEST, MaterialsItemDataHandler);
            UnRegisterEventHandler("Materials_LV", Events.ITEM_TAP, MaterialsItemTouchEndHandler);
            UnRegisterEventHandler("Stats_LV", Events.ITEM_DATA_REQUEST, StatsItemDataHandler);
            UnRegisterEventHandler("Champions_LV", Events.ITEM_DATA_REQUEST, ChampionsItemDataHandler);
            UnRegisterEventHandler("Champions_LV", Events.ITEM_TAP, ChampionsItemTapHandler);
            UnRegisterEventHandler("Champions_LV", Events.ITEM_SELECT, ChampionsItemSelectionHandler);
            UnRegisterEventHandler("Champions_LV", Events.ITEM_DESELECT, ChampionsItemDeselectionHandler);
            UnRegisterEventHandler("Champions_LV", Events.ITEM_COUNT_SET, ChampionsItemCountSetHandler);
        }

        /// <summary>
        /// Mode and materials are assigned to fields first because the SelectedChampion setter
        /// refreshes from them. _showStats is then set directly, without a refresh.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            if (e.Param is PowerUpParams)
            {
                PowerUpParams param = (PowerUpParams)e.Param;
                _activeMode = param.activeMode;
                _materialIndexes = param.materialIds;
              
                if (param.experienceSourceChampion != null)
                {
                    SelectedChampion = param.experienceSourceChampion;
                }
                else
                {
                    SelectedChampion = null;
                }

                _showStats = param.showStats;

                // The next-panel path only updates the preview; the champion list and the blocker
                // are left as they are.
                if (param.mode == Game.PowerUpParams.InitializationMode.INIT_NEXT_PANEL)
                {
                    PreviewChampion = param.targetChampion;
                    return;
                }

                // Sorting happens before the placeholder is inserted, so the null stays at index
                // 0.
                if (param.champions.Count > 0)
                    param.champions.Sort(ChampionVO.CompareById);

                // Champions refers to the caller's list itself, so the inserted null is also
                // visible through param.champions.
                Champions = param.champions;
                Champions.Insert(0, null);

                RefreshData();
                CheckSkillsForPowerUp();
                CheckSkillsForEvolution();
                getSprite("mc_blocker").visible = true;
                // The blocker stays up until ChampionsItemCountSetHandler sees a non-empty list.
                getSprite("mc_blocker").height = 2 * getStage().orientedHeight;
                (controls["Champions_LV"]).SetItemCount(Champions.Count);
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            // Arrow tweens left over from before losing focus are stopped before the full refresh.
            if (list_arrowTweens != null)
            {
                ClearArrowTweens();
            }

            base.OnFocusIn(sender, e);

            RefreshData(true);
            CheckSkillsForPowerUp();
            CheckSkillsForEvolution();
            getSprite("mc_blocker").visible = false;

            GetListView("Champions_LV").SetItemCount(Champions.Count);

            // The match is by reference. Scrolling is deferred one frame so it runs after the item
            // count set above.
            for (int i = 0; i < Champions.Count; i++)
            {
                if (Champions[i] == this._selectedChampion)
                {
                    StartCoroutine(CallBackHandlerForNextFrame((object value) => GetListView("Champions_LV").ScrollToItemAt((int)value), i));
                    break;
                }
            }

            getButton("Action_Btn").enabled = true;
            getButton("Switch_Btn").enabled = true;
            getButton("Tutorial_Btn").enabled = true;
        }

        #endregion

        #region Handlers

        private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._activeMode == PowerUpModes.POWERUP)
            {
                PowerUpAction();
            }
            else
            {
                EvolutionAction();
            }
        }

        private void SwitchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Switching to POWERUP is always allowed. Switching to EVOLUTION requires CanEvolve on
            // the selected champion, otherwise a notification keyed by the current mode is shown.
            PowerUpModes newMode = (this._activeMode == PowerUpModes.POWERUP) ? PowerUpModes.EVOLUTION : PowerUpModes.POWERUP;

            // Only switch if target mode is available
            if (CanEvolve(_selectedChampion) || newMode == PowerUpModes.POWERUP)
            {
                SetActiveMode(newMode);
            }
            // Otherwise show notification instead
            else
            {
                var notificationParams = new NotificationAlert.NotificationParams();
                notificationParams.content = LocalizationManager.GetTranslation(_activeMode == PowerUpModes.POWERUP ? "POWERUP_EVOLUTION_NOTIFICATION" : "POWERUP_PLUS_NOTIFICATION");

                bridge.showNotificationAlert(NotificationAlert.Type.HUD_MESSAGE, notificationParams);
            }
        }

        /// <summary>
        /// Power up: row i shows material _materialIndexes[i]. Evolution: row 0 is the selected
        /// champion and row i is Fodders[i - 1].
        /// </summary>
        private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            MaterialListItem item = e.View as MaterialListItem;

            if (_activeMode == PowerUpModes.POWERUP)
            {
                int index = (int)e.ItemIndex;

                item.Type = _materialIndexes[index];
                item.IsPreview = false;
                item.ShowRequirement = false;

                Decor.RefreshInSameCollection(item);
            }
            else
            {
                // In evolution mode the row view must be an EvolutionChampionItem.
                EvolutionChampionItem eItem = item as EvolutionChampionItem;
                eItem.ClearChampion();

                if (e.ItemIndex == 0 && _selectedChampion != null)
                {
                    eItem.Champion = _selectedChampion;
                    eItem.IsChampion = true;
                    eItem.HasMaterial = true;
                    eItem.Progress = 0;
                    eItem.IsFake = false;
                    eItem.HideCount();

                    Decor.RefreshInSameCollection(eItem);
                }
                else
                {
                    // With 3 fodders, rows 1 to 3 show Fodders[0] to Fodders[2] and row 4 takes
                    // this empty-slot branch (Type -1).
                    if (DefenseLoadout == null || DefenseLoadout.Fodders.Length < e.ItemIndex)
                    {
                        eItem.Type = -1;
                        eItem.IsChampion = false;
                        eItem.HasMaterial = false;

                        Decor.RefreshInSameCollection(eItem);

                        return;
                    }

                    int fodderId = DefenseLoadout.Fodders[(int)e.ItemIndex - 1];

                    eItem.Type = (int)fodderId;
                    eItem.IsChampion = false;
                    eItem.HasMaterial = true;
                    eItem.IsFake = false;
                    eItem.Progress = 0;

                    Decor.RefreshInSameCollection(eItem);
                }
            }

            // Reached by every path except the empty-slot return.
            item.HideBurn();

            Decor.RefreshInSameCollection(item);
        }

        /// <summary>
        /// Taps on materials only do something in evolution mode.
        /// </summary>
        private void MaterialsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            if (this._activeMode == PowerUpModes.POWERUP)
                return;

            EvolutionChampionItem eItem = e.View as EvolutionChampionItem;

            if (e.ItemIndex == 0 && _selectedChampion != null)
            {
                // Evolving champion
                if (eItem.IsChampion && eItem.HasMaterial)
                    return;

                if (DefenseLoadout != null)
                {
                    // Not only champion added to Defense Team, switch is not needed
                    if (DefenseLoadout.ChampionId == 0 && DefenseLoadout.Fodders.Length == 0
                        || DefenseLoadout.ChampionId > 0)
                        return;

                    eItem.Champion = InventoryDataSource.GetDataSource().GetChampion(DefenseLoadout.ChampionId);
                    eItem.IsChampion = true;
                    eItem.HasMaterial = true;
                    eItem.Progress = 0;
                    eItem.IsFake = false;
                    eItem.HideBurn();
                    eItem.HideCount();

                    Decor.RefreshInSameCollection(eItem);
                }
            }
            else
            {
                if (DefenseLoadout == null || DefenseLoadout.Fodders.Length == 0)
                    return;

                // Already burned material
                if (eItem.HasMaterial || eItem.IsFake)
                    return;

                // Fodders are cut at the first zero id, e.g. {5, 0, 7, 9} becomes {5}. This
                // replaces the loadout's array.
                for (int i = 0; i < DefenseLoadout.Fodders.Length - 1; ++i)
                {
                    if (DefenseLoadout.Fodders[i] == 0)
                    {
                        DefenseLoadout.Fodders = DefenseLoadout.Fodders.Take(i).ToArray();
                        break;
                    }
                }

                bool dfContainsChampion = false;
                int championIndex = -1;

                // Looks for the selected champion among the remaining fodders.
                for (int i = 0; i < DefenseLoadout.Fodders.Length; ++i)
                {
                    if (DefenseLoadout.Fodders[i] == (int)_selectedChampion.Id)
                    {
                        dfContainsChampion = true;
                        championIndex = i;
                        break;
                    }
                }

                // Row index minus one, because row 0 is the evolving champion.
                eItem.Champion = InventoryDataSource.GetDataSource().GetChampion(DefenseLoadout.Fodders[(int)e.ItemIndex - 1]);
                eItem.IsChampion = true;
                eItem.HasMaterial = false;
                eItem.Progress = 0;
                eItem.IsFake = false;
                eItem.HideBurn();
                eItem.HideCount();

                // Re-selecting through the setter refreshes both lists. The champion list is
                // scrolled to the tapped row's fodder position.
                if (dfContainsChampion == true)
                {
                    SelectedChampion = InventoryDataSource.GetDataSource().GetChampion(DefenseLoadout.Fodders[championIndex]);
                    GetListView("Champions_LV").ScrollToItemAt((int)e.ItemIndex - 1);
                }

                Decor.RefreshInSameCollection(eItem);
            }
        }

        /// <summary>
        /// Power up: row 0 shows the selected champion's current values and later rows show the
        /// preview champion. Evolution: each row shows the evolution result for _showStats[index].
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            PowerUpStatItem item = e.View as PowerUpStatItem;
            int index = (int)e.ItemIndex;
            PowerUpStat stat = null;

            if (_activeMode == PowerUpModes.POWERUP)
            {
                ChampionVO champion = (index == 0) ? _selectedChampion : _previewChampion;
                stat = PowerUpStat.NoChange(champion, _showStats[index]);

                // Only the row at _additionalStats.Count + 1 is replaced, with the additional stat
                // at index - 1.
                if (_additionalStats != null && index == _additionalStats.Count + 1)
                {
                    stat = _additionalStats[index - 1];
                }

            }
            else
            {
                stat = PowerUpStat.EvolutionResult(_selectedChampion, _showStats[index]);
            }

            item.SetData(stat, _selectedChampion);
            // A row is non-preview only when it is row 0 in power up mode and there are no
            // additional stats.
            item.IsPreview = (index != 0 || _activeMode == PowerUpModes.EVOLUTION || (_additionalStats != null && _additionalStats.Count > 0));
        }

        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionSelectorItem item = e.View as ChampionSelectorItem;
            ChampionVO champion = Champions[(int)e.ItemIndex];

            // Champion is null for Power Up, so we want to show the matrial mode
            item.Champion = champion;
            // For the null placeholder Selected is not touched.
            if (champion != null)
                item.Selected = (_selectedChampion == champion) || (_previewChampion == champion);

            item.Mode = _activeMode == PowerUpModes.POWERUP ? ChampionSelectorItem.ItemMode.POWERUP : ChampionSelectorItem.ItemMode.EVOLUTION;

            // Without a DefenseLoadout, InDefense is not set at all.
            if (DefenseLoadout != null)
            {
                if (champion != null)
                    item.InDefense = Array.IndexOf(DefenseLoadout.Fodders, (int)champion.Id) != -1;
                else
                    item.InDefense = false;
            }
        }

        /// <summary>
        /// A tap is consumed by a tutorial highlight or by evolution mode. Otherwise a non-null
        /// champion opens Champion Details in EDIT mode. The tutorial text hook is removed on every
        /// tap.
        /// </summary>
        private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            tutorialText.setSoftLock(false);
            destroyAllTutorialBubbles();
            bool handled = false;
            if (tutorialBridge.IsTutorialActive() && !tutorialBridge.IsTutorialInputForbidden())
            {
                if (tutorialBridge.TryHighlight(e.View.Controls["Champions_LV"], UITutorialBridge.UITutorialEvent.TAP) != null)
                {
                    handled = true;
                    bridge.dispatchEvent(new UITutorialEvent(UITutorialEvent.TUTORIAL_UI_EVENT_OCCUR));
                }
            }

            // Do not allow opening Champion Detail in Evolution mode
            if (!handled && _activeMode == PowerUpModes.EVOLUTION)
            {
                handled = true;
            }
            bridge.dispatchEvent(new TutorialTextEvent(TutorialTextEvent.HOOK_REMOVE_TUTORIAL_TEXT));

            if (!handled)
            {
                var item = e.View as ChampionSelectorItem;

                // Open Champion Details pop up
                if (item.Champion == null)
                    return;

                ChampionDetailsParams championDetailsParams = new ChampionDetailsParams(item.Champion, ChampionDetailsParams.ModeState.EDIT);
                championDetailsParams.upgradeFromPowerUpConditions = true;
                bridge.showMenu(UIDatabase.Id.CHAMPION_DETAILS, championDetailsParams);
            }
        }

        /// <summary>
        /// Multiple-select mode asks for confirmation before spending currency. Single-select mode
        /// in power up only updates the preview.
        /// </summary>
        private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e)
        {
            if (GetListView("Champions_LV").MultipleSelect == true)
            {
                if (_activeMode == PowerUpModes.EVOLUTION)
                {
                    ChampionVO newChampion = Champions[(int)e.ItemIndex];

                    // A champion already at LevelMax gets no popup and no alert.
                    if (newChampion != null && newChampion.Level < newChampion.LevelMax)
                    {
                        // Depending on currency available, show the confirmation or prompt warning
                        var currency = bridge.getEvolveParams()[0];

                        if (bridge.getPlayerProfile().getCurrencyAmount(currency.Type) >= currency.Amount)
                        {
                            // Show evolution popup
                            var contentParams = new EvolutionContentPopUp.ContentParams();
                            contentParams.championInfo = new List<ChampionVO>() { _selectedChampion, newChampion };
                            contentParams.evolutionParams = bridge.getEvolveParams();
                            contentParams.callback = PowerUpConfirmationHandler;

                            var evolutionParams = new EvolutionContentPopUp.EvolutionParams();
                            evolutionParams.contentParams = contentParams;
                            var buttonType = Button.ButtonType.YES;

                            bridge.showEvolutionPopUp(buttonType, evolutionParams);
                        }
                        else
                        {
                            ShowNotEnoughCurrencyPopUp(currency.Type, currency.Amount);
                        }
                    }
                    else if (newChampion == null)
                    {
                        var alertParams = new GenericAlert.GenericAlertParams();
                        alertParams.titleText = LocalizationManager.GetTranslation("POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_TITLE");
                        // An ItemCount below 2 means the list holds only the null placeholder.
                        alertParams.messageText = LocalizationManager.GetTranslation(
                            GetListView("Champions_LV").ItemCount < 2
                                ? "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION_NO_SELECTED"
                                : "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION");
                        alertParams.buttonOneText = LocalizationManager.GetTranslation("GLOBAL_OK");
                        bridge.showGenericAlert(GenericAlert.AlertSize.NORMAL, GenericAlert.AlertType.OK, alertParams);
                    }
                }
                else
                {
                    // Same flow as evolution, but the cost is the first power up entry whose
                    // Amount is not negative. First throws InvalidOperationException if there is
                    // none.
                    ChampionVO newChampion = Champions[(int)e.ItemIndex];

                    if (newChampion != null && newChampion.Level < newChampion.LevelMax)
                    {
                        // Depending on currency available, show the confirmation or prompt warning
                        var currency = bridge.getPowerUpParams().First(param => param.Amount >= 0);

                        if (bridge.getPlayerProfile().getCurrencyAmount(currency.Type) >= currency.Amount)
                        {
                            // Show power up confirmation popup
                            bridge.showPowerUpConfirmationPopUp(
                                Button.ButtonType.YES,
                                new PowerUpConfirmationPopUp.PowerUpParams()
                                {
                                    champion = newChampion,
                                    callback = PowerUpConfirmationHandler,
                                    powerUpCost = bridge.getPowerUpParams()
                                });   
                        }
                        else
                        {
                            ShowNotEnoughCurrencyPopUp(currency.Type, currency.Amount);
                        }
                    }
                    else if (newChampion == null)
                    {
                        var alertParams = new GenericAlert.GenericAlertParams();
                        alertParams.titleText = LocalizationManager.GetTranslation("POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_TITLE");
                        alertParams.messageText = LocalizationManager.GetTranslation(
                            GetListView("Champions_LV").ItemCount < 2
                                ? "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION_NO_SELECTED"
                                : "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION");
                        alertParams.buttonOneText = LocalizationManager.GetTranslation("GLOBAL_OK");
                        bridge.showGenericAlert(GenericAlert.AlertSize.NORMAL, GenericAlert.AlertType.OK, alertParams);
                    }
                }
            }
            else
            {
                if (_activeMode == PowerUpModes.POWERUP)
                    PreviewChampion = (ChampionVO)e.Param;
            }
        }

        /// <summary>
        /// Deselection only clears the preview in power up mode.
        /// </summary>
        private void ChampionsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            if (_activeMode == PowerUpModes.POWERUP)
                PreviewChampion = null;
        }

        /// <summary>
        /// An empty champion list raises the blocker and disables Switch and Tutorial. The Action
        /// button is not changed here.
        /// </summary>
        private void ChampionsItemCountSetHandler(object sender, System.EventArgs e)
        {
            if (getListView("Champions_LV").ItemCount > 0)
            {
                getSprite("mc_blocker").visible = false;
                getButton("Switch_Btn").enabled = true;
                getButton("Tutorial_Btn").enabled = true;
            }
            else
            {
                getSprite("mc_blocker").visible = true;
                getSprite("mc_blocker").height = 2 * getStage().orientedHeight;
                getButton("Switch_Btn").enabled = false;
                getButton("Tutorial_Btn").enabled = false;
            }
        }

        private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The button is looked up by sender.ToString(). OnFocusIn enables it again.
            getButton(sender.ToString()).enabled = false;
            Open_Help_Document();
        }

        #endregion

        #region Methods

        /// <summary>
        /// list_arrowTweens must be non-null, so callers check it first. Afterwards it is null.
        /// </summary>
        private void ClearArrowTweens()
        {
            for (int i = 0; i < list_arrowTweens.Count; i++)
                list_arrowTweens[i].pause();

            list_arrowTweens.Clear();
            list_arrowTweens = null;
        }

        /// <summary>
        /// Shared visuals are reset first, then the active mode's parts are shown.
        /// </summary>
        private void RefreshModeDisplay()
        {
            tf_evolutionMaxed.Visible = false;
            cmp_previewExperience.Controls["progress_mc"].alpha = 0;
            mc_expGlow.Visible = false;
            mc_arrowHolder.Visible = false;
            cmp_experience.WithoutTween(true);
            GetListBox("Materials_LB").SelectedItemMode = DisplayObjectContainer.ITEM_STATE_ALWAYS_PRESS;
            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Visibility
                mc_powerUp.Visible = true;
                mc_evolution.Visible = false;
                mc_arrowHolder.Visible = true;

                // Texts
                tf_explanation.Text = LocalizationManager.GetTranslation("POWERUP_TUTORIAL_TEXT_POWERUP");
                tf_skillLevelUp.Visible = false;

                // List & Progress Bar
                cmp_experience.WithoutTween(false);
                GetListView("Materials_LV").SetItemCount(_materialIndexes.Count);
            }
            else
            {
                // Visibility
                mc_powerUp.Visible = false;
                mc_evolution.Visible = true;

                // Texts
                tf_explanation.Text = LocalizationManager.GetTranslation("POWERUP_TUTORIAL_TEXT_EVOLUTION");

                // List
                GetListView("Materials_LV").UnlockedContent = 2;

                // So the Player doesnt get confused
                cmp_experience.SetLimitsAndValue(0, 1, 0);
                // In evolution the experience bar is shown empty (limits 0 to 1, value 0) and
                // materials rows stay idle rather than pressed.
                GetListBox("Materials_LB").SelectedItemMode = DisplayObjectContainer.ITEM_STATE_ALWAYS_IDLE;

                // Refresh comes before GetItemView(0) so the materials list already has rows.
                RefreshData();

                // Replace defense entry with current champion
                if (DefenseLoadout != null)
                {
                    EvolutionChampionItem item = GetListView("Materials_LV").GetItemView(0) as EvolutionChampionItem;
                    item.Champion = InventoryDataSource.GetDataSource().GetChampion(DefenseLoadout.ChampionId);
                    item.IsChampion = true;
                    item.HasMaterial = true;
                    item.Progress = 0;
                    item.IsFake = false;
                }

            }

            GetListView("Materials_LV").ScrollToItemAt(0);
            Decor.RefreshInSameCollection(this);
        }

        /// <summary>
        /// With refreshAllList true the list counts are zeroed and the experience bar is reset to
        /// the selected champion's Xp. The materials count is restored only on a partial refresh.
        /// </summary>
        private void RefreshData(bool refreshAllList = true )
        {
            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Power Up mode
                cmp_previewExperience.WithoutTween(true);
                cmp_experience.WithoutTween(false);
                GetListView("Materials_LV").SelectedIndex = -1;
                GetListView("Stats_LB").SelectedIndex = -1;

                // Set ListView counts to zero, empty lists
                GetListView("Materials_LV").SetItemCount(0);
                GetListView("Stats_LV").SetItemCount(0);

                if (_selectedChampion != null && refreshAllList)
                {
                    cmp_experience.SetLimitsAndValue(0, _selectedChampion.LevelMax, _selectedChampion.Xp);
                    cmp_experience.SetValue(_selectedChampion.Xp, true);
                }
                
                if (refreshAllList == false)
                    GetListView("Materials_LV").SetItemCount(_materialIndexes.Count);
                

                // If a preview champion is set, preview its exp bar at level - 1
                if (_previewChampion != null)
                {
                    // The preview bar starts at the previous level's experience, e.g. a level 5
                    // champion starts at XpWhenLevelReached(4). Level 1 shows an empty 0 to 1 bar.
                    if (_previewChampion.Level - 1 <= 0)
                        cmp_previewExperience.SetLimitsAndValue(0, 1, 0);
                    else
                        cmp_previewExperience.SetLimitsAndValue(0, _previewChampion.LevelMax, _previewChampion.XpWhenLevelReached(_previewChampion.Level - 1));

                    if (_additionalStats != null && _additionalStats.Count > 0)
                    {
                        // Additional stats feed the preview value only in single-select mode;
                        // multiple-select passes null.
                        float previewValue = _previewChampion.XpWhenLevelReached(_previewChampion.Level, GetListView("Materials_LV").MultipleSelect ? null : _additionalStats.ToArray());

                        cmp_previewExperience.SetValue(previewValue, true);

                        // The previous preview tween is killed first, so at most one star
                        // animation is pending.
                        if (tween_expPreview != null)
                            TweenMax.Kill(tween_expPreview);

                        if (GetListView("Materials_LV").MultipleSelect == true)
                        {
                            tween_expPreview = TweenMax.To(cmp_previewExperience, 0.25, null, new TweenDelegate(PlayStarAnimation));
                        }
                    }
                    else
                    {
                        // Without additional stats the preview bar is filled to its max.
                        cmp_previewExperience.SetValue(cmp_previewExperience.ProgressMax);
                    }
                }
            }
            else
            {
                // Evolution mode
                GetListView("Materials_LV").UnlockedContent = RefreshChampionWithMaterials();
                GetListView("Materials_LV").SetItemCount(GetListView("Materials_LV").ItemCount);
                GetListView("Materials_LV").SelectedIndex = -1;

                CheckSkillsForEvolution();
            }

            CheckSkillsForPowerUp();

            // Power up stats rows are _showStats.Count + 1 (row 0 holds current values), plus one
            // more when _additionalStats is set. E.g. 12 stats with additional stats gives 14
            // rows.
            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Refresh stats list whether it's visible or not
                GetListView("Stats_LV").SetItemCount(_additionalStats != null ? _showStats.Count + 2 : _showStats.Count + 1);
                cmp_experience.maskItems = true;
            }
            else
            {
                GetListView("Stats_LV").SetItemCount(_showStats.Count);
                cmp_experience.maskItems = false;
            }
        }

        private void PlayStarAnimation(ITween t = null, object p = null)
        {
            // When a champion is selected, _additionalStats must be non-null here because its
            // Count is read.
            if (_selectedChampion != null && _additionalStats.Count > 0)
            {
                mc_expGlow.Visible = true;
                mc_arrowHolder.Visible = true;

                if (list_arrowTweens != null)
                {
                    ClearArrowTweens();
                }

                Sprite starBuffer = this.GetSprite("empty_holder");

                if (tween_star != null)
                    KillStarAnimation();

                // Default parameters
                int particleCount = 15;
                float yOffset = -20.0f;
                float yOffsetMax = 30.0f;

                Sprite holder = mc_arrowHolder.GetChildByName("items_holder") as Sprite;
                holder.X = 2;
                holder.Visible = true;

                // Calculated parameters

                float holderWidth = holder.Width;
                
                // Particles spread over the middle half of the holder. With width 200 and x 2,
                // xMin is -48, xMax is 52 and the step is 100 / 14, about 7.14.
                float xMin = holder.X - holderWidth * 0.25f;
                float xMax = holder.X + holderWidth * 0.25f;
                float xOffset = (xMax - xMin) / (particleCount - 1);

                // Make star holder quarter-size
                starBuffer.ScaleX = 0.25f;
                starBuffer.ScaleY = 0.25f;

                // Foreach star, show it and play the tween

                tween_star = TweenMax.To(0, 1.2, null, delegate(ITween starTween, object starParam)
                {
                    for (int i = 0; i < particleCount; ++i)
                    {
                        // Particle 0 reuses the empty_holder sprite itself. The others are clones
                        // inserted at the VFX's index, so they draw beneath it.
                        Sprite particleHolder = i == 0
                               ? starBuffer
                               : starBuffer.Clone() as Sprite;

                        particleHolder.x = xMin + i * xOffset;
                        particleHolder.y = holder.y + yOffset;
                        particleHolder.scaleX = MathUtil.Random(5f, 20f) / 100f;
                        particleHolder.scaleY = MathUtil.Random(5f, 20f) / 100f;
                        particleHolder.visible = true;
                       
                        if (i != 0)
                            mc_arrowHolder.AddChildAt(particleHolder, mc_arrowHolder.GetChildIndex(mc_arrowVfx));

                        TweenMax tween = TweenMax.To(yOffset, yOffsetMax, null, delegate(ITween tween_, object param)
                        {
                            float progress = tween_.progress();
                            float periodProgress = DataUtils.SinPeriodStep(10, progress);
                            float scaleProgress = DataUtils.SinPeriodStep(0.5f, progress);

                            // Alpha is 1 until progress 0.95, then 40 - 40p, reaching 1 at 0.975
                            // and 0 at 1.
                            particleHolder.alpha = progress < 0.95f ? 1 : 40f - 40.0f * progress;
                            // Scale shrinks from 0.2 to 0.1 over the tween and overrides the
                            // random start scale.
                            particleHolder.scaleX = 0.2f - 0.05f * (progress * 2);
                            particleHolder.scaleY = 0.2f - 0.05f * (progress * 2);
                            // Y moves from holder.y - 20 to holder.y + 30.
                            particleHolder.y = holder.y + yOffset + (yOffsetMax - yOffset) * progress;
                            // The sideways wobble applies only within holderWidth / 10 of
                            // holder.x, with a step of periodProgress times scaleX squared.
                            particleHolder.x += MathUtil.PointDistanceFromPoint(new Point(particleHolder.x, 0), new Point(holder.x, 0)) > holderWidth / 10 ? 0 : periodProgress * DataUtils.Pow(particleHolder.scaleX, 2);

                            if (progress >= 1)
                            {
                                // Clones remove themselves when their tween completes; the buffer
                                // sprite is kept for the next run.
                                if (particleHolder != starBuffer)
                                {
                                    particleHolder.RemoveFromParent(true);
                                }
                            }
                        }, MathUtil.Random(30, 70) / 100.0f + 0.75f);

                        if (list_arrowTweens == null)
                            list_arrowTweens = new List<TweenMax>();

                            list_arrowTweens.Add(tween);
                    }
                }, 0.125f);
            }
        }

        /// <summary>
        /// Pauses the star tween only if it is still running, then removes every MovieClip child
        /// except the buffer sprite.
        /// </summary>
        private void KillStarAnimation()
        {
            if (tween_star != null)
            {
                if (tween_star.timeLeft > 0 && tween_star.timeScale > 0)
                    tween_star.pause();

                tween_star = null;
            }

            Sprite starBuffer = this.GetSprite("empty_holder");

            for (int i = mc_arrowHolder.NumChildren - 1; i >= 0; i--)
            {
                if (mc_arrowHolder.GetChildAt(i) is MovieClip && starBuffer != null && mc_arrowHolder.GetChildAt(i) != starBuffer)
                    mc_arrowHolder.GetChildAt(i).RemoveFromParent(true);
            }


            if (list_arrowTweens != null && list_arrowTweens.Count > 0) // If the particles are still on-screen, they won't ever remove themselves if their tween die
                ClearArrowTweens();
        }

        /// <summary>
        /// The Action button is enabled only in power up mode with a selected champion and
        /// non-empty additional stats, and the explanation text shows whenever it is disabled.
        /// </summary>
        private void CheckSkillsForPowerUp()
        {
            if (_activeMode != PowerUpModes.POWERUP
                || this._selectedChampion == null)
            {
                getButton("Action_Btn").enabled = false;
                this.tf_explanation.Visible = true;
                return;
            }

            if (_additionalStats != null && _additionalStats.Count > 0)
            {
                bool hasIncreasedLvl = true;

                // Below LevelMax, every stat must carry a non-zero skillID. At LevelMax the loop
                // breaks on the first stat, so only that stat decides.
                foreach (PowerUpStat stat in _additionalStats)
                {
                    if (this._selectedChampion.Level == this._selectedChampion.LevelMax)
                    {
                        hasIncreasedLvl = stat.Stat.skillID != null && stat.Stat.skillID != 0;
                        break;
                    }
                    else
                    {
                        if (!(stat.Stat.skillID != null && stat.Stat.skillID != 0))
                        {
                            hasIncreasedLvl = false;
                            break;
                        }
                    }
                }

                getButton("Action_Btn").enabled = hasIncreasedLvl;
                this.tf_explanation.Visible = !hasIncreasedLvl;
            }
            else
            {
                getButton("Action_Btn").enabled = false;
                this.tf_explanation.Visible = true;
            }
            // Not reached on the early return above.
            cmp_experience.resetMasking();
        }

        /// <summary>
        /// Only a positive answer sends the request. The panels and star particles are hidden while
        /// it runs.
        /// </summary>
        private void PowerUpAction(object sender, GenericAlert.PopUpAnswer args)
        {
            if (GenericAlert.isPositive(args))
            {
                HistoryManager.DEBUG_hasPowerUp = true;
                // Disabled before the request so a second tap cannot send a second one.
                this.getButton("Action_Btn").enabled = false;
                InventoryDataSource dataSource = InventoryDataSource.GetDataSource();
                _inventoryBridge.PowerUp(this._selectedChampion, this._materialIndexes.ToArray(), PowerUpCallbackHandler);
                this.cmp_experience.maskItems = false;
                mc_evolution.Visible = false;
                mc_powerUp.Visible = false;
                KillStarAnimation();
                tf_emptyList.Visible = false;
                mc_listBg.Visible = false;
                this.cmp_experience.resetMasking();
                return;
            }
        }

        /// <summary>
        /// At LevelMax the player only sees an alert and the selection is cleared. Otherwise the
        /// post-upgrade stats are requested.
        /// </summary>
        private void PowerUpAction()
        {
            if (_selectedChampion.Level == _selectedChampion.LevelMax)
            {
                GenericAlert.GenericAlertParams genericAlertParams = new GenericAlert.GenericAlertParams();
                genericAlertParams.buttonOneText = LocalizationManager.GetTranslation("GLOBAL_OK");
                genericAlertParams.titleText = LocalizationManager.GetTranslation("POWERUP_CONFIRMATION_MAX_LEVEL_TITLE");
                genericAlertParams.messageText = string.Format(LocalizationManager.GetTranslation("POWERUP_CONFIRMATION_MAX_LEVEL_DESCRIPTION"), new object[]
                { 
                    _selectedChampion.Data.Name, 
                    LocalizationManager.GetTranslation(_selectedChampion.Data.Tribe.ToString()) 
                });
                bridge.showGenericAlert(GenericAlert.AlertSize.SMALL, GenericAlert.AlertType.OK, genericAlertParams);
                this.SelectedChampion = null;
                getButton("Action_Btn").enabled = false;
                RefreshData(true);
            }
            else
            {
                SelectedChampion.Stats.Clear();
                _inventoryBridge.GetChampionStatsAfterUpgrade(SelectedChampion, _materialIndexes.ToArray(), _additionalStats, FullfilledPowerUpAction);
                this.getButton("Action_Btn").enabled = false;
                mc_evolution.Visible = false;
                mc_powerUp.Visible = false;
                KillStarAnimation();
                tf_emptyList.Visible = false;
                mc_listBg.Visible = false;
                this.cmp_experience.resetMasking();
            }
        }

        /// <summary>
        /// In power up mode the material is the champion at the last tapped row. Because of the
        /// placeholder, row and Champions index are the same.
        /// </summary>
        private void PowerUpConfirmationHandler(object sender, GenericAlert.PopUpAnswer args)
        {
            if (GenericAlert.isPositive(args))
            {
                if (this._activeMode != PowerUpModes.POWERUP )
                {
                    InventoryDataSource dataSource = InventoryDataSource.GetDataSource();
                }

                else
                {
                    // Zero entries are removed from the selected instance's skill tree node ids in
                    // the data source before the request.
                    foreach(ChampionVO vo in InventoryDataSource.GetDataSource().Champions)
                        if (vo.InstanceId == this._selectedChampion.InstanceId && vo.SkillTreeNodeIDs != null)
                                vo.SkillTreeNodeIDs = Array.FindAll(vo.SkillTreeNodeIDs, p => p != 0);                            

                    _inventoryBridge.PowerUp(this._selectedChampion, this.Champions[GetListView("Champions_LV").LastTappedItemIndex], PowerUpCallbackHandler);
                }
            }
        }

        private void PowerUpCallbackHandler(PowerUpUserInterfaceRequestResponse response)
        {
            // The tutorial event is sent on success and on failure alike.
            bridge.dispatchEvent(new ActionPendingTutorialEvent("powerup_complete_special", false));

            // Prepare result params
            var powerUpResultParams = new PowerUpResultParams()
            {
                Type = PowerUpResultType.POWER_UP,
                PoweredUpChampion = null,
                OriginalChampion = null,
                AdditionalStats = _additionalStats,
                SkillUps = response != null ? response.SkillUpgrades : null
            };

            // Done
            if (response != null && response.Success)
            {
                _inventoryBridge.IsDirty = true;
                // The powered-up champion's id is removed from all loadouts.
                _inventoryBridge.RemoveChampionsFromLoadouts(new int[] { (int)SelectedChampion.Id });

                // Find changed champions in player profile
                ChampionVO newChampion = null;
                // The result screen uses the profile's VO with the same Id.
                PlayerProfileVO playerProfile = InventoryDataSource.GetDataSource().PlayerProfile;
                if (playerProfile != null)
                {
                    foreach (var champion in playerProfile.Champions)
                    {
                        if (champion.Id == this.SelectedChampion.Id)
                        {
                            newChampion = champion;
                            break;
                        }
                    }
                }

                // If that VO is missing, no result menu is shown.
                if (newChampion == null)
                    return;

                powerUpResultParams.OriginalChampion = SelectedChampion;
                powerUpResultParams.PoweredUpChampion = newChampion;

                var powerUpResultMenu = bridge.addMenu(UIDatabase.Id.POWERUP_RESULT_MENU, powerUpResultParams);

                // The sound plays only if the result menu was actually added.
                if (powerUpResultMenu != null)
                {
                    SEFactory.Play(SoundEffectsConstants.EVOLVE);
                    GameObserver.CallEffectEvent(SoundEffectsConstants.EVOLVE);
                }
            }
            else
            {
                // A null response or a failure shows the error result for the current champion.
                powerUpResultParams.Type = PowerUpResultType.ERROR;
                powerUpResultParams.PoweredUpChampion = SelectedChampion;
                powerUpResultParams.OriginalChampion = null;
                powerUpResultParams.AdditionalStats = null;

                bridge.addMenu(UIDatabase.Id.POWERUP_RESULT_MENU, powerUpResultParams);
            }
        }

        /// <summary>
        /// Runs on every evolution refresh and selection change.
        /// </summary>
        private void CheckSkillsForEvolution()
        {
            if (_activeMode == PowerUpModes.POWERUP)
            {
                tf_evolutionMaxed.Visible = false;
                return;
            }

            var evolveCost = bridge.getEvolveParams();
            
            if (CanEvolve(_selectedChampion))
            {
                GetListView("Materials_LV").ScrollToItemAt(0);
                tf_evolutionMaxed.Visible = false;
                getButton("Action_Btn").enabled = true;

                // If Player has champion in Defense Team, check if is fully evolved or not, if yes show Error
                if (DefenseLoadout != null)
                {
                    // At least one champion evolution reached
                    ChampionVO defenseChampion = InventoryDataSource.GetDataSource().GetChampion(DefenseLoadout.ChampionId);
                    if (defenseChampion != null)
                    {
                        var currency = evolveCost[0];

                        // With too little of the first evolve currency, each run adds the
                        // no-currency result menu.
                        if (bridge.getPlayerProfile().getCurrencyAmount(currency.Type) < currency.Amount)
                        {
                            bridge.addMenu(UIDatabase.Id.POWERUP_RESULT_MENU, new PowerUpResultParams(_selectedChampion)
                            {
                                Type = PowerUpResultType.ERROR_NO_CURRENCY,
                                PoweredUpChampion = _selectedChampion
                            });
                        }
                        else
                        {
                            // A defense champion at LevelMax disables Action. Otherwise it is
                            // shown in materials row 0.
                            if (defenseChampion.Level >= defenseChampion.LevelMax)
                            {
                                getButton("Action_Btn").enabled = false;
                            }
                            else
                            {
                                EvolutionChampionItem item = GetListView("Materials_LV").GetItemView(0) as EvolutionChampionItem;
                                item.Champion = defenseChampion;
                                GetListView("Materials_LV").ScrollToItemAt(0);
                            }
                        }
                    }
                }
            }
            else
            {
                tf_evolutionMaxed.Visible = true;
                getButton("Action_Btn").enabled = false;
            }
        }

        private void EvolutionAction(object sender, GenericAlert.PopUpAnswer args)
        {
            if (GenericAlert.isPositive(args))
            {
                HistoryManager.DEBUG_hasEvolve = true;
                this.getButton("Action_Btn").enabled = false;
                InventoryDataSource dataSource = InventoryDataSource.GetDataSource();
                // DefenseLoadout must be set here; it is dereferenced without a check.
                _inventoryBridge.Evolve(this.DefenseLoadout.ChampionId, this._selectedChampion, EvolutionCallbackHandler);
            }
        }

        private void EvolutionAction()
        {
            // The popup compares against the last selected row, while EvolutionConfirmationHandler
            // evolves the last tapped row.
            UserInterface.Bridges.PlayerProfile.VO.ChampionVO clickedChampion = Champions[GetListView("Champions_LV").LastSelectedItemIndex];
            if (clickedChampion == null)
            {
                GetListView("Champions_LV").ClearSelectedItem();
                return;
            }
            var currency = bridge.getEvolveParams()[0];
            if (bridge.getPlayerProfile().getCurrencyAmount(currency.Type) >= currency.Amount)
            {
                var contentParams = new EvolutionContentPopUp.ContentParams();
                contentParams.championInfo = new List<ChampionVO>() { _selectedChampion, clickedChampion };
                contentParams.evolutionParams = bridge.getEvolveParams();
                contentParams.callback = EvolutionConfirmationHandler;
                var evolutionParams = new EvolutionContentPopUp.EvolutionParams();
                evolutionParams.contentParams = contentParams;
                var buttonType = Button.ButtonType.YES;
                bridge.showEvolutionPopUp(buttonType, evolutionParams);
            }
            else
            {                
                ShowNotEnoughCurrencyPopUp(currency.Type, currency.Amount);
            }
        }
  
        /// <summary>
        /// DefenseLoadout must be non-null when the answer is positive.
        /// </summary>
        private void EvolutionConfirmationHandler(object sender, GenericAlert.PopUpAnswer args)
        {
            if (GenericAlert.isPositive(args))
            {
                InventoryDataSource dataSource = InventoryDataSource.GetDataSource();
                _inventoryBridge.Evolve(this.DefenseLoadout.ChampionId, Champions[GetListView("Champions_LV").LastTappedItemIndex], EvolutionCallbackHandler);
            }
        }

        /// <summary>
        /// response is dereferenced, so it must be non-null.
        /// </summary>
        private void EvolutionCallbackHandler(Game.EvolutionUserInterfaceRequestResponse response)
        {
            bridge.dispatchEvent(new ActionPendingTutorialEvent("evolution_complete_special", false));
            var resultParams = new PowerUpResultParams(response.ChampionOriginal, response.ChampionEvolved, null, PowerUpResultType.EVOLVE);
            var powerUpResultMenu = bridge.addMenu(UIDatabase.Id.POWERUP_RESULT_MENU, resultParams);
            if (powerUpResultMenu != null)
            {
                SEFactory.Play(SoundEffectsConstants.EVOLVE);
                GameObserver.CallEffectEvent(SoundEffectsConstants.EVOLVE);
            }
        }

        private void SetMaterialPosition(EvolutionChampionItem item, int itemIndex)
        {
            if (mc_arrowVfx != null)
            {
                // Converts the point 22 units above the item's horizontal centre to arrow-holder
                // space. Only x is used, shifted left by 2.
                var pos = item.getRootSprite().localToGlobal(new Point(item.getRootSprite().width / 2, -22));
                pos = mc_arrowHolder.globalToLocal(pos);
                mc_arrowVfx.x = pos.x - 2;
                mc_arrowVfx.Visible = true;
                mc_arrowVfx.Play();
            }
        }

        private void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
        {
            // Shows the amount owned next to the cost.
            bridge.addMenu(UIDatabase.Id.CONVERT_RESOURCES_OUT_OF_STOCK,
                    new ConvertResourcesOutOfStock.OutOfStockParams
                    {
                        title = LocalizationManager.GetTranslation("CONVERT_RESOURCES_OUT_OF_STOCK_TITLE"),
                        message_left = LocalizationManager.GetTranslation("CONVERT_RESOURCES_OUT_OF_STOCK_YOU_HAVE"),
                        message_right = LocalizationManager.GetTranslation("CONVERT_RESOURCES_OUT_OF_STOCK_YOU_NEED"),
                        currency = currencyId,
                        value = bridge.getPlayerProfile().getCurrencyAmount(currencyId),
                        cost = cost
                    });
        }

        /// <summary>
        /// Display first, then data. In evolution RefreshModeDisplay already calls RefreshData, so
        /// data refreshes twice.
        /// </summary>
        public void SetActiveMode(PowerUpModes mode)
        {
            _activeMode = mode;
            RefreshModeDisplay();
            RefreshData();
        }

        void EmptyTweenHandler(ITween tween, object param)
        {
        }

        #endregion
    }
}
