/*
 * Runs the champion upgrade screen in two modes that share one set of lists: power up, which
 * spends material items on the selected champion, and evolution, which spends a second champion.
 * OnPush stores the mode, material ids, stat types and champion list from a PowerUpParams. Most
 * property setters and OnFocusIn call RefreshData, which resets the item counts of the materials
 * and stats lists for the active mode. The lists' ItemData handlers then fill each row from the
 * shared fields. The action button goes to PowerUpAction or EvolutionAction; each asks for
 * confirmation through GenericAlert, sends the request through InventoryBridge, and its callback
 * pushes a PowerUpResult pop-up. CheckSkillsForPowerUp and CheckSkillsForEvolution recompute the
 * action button and the hint texts after each change.
 */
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
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using static Ixtarex.Engine.UI.Animation.Tween;
// The materials list's items are the evolution champion items; its touches are the display list's.
using MaterialListItem = UserInterface.Menus.PowerUp.Controls.EvolutionChampionItem;
using TouchEvent = Ixtarex.Engine.UI.Flash.Events.EventType;


#endregion

#endregion

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// Picks which panel is live. _activeMode holds it, and nearly every handler and refresh below
    /// branches on it.
    /// </summary>
    public enum PowerUpModes
    {
        POWERUP,
        EVOLUTION
    }

    /// <summary>
    /// Menu whose controls are named children of mc_controls. Init looks them up, OnPush loads the
    /// data, OnFocusIn refreshes it, and the list and button handlers change the shared fields.
    /// </summary>
    public class PowerUp : MenuBase
    {
        #region Fields

        /// <summary>
        /// Set in Init from InventoryBridge.Instance. It supplies power-up and evolve costs and
        /// sends the PowerUp, Evolve and stats-preview requests.
        /// </summary>
        private InventoryBridge _inventoryBridge = null;

        // Power Up / Evolution shared fields
        PowerUpModes _activeMode;

        /// <summary>
        /// OnPush sorts it by id and inserts a null entry at index 0, so index i matches row i of
        /// Champions_LV. The null row stands for "no champion".
        /// </summary>
        private List<ChampionVO> _champions;
        /// <summary>
        /// The champion being upgraded. In evolution mode, CanEvolve reads it to allow the switch
        /// and to set the maxed text.
        /// </summary>
        private ChampionVO _selectedChampion;
        /// <summary>
        /// The champion picked in single-select power up. Its experience shows on
        /// cmp_previewExperience, and stats rows after row 0 read from it.
        /// </summary>
        private ChampionVO _previewChampion;
        /// <summary>
        /// Material type ids. In power up mode, row i of Materials_LV shows entry i, and the list
        /// count is set from its Count.
        /// </summary>
        private List<int> _materialIndexes;
        /// <summary>
        /// Stats returned by GetChampionStatsAfterUpgrade. When non-null, Stats_LV gets one extra
        /// row. When non-empty, it decides whether the action button can be enabled.
        /// </summary>
        private List<PowerUpStat> _additionalStats;
        /// <summary>
        /// Stat types to list. It starts empty so Count is valid before OnPush replaces it with the
        /// parameter's list.
        /// </summary>
        private List<Game.Stats.Type> _showStats = new List<Game.Stats.Type>();
        /// <summary>
        /// Only stored. Its setter triggers a partial refresh.
        /// </summary>
        private Dictionary<int, int> _evolutionRequirements;
        /// <summary>
        /// Only stored here. Its setter triggers a full refresh.
        /// </summary>
        private int _maxSelectableItems;
        /// <summary>
        /// Only stored here. Its setter triggers a full refresh.
        /// </summary>
        private UserInterface.Bridges.PlayerProfile.ChampionFilter _filter;

        // Evolution specific fields
        public PlayerProfileComponent.Loadout DefenseLoadout { get; private set; }

        /// <summary>
        /// Root of the menu's movie. Every GetChildByName lookup in this class starts from it.
        /// </summary>
        private Sprite mc_controls = null;
        /// <summary>
        /// Evolution panel. RefreshModeDisplay shows it only in evolution mode, and the action
        /// paths hide it while a request runs.
        /// </summary>
        private Sprite mc_evolution = null;
        /// <summary>
        /// Shown by CheckSkillsForEvolution when the selected champion has no evolution.
        /// </summary>
        private TextBase tf_evolutionMaxed = null;

        // Power Up specific fields

        private Sprite mc_powerUp = null;
        /// <summary>
        /// Main experience bar for the selected champion. RefreshData sets its limits and progress,
        /// and toggles its mask by mode.
        /// </summary>
        private ProgressBar cmp_experience = null;
        /// <summary>
        /// Overlay bar that previews the experience of _previewChampion.
        /// </summary>
        private ProgressBar cmp_previewExperience = null;
        /// <summary>
        /// Glow that PlayStarAnimation shows while stars rise.
        /// </summary>
        private BitmapBase mc_expGlow = null;
        /// <summary>
        /// Holds the star particles and the arrow VFX. KillStarAnimation sweeps its children.
        /// </summary>
        private Sprite mc_arrowHolder = null;
        /// <summary>
        /// Arrow effect under a material. SetMaterialPosition places and plays it, and its
        /// completed action hides it again.
        /// </summary>
        private VFXBase mc_arrowVfx = null;
        /// <summary>
        /// Preview tween started by RefreshData in multi-select. It is killed before each new one,
        /// so at most one runs.
        /// </summary>
        private TweenMax tween_expPreview = null;
        /// <summary>
        /// One tween per star particle. It is null when no particles exist, and ClearArrowTweens
        /// kills them all and sets it back to null.
        /// </summary>
        private List<TweenMax> list_arrowTweens = null;
        /// <summary>
        /// Tween whose callback spawns the star particles. KillStarAnimation stops it and sets it
        /// to null.
        /// </summary>
        private TweenMax tween_star = null;

        // Common fields
        private TextBase tf_emptyList = null;
        /// <summary>
        /// Skill level-up label. Init sets its text and Destroy hides it.
        /// </summary>
        private TextBase tf_skillLevelUp = null;
        /// <summary>
        /// Hint text. CheckSkillsForPowerUp shows it exactly when the action button is disabled.
        /// </summary>
        private TextBase tf_explanation = null;
        /// <summary>
        /// List background, hidden while a power-up request is running.
        /// </summary>
        private BitmapBase mc_listBg = null;

        // Get & Set methods
        public PowerUpModes ActiveMode { set { SetActiveMode(value); } }

        /// <summary>
        /// The setter is private and only OnPush assigns it. Unlike the other setters, it triggers
        /// no refresh.
        /// </summary>
        public List<ChampionVO> Champions
        {
            get { return _champions; }
            private set { _champions = value; }
        }

        /// <summary>
        /// Setting refreshes with refreshAllList false. That leaves the experience bar's limits
        /// untouched and, in power up mode, restores the materials list count. Both action checks
        /// then run again.
        /// </summary>
        public ChampionVO SelectedChampion
        {
            get { return _selectedChampion; }
            // Reached from OnPush, PowerUpAction and the material tap handler, so each selection
            // change re-runs both checks.
            set
            {
                _selectedChampion = value;
                RefreshData(false);
                CheckSkillsForPowerUp();
                CheckSkillsForEvolution();
            }
        }

        /// <summary>
        /// Write-only. A partial refresh redraws the preview bar and the stats rows that read the
        /// preview champion.
        /// </summary>
        public ChampionVO PreviewChampion
        {
            set
            {
                _previewChampion = value;
                RefreshData(false);
            }
        }

        /// <summary>
        /// Write-only. The partial refresh sets Materials_LV back to this list's Count in power up
        /// mode.
        /// </summary>
        public List<int> MaterialIndexes
        {
            set
            {
                _materialIndexes = value;
                RefreshData(false);
            }
        }

        /// <summary>
        /// Write-only. FulfilledPowerUpAction sets it before asking for confirmation, so the extra
        /// stats row and the preview appear under the alert.
        /// </summary>
        public List<PowerUpStat> AdditionalStats
        {
            set
            {
                _additionalStats = value;
                RefreshData(false);
            }
        }

        /// <summary>
        /// Write-only. Both modes size Stats_LV from this list's Count, so replacing it changes the
        /// row count.
        /// </summary>
        public List<Game.Stats.Type> ShowStats
        {
            set
            {
                _showStats = value;
                RefreshData(false);
            }
        }

        /// <summary>
        /// Write-only. The value is only stored.
        /// </summary>
        public Dictionary<int, int> EvolutionRequirements
        {
            set
            {
                _evolutionRequirements = value;
                RefreshData(false);
            }
        }

        /// <summary>
        /// Like Filter, this refreshes with refreshAllList true. In power up mode that resets the
        /// experience bar from the selected champion but leaves the materials list count at zero.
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
        /// Write-only. The full refresh follows the same rules as MaxSelectableItems.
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
        /// Does nothing beyond the base constructor. All wiring happens in Init.
        /// </summary>
        public PowerUp()
            : base()
        {
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Every control field that RefreshData and the handlers read is looked up here, so they
        /// stay null until this runs. Buttons only get listeners here; list listeners come and go
        /// with focus.
        /// </summary>
        protected override void Init()
        {
            // The base menu initialises before any child lookup.
            base.Init();

            // Refreshes texts before lookups; later handlers call RefreshTexts again after
            // rewriting rows.
            RefreshTexts();

            // Cached for cost lookups and requests made by the handlers.
            _inventoryBridge = InventoryBridge.Instance;

            // The lists' items, as the movie's lists hold them: the champion list takes its
            // materials one after another (each one selected asks for its power-up).
            mc_controls.GetChildByName<ListBase>("Champions_LV").CreateItemFunction = (index, args) => Library.CreateInstance(typeof(ChampionSelectorItem).FullName, null);
            // Gives Champions_LV no cap on selections, so MultipleSelect taps keep reaching the
            // selection handler.
            mc_controls.GetChildByName<ListBase>("Champions_LV").MaxSelectableItems = int.MaxValue;
            // Materials_LV uses EvolutionChampionItem rows, through the alias, in both modes. The
            // ItemData handler decides what each row shows.
            mc_controls.GetChildByName<ListBase>("Materials_LV").CreateItemFunction = (index, args) => Library.CreateInstance(typeof(MaterialListItem).FullName, null);
            // Stats rows are PowerUpStatItem, filled by StatsItemDataHandler.
            mc_controls.GetChildByName<ListBase>("Stats_LV").CreateItemFunction = (index, args) => Library.CreateInstance(typeof(PowerUpStatItem).FullName, null);

            // Evolution sprites
            mc_evolution = mc_controls.GetChildByName<Sprite>("mc_evolution");
            // Maxed label inside the evolution panel. Its text is set once from the
            // ARENA_EVOLUTION_MAXED key.
            tf_evolutionMaxed = mc_evolution.GetChildByName<TextBase>("EvolutionMaxed_TF");
            tf_evolutionMaxed.Text = LocalizationManager.GetString("ARENA_EVOLUTION_MAXED");

            // Power Up sprites
            mc_powerUp = mc_controls.GetChildByName<Sprite>("mc_powerUp");
            // Bar for the selected champion's current experience.
            cmp_experience = mc_powerUp.GetChildByName<ProgressBar>("Exp_ProgressBar");
            // Preview bar stacked with the main one.
            cmp_previewExperience = mc_powerUp.GetChildByName<ProgressBar>("ExpPreview_ProgressBar");
            // The preview fill starts transparent. RefreshModeDisplay resets it to 0 again on each
            // mode change.
            cmp_previewExperience.AssetFill.Alpha = 0;
            // Glow stays hidden until PlayStarAnimation shows it.
            mc_expGlow = mc_powerUp.GetChildByName<BitmapBase>("ExpGlow_BMP");

            // Arrow holder
            mc_arrowHolder = mc_powerUp.GetChildByName<Sprite>("Arrow_Holder");
            // The arrow VFX starts hidden.
            mc_arrowVfx = mc_powerUp.GetChildByName<VFXBase>("ArrowVFX_VFX");
            mc_arrowVfx.Visible = false;
            // When the VFX finishes, it hides itself, so each play from SetMaterialPosition shows
            // it only for one run.
            mc_arrowVfx.SetCompletedAction(() => {
                mc_arrowVfx.Visible = false;
            });

            // The power-up panel is cached as a bitmap.
            mc_powerUp.CacheAsBitmap = true;

            // Common sprites
            tf_emptyList = mc_controls.GetChildByName<TextBase>("EmptyList_TF");
            // Empty-list label text is set once and stays fixed.
            tf_emptyList.Text = LocalizationManager.GetString("GLOBAL_COMMON_EMPTY_TEXT");

            tf_skillLevelUp = mc_controls.GetChildByName<TextBase>("SkillLvlUp_TF");
            // Label text comes from the SKILL_LEVEL_UP key.
            tf_skillLevelUp.Text = LocalizationManager.GetString("SKILL_LEVEL_UP");
            // The label auto-sizes anchored left.
            tf_skillLevelUp.AutoSize = TextFieldAutoSize.Left;

            // Text set per mode by RefreshModeDisplay.
            tf_explanation = mc_controls.GetChildByName<TextBase>("Explanation_TF");
            // Background hidden by the power-up action paths.
            mc_listBg = mc_controls.GetChildByName<BitmapBase>("ListBg_BMP");

            // Register handlers
            if (mc_controls.GetChildByName<ButtonBase>("Action_Btn") != null)
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").AddEventListener(TouchEvent.TOUCH_END, ActionTouchEndHandler);

            // Each button gets its touch listener only when the movie contains that child.
            if (mc_controls.GetChildByName<ButtonBase>("Switch_Btn") != null)
                mc_controls.GetChildByName<ButtonBase>("Switch_Btn").AddEventListener(TouchEvent.TOUCH_END, SwitchTouchEndHandler);

            // The tutorial button opens the power-up help page through HelpBtnTouchEndHandler.
            if (mc_controls.GetChildByName<ButtonBase>("Tutorial_Btn") != null)
                mc_controls.GetChildByName<ButtonBase>("Tutorial_Btn").AddEventListener(TouchEvent.TOUCH_END, HelpBtnTouchEndHandler);
        }

        /// <summary>
        /// Stops the star tween and removes any particle clones before the base menu tears down. It
        /// also drops the list listeners.
        /// </summary>
        protected override void Destroy()
        {
            // Removes star particles before teardown.
            KillStarAnimation();
            // Leaves the skill label hidden for the next time the menu opens.
            tf_skillLevelUp.Visible = false;
            // Detaches list handlers before teardown.
            UnregisterFocusedListeners();

            base.Destroy();
        }

        /// <summary>
        /// Disables all three buttons until OnFocusIn enables them again, then subscribes the list
        /// events. UnregisterFocusedListeners removes the same handlers with -=, so the two lists
        /// must stay in step or handlers would fire twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
            mc_controls.GetChildByName<ButtonBase>("Switch_Btn").SetEnabled(false);
            mc_controls.GetChildByName<ButtonBase>("Tutorial_Btn").SetEnabled(false);
            
            // Materials rows are filled and tapped through these handlers.
            mc_controls.GetChildByName<ListBase>("Materials_LV").ItemData += MaterialsItemDataHandler;
            mc_controls.GetChildByName<ListBase>("Materials_LV").ItemTap += MaterialsItemTouchEndHandler;
            mc_controls.GetChildByName<ListBase>("Stats_LV").ItemData += StatsItemDataHandler;
            // Champions_LV has five events. Its count event controls the blocker and the buttons.
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemData += ChampionsItemDataHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemTap += ChampionsItemTapHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemSelect += ChampionsItemSelectionHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemDeselect += ChampionsItemDeselectionHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemCountSet += ChampionsItemCountSetHandler;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners handler for handler. Buttons are left untouched because
        /// their listeners are added once in Init.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            mc_controls.GetChildByName<ListBase>("Materials_LV").ItemData -= MaterialsItemDataHandler;
            mc_controls.GetChildByName<ListBase>("Materials_LV").ItemTap -= MaterialsItemTouchEndHandler;
            mc_controls.GetChildByName<ListBase>("Stats_LV").ItemData -= StatsItemDataHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemData -= ChampionsItemDataHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemTap -= ChampionsItemTapHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemSelect -= ChampionsItemSelectionHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemDeselect -= ChampionsItemDeselectionHandler;
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemCountSet -= ChampionsItemCountSetHandler;
        }

        /// <summary>
        /// Does nothing unless the parameter is a PowerUpParams. The mode and materials are written
        /// straight to their fields, and the selected champion goes through its setter, so that
        /// refresh already sees the new mode.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Any other parameter type leaves the menu's state unchanged.
            if (e.Param is PowerUpParams)
            {
                PowerUpParams param = (PowerUpParams)e.Param;
                // Written to the field directly, so SetActiveMode is not called and the mode
                // panels are not re-laid out here.
                _activeMode = param.activeMode;
                // Assigned without a refresh. The SelectedChampion refresh just below picks it up.
                _materialIndexes = param.materialIds;
              
                // Assigning through the property runs RefreshData(false) and both checks.
                if (param.experienceSourceChampion != null)
                {
                    // The source champion becomes the selected champion.
                    SelectedChampion = param.experienceSourceChampion;
                }
                else
                {
                    // A null source leaves no selection.
                    SelectedChampion = null;
                }

                // Set after the selection refresh, so that refresh still used the previous stat
                // list. The full RefreshData below uses this one.
                _showStats = param.showStats;

                // The next-panel mode only swaps the preview champion and returns. The champion
                // list, the counts and the blocker keep their previous state.
                if (param.mode == Game.PowerUpParams.InitializationMode.INIT_NEXT_PANEL)
                {
                    // Preview set through its setter, so it refreshes.
                    PreviewChampion = param.targetChampion;
                    return;
                }

                // Sorts by id in place, on the caller's list.
                if (param.champions.Count > 0)
                    param.champions.Sort(ChampionVO.CompareById);

                // Champions is the same list object as param.champions, so the insert below also
                // adds null to the caller's list.
                Champions = param.champions;
                // Row 0 is the null "no champion" row. The row handler shows it in material mode,
                // and selecting it opens the no-new-champions alert.
                Champions.Insert(0, null);

                // Full refresh now that the mode, materials and stats are all set.
                RefreshData();
                // Both checks run again after the full refresh.
                CheckSkillsForPowerUp();
                CheckSkillsForEvolution();
                // The blocker covers the screen, stretched to twice the stage height, until
                // ChampionsItemCountSetHandler sees a non-empty list.
                mc_controls.GetChildByName<Sprite>("mc_blocker").Visible = true;
                mc_controls.GetChildByName<Sprite>("mc_blocker").Height = 2 * Stage.StageHeight;
                // Setting the count fires ItemCountSet, which hides the blocker again when the
                // count is above zero. With the null row the count is at least 1.
                mc_controls.GetChildByName<ListBase>("Champions_LV").ItemCount = Champions.Count;
            }
        }

        /// <summary>
        /// Clears leftover star tweens, refreshes fully, opens the list, scrolls to the selected
        /// champion, and only then enables the buttons that RegisterFocusedListeners disabled.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            // ClearArrowTweens needs a non-null list, hence the guard.
            if (list_arrowTweens != null)
            {
                ClearArrowTweens();
            }

            // The base focus step runs before the refresh.
            base.OnFocusIn(sender, e);

            // Full refresh with refreshAllList true resets the experience bar from the selected
            // champion.
            RefreshData(true);
            CheckSkillsForPowerUp();
            CheckSkillsForEvolution();
            // Unlike OnPush, focus drops the blocker at once.
            mc_controls.GetChildByName<Sprite>("mc_blocker").Visible = false;

            // Relies on Champions having been set by a full OnPush; the next-panel push does not
            // set it.
            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemCount = Champions.Count;

            // The match is by reference, so a champion object replaced in the collection will not
            // match. With no selection, null equals row 0's null and the list scrolls to the top.
            for (int i = 0; i < Champions.Count; i++)
            {
                if (Champions[i] == this._selectedChampion)
                {
                    // index copies i so the closure keeps the matched row.
                    int index = i;
                    // The scroll runs from a tween callback rather than directly.
                    TweenMax.To(0f, (tween, value) => mc_controls.GetChildByName<ListBase>("Champions_LV").ScrollToItemAt(index), value => { });
                    break;
                }
            }

            // Buttons are re-enabled last, after the refresh and checks.
            mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(true);
            mc_controls.GetChildByName<ButtonBase>("Switch_Btn").SetEnabled(true);
            mc_controls.GetChildByName<ButtonBase>("Tutorial_Btn").SetEnabled(true);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Routes the action button by mode. Both routes end in a confirmation alert or a notice.
        /// </summary>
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

        /// <summary>
        /// Toggles the mode. Evolution is reachable only when CanEvolve(_selectedChampion) holds,
        /// while going back to power up always passes. The notice branch is therefore only reached
        /// from power up mode, where it shows the POWERUP_EVOLUTION_NOTIFICATION text.
        /// </summary>
        private void SwitchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Flips between the two modes.
            PowerUpModes newMode = (this._activeMode == PowerUpModes.POWERUP) ? PowerUpModes.EVOLUTION : PowerUpModes.POWERUP;

            // Only switch if target mode is available
            if (CanEvolve(_selectedChampion) || newMode == PowerUpModes.POWERUP)
            {
                // SetActiveMode re-lays out the panels and refreshes.
                SetActiveMode(newMode);
            }
            // Otherwise show notification instead
            else
            {
                // The text key is picked from the current mode.
                string notification = LocalizationManager.GetString(_activeMode == PowerUpModes.POWERUP ? "POWERUP_EVOLUTION_NOTIFICATION" : "POWERUP_PLUS_NOTIFICATION");

                // The notification shows on the root's banner (the HUD's message) a few seconds.
                SetNotification(notification, 3f, true);
            }
        }

        /// <summary>
        /// Fills one Materials_LV row. In power up, row i shows _materialIndexes[i]. In evolution,
        /// row 0 shows the selected champion and row i shows Fodders[i - 1]; rows past the fodders
        /// become empty slots. Example: with two fodders, rows 1 and 2 show Fodders[0] and
        /// Fodders[1], and row 3 gets Type -1.
        /// </summary>
        private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            MaterialListItem item = e.DisplayItem as MaterialListItem;

            // Power up rows index _materialIndexes directly, so the list count must not exceed its
            // Count; RefreshData sets exactly that count.
            if (_activeMode == PowerUpModes.POWERUP)
            {
                int index = e.ItemIndex;

                // Material type id for this row.
                item.Type = _materialIndexes[index];
                item.IsPreview = false;
                item.ShowRequirement = false;

                RefreshTexts();
            }
            else
            {
                // Evolution rows reuse the same item type; the alias makes item and eItem the same
                // object.
                EvolutionChampionItem eItem = item;
                // Each row is cleared first so no earlier champion stays on it.
                eItem.ClearChampion();

                // Row 0 is the evolving champion only while a champion is selected.
                if (e.ItemIndex == 0 && _selectedChampion != null)
                {
                    eItem.Champion = _selectedChampion;
                    eItem.IsChampion = true;
                    eItem.HasMaterial = true;
                    eItem.Progress = 0;
                    eItem.IsFake = false;
                    // The count is hidden on the champion row.
                    eItem.HideCount();

                    RefreshTexts();
                }
                else
                {
                    // The test uses <, so row Length is still a fodder row: with Length 2, row 2
                    // reads Fodders[1].
                    if (DefenseLoadout == null || DefenseLoadout.Fodders.Length < e.ItemIndex)
                    {
                        // Type -1 with no material marks an empty slot. The early return skips
                        // HideBurn.
                        eItem.Type = -1;
                        eItem.IsChampion = false;
                        eItem.HasMaterial = false;

                        RefreshTexts();

                        return;
                    }

                    // Row i maps to fodder i - 1, because row 0 belongs to the champion.
                    int fodderId = DefenseLoadout.Fodders[e.ItemIndex - 1];

                    // Fodder id shown as a material type.
                    eItem.Type = fodderId;
                    eItem.IsChampion = false;
                    eItem.HasMaterial = true;
                    eItem.IsFake = false;
                    eItem.Progress = 0;

                    RefreshTexts();
                }
            }

            // Every row except an empty evolution slot has its burn marker hidden.
            item.HideBurn();

            RefreshTexts();
        }

        /// <summary>
        /// Only acts in evolution mode. Tapping row 0 can show the loadout's champion; tapping a
        /// fodder row shows that fodder as a champion and, if the selected champion is among the
        /// fodders, re-selects it.
        /// </summary>
        private void MaterialsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            if (this._activeMode == PowerUpModes.POWERUP)
                return;

            EvolutionChampionItem eItem = e.DisplayItem as EvolutionChampionItem;

            // Row 0 taps only matter while a champion is selected.
            if (e.ItemIndex == 0 && _selectedChampion != null)
            {
                // Evolving champion
                if (eItem.IsChampion && eItem.HasMaterial)
                    return;

                // Without a loadout, a row 0 tap does nothing.
                if (DefenseLoadout != null)
                {
                    // Not only champion added to Defense Team, switch is not needed
                    if (DefenseLoadout.ChampionId == 0 && DefenseLoadout.Fodders.Length == 0
                        || DefenseLoadout.ChampionId > 0)
                        return;

                    // The row shows the loadout's champion, looked up by id in the player's
                    // collection.
                    eItem.Champion = PlayerProfileBridge.Instance.GetChampionFromCollectionByID(DefenseLoadout.ChampionId);
                    eItem.IsChampion = true;
                    eItem.HasMaterial = true;
                    eItem.Progress = 0;
                    eItem.IsFake = false;
                    eItem.HideBurn();
                    eItem.HideCount();

                    RefreshTexts();
                }
            }
            else
            {
                // Fodder rows need a loadout with at least one fodder.
                if (DefenseLoadout == null || DefenseLoadout.Fodders.Length == 0)
                    return;

                // Already burned material
                if (eItem.HasMaterial || eItem.IsFake)
                    return;

                // Cuts Fodders at the first zero id and writes the shorter array back to the
                // shared loadout. The loop stops before the last element: {5, 0, 7} becomes {5},
                // while {5, 7, 0} keeps its trailing zero.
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

                // Finds the selected champion's UniqueID among the trimmed fodders.
                for (int i = 0; i < DefenseLoadout.Fodders.Length; ++i)
                {
                    if (DefenseLoadout.Fodders[i] == _selectedChampion.UniqueID)
                    {
                        dfContainsChampion = true;
                        championIndex = i;
                        break;
                    }
                }

                // The tapped row shows fodder e.ItemIndex - 1 as a champion with no material.
                eItem.Champion = PlayerProfileBridge.Instance.GetChampionFromCollectionByID(DefenseLoadout.Fodders[e.ItemIndex - 1]);
                eItem.IsChampion = true;
                eItem.HasMaterial = false;
                eItem.Progress = 0;
                eItem.IsFake = false;
                eItem.HideBurn();
                eItem.HideCount();

                // A match re-selects that fodder as a fresh collection object. The setter
                // refreshes, and Champions_LV scrolls to the tapped row's fodder position.
                if (dfContainsChampion == true)
                {
                    // The setter re-runs the refresh and both checks.
                    SelectedChampion = PlayerProfileBridge.Instance.GetChampionFromCollectionByID(DefenseLoadout.Fodders[championIndex]);
                    mc_controls.GetChildByName<ListBase>("Champions_LV").ScrollToItemAt(e.ItemIndex - 1);
                }

                RefreshTexts();
            }
        }

        /// <summary>
        /// Power up: row 0 shows the selected champion's current values and later rows show the
        /// preview champion; the row after the stats' rows, there while _additionalStats is set,
        /// shows the first additional stat. Evolution: each row shows the evolution result for
        /// _showStats[index].
        /// </summary>
        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Both modes fill the same item type.
            PowerUpStatItem item = e.DisplayItem as PowerUpStatItem;
            int index = e.ItemIndex;
            PowerUpStat stat = null;

            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Example: with _showStats {Attack, Defense}, power up has 3 rows (4 with
                // additional stats). Row 0 shows the selected champion's Attack, rows 1 and 2 show
                // the preview's Attack and Defense, and row 3 shows _additionalStats[0].
                ChampionVO champion = (index == 0) ? _selectedChampion : _previewChampion;
                // Row 0 comes before the stats' rows, so row i shows stat i - 1.
                if (index <= _showStats.Count)
                    stat = PowerUpStat.NoChange(champion, _showStats[index == 0 ? 0 : index - 1]);

                // The row after the stats' rows, at _showStats.Count + 1, shows the first
                // additional stat.
                if (_additionalStats != null && index == _showStats.Count + 1)
                {
                    // At this row the index always works out to 0.
                    stat = _additionalStats[index - _showStats.Count - 1];
                }

            }
            else
            {
                // Evolution rows map one to one onto _showStats; RefreshData sets the count to its
                // Count.
                stat = PowerUpStat.EvolutionResult(_selectedChampion, _showStats[index]);
            }

            // The selected champion is passed as the second argument.
            item.SetData(stat, _selectedChampion);
            // Only power-up row 0 with no additional stats is drawn as a non-preview row; every
            // other row is a preview.
            item.IsPreview = (index != 0 || _activeMode == PowerUpModes.EVOLUTION || (_additionalStats != null && _additionalStats.Count > 0));
        }

        /// <summary>
        /// Fills a Champions_LV row from Champions[e.ItemIndex]. The null row keeps its Selected
        /// state untouched and is never marked as in defense.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionSelectorItem item = e.DisplayItem as ChampionSelectorItem;
            ChampionVO champion = Champions[e.ItemIndex];

            // Champion is null for Power Up, so we want to show the matrial mode
            item.Champion = champion;
            if (champion != null)
                item.Selected = (_selectedChampion == champion) || (_previewChampion == champion);

            // The row mode follows the menu's active mode.
            item.Mode = _activeMode == PowerUpModes.POWERUP ? ChampionSelectorItem.ItemMode.POWERUP : ChampionSelectorItem.ItemMode.EVOLUTION;

            // InDefense is only written while a loadout exists. It is true when the champion's
            // UniqueID appears in Fodders.
            if (DefenseLoadout != null)
            {
                if (champion != null)
                    item.InDefense = Array.IndexOf(DefenseLoadout.Fodders, champion.UniqueID) != -1;
                else
                    item.InDefense = false;
            }
        }

        /// <summary>
        /// A running tutorial aimed at Champions_LV takes the tap and gets a UI event. Evolution
        /// mode swallows taps. The tutorial text hook is sent on every tap. Only an unhandled tap
        /// on a real champion opens the preview.
        /// </summary>
        private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            bool handled = false;
            // A tutorial running that targets the champion list takes the tap.
            if (TutorialBridgeRef != null && TutorialBridgeRef.IsTutorialRunning)
            {
                if (TutorialBridgeRef.GetActiveTargetId().Contains("Champions_LV"))
                {
                    handled = true;
                    // The tutorial receives the tap as its UI event.
                    TutorialBridgeRef.DispatchAction("tutorial_ui_event_occur");
                }
            }

            // Do not allow opening Champion Detail in Evolution mode
            if (!handled && _activeMode == PowerUpModes.EVOLUTION)
            {
                handled = true;
            }
            // Sent whether or not the tap was handled.
            TutorialBridgeRef?.DispatchAction("hook_remove_tutorial_text");

            if (!handled)
            {
                // Unhandled taps open a preview.
                var item = e.DisplayItem as ChampionSelectorItem;

                // Open Champion Details pop up
                if (item.Champion == null)
                    return;

                // The champion's details are its preview pop-up.
                Root.PopUpStack.Push(Type.GetType("UserInterface.Menus.Inventory.ChampionPreview"), item.Champion);
            }
        }

        /// <summary>
        /// Only acts while Champions_LV is in MultipleSelect. Selecting a real champion below max
        /// level opens a confirmation if the profile holds enough currency, or the out-of-stock
        /// alert otherwise. Selecting the null row opens the no-new-champions alert. A max-level
        /// champion gets no response. Single-select power up only sets the preview champion.
        /// </summary>
        private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e)
        {
            if (mc_controls.GetChildByName<ListBase>("Champions_LV").MultipleSelect == true)
            {
                if (_activeMode == PowerUpModes.EVOLUTION)
                {
                    // Row index maps straight into Champions, so row 0 gives null.
                    ChampionVO newChampion = Champions[e.ItemIndex];

                    // Champions already at LevelMax are skipped silently.
                    if (newChampion != null && newChampion.Level < newChampion.LevelMax)
                    {
                        // Depending on currency available, show the confirmation or prompt warning
                        var currency = _inventoryBridge.GetEvolveParams(_selectedChampion)[0];

                        // Enough means an owned amount equal to or above the evolve cost.
                        if (Root.Profile.GetCurrencyAmount(currency.Type) >= currency.Amount)
                        {
                            // Show evolution popup
                            // (the root's alert asks to confirm the two champions' evolution)
                            var contentParams = new PopUpArgs();
                            contentParams.TitleStrID = LocalizationManager.GetString("POWERUP_EVOLUTION_CONFIRMATION_TITLE");
                            contentParams.MessageStrID = string.Format(LocalizationManager.GetString("POWERUP_EVOLUTION_CONFIRMATION"), _selectedChampion.ChampionName, newChampion.ChampionName, currency.Amount);
                            contentParams.ShowCancelButton = true;
                            // Both modes confirm through PowerUpConfirmationHandler, which
                            // branches on _activeMode.
                            contentParams.Callback = PowerUpConfirmationHandler;

                            GenericAlert.Instance.Alert(contentParams);
                        }
                        else
                        {
                            // Not enough currency opens the out-of-stock alert.
                            ShowNotEnoughCurrencyPopUp(currency.Type, currency.Amount);
                        }
                    }
                    else if (newChampion == null)
                    {
                        // ItemsCount below 2 means only the null row exists, so the wording for no
                        // selectable champions is used.
                        var alertParams = new PopUpArgs();
                        alertParams.TitleStrID = LocalizationManager.GetString("POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_TITLE");
                        alertParams.MessageStrID = LocalizationManager.GetString(
                            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemsCount < 2
                                ? "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION_NO_SELECTED"
                                : "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION");
                        alertParams.ConfirmLabelID = LocalizationManager.GetString("GLOBAL_OK");
                        GenericAlert.Instance.Alert(alertParams);
                    }
                }
                else
                {
                    // Power up multi-select follows the same shape as the evolution branch.
                    ChampionVO newChampion = Champions[e.ItemIndex];

                    if (newChampion != null && newChampion.Level < newChampion.LevelMax)
                    {
                        // Depending on currency available, show the confirmation or prompt warning
                        var currency = _inventoryBridge.GetPowerUpParams(_selectedChampion).First(param => param.Amount >= 0);

                        // The same comparison as in evolution.
                        if (Root.Profile.GetCurrencyAmount(currency.Type) >= currency.Amount)
                        {
                            // Show power up confirmation popup (the root's alert asks to confirm the
                            // material and the cost)
                            GenericAlert.Instance.Alert(
                                new PopUpArgs()
                                {
                                    TitleStrID = LocalizationManager.GetString("POWERUP_CONFIRMATION_TITLE"),
                                    MessageStrID = string.Format(LocalizationManager.GetString("POWERUP_CONFIRMATION_DESCRIPTION"), newChampion.ChampionName, _inventoryBridge.GetPowerUpParams(_selectedChampion).First(param => param.Amount >= 0).Amount),
                                    ShowCancelButton = true,
                                    Callback = PowerUpConfirmationHandler
                                });   
                        }
                        else
                        {
                            // Not enough currency opens the same out-of-stock alert.
                            ShowNotEnoughCurrencyPopUp(currency.Type, currency.Amount);
                        }
                    }
                    else if (newChampion == null)
                    {
                        // Same alert as the evolution null row.
                        var alertParams = new PopUpArgs();
                        alertParams.TitleStrID = LocalizationManager.GetString("POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_TITLE");
                        alertParams.MessageStrID = LocalizationManager.GetString(
                            mc_controls.GetChildByName<ListBase>("Champions_LV").ItemsCount < 2
                                ? "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION_NO_SELECTED"
                                : "POWERUP_EVOLUTION_NO_NEW_CHAMPIONS_DESCRIPTION");
                        alertParams.ConfirmLabelID = LocalizationManager.GetString("GLOBAL_OK");
                        GenericAlert.Instance.Alert(alertParams);
                    }
                }
            }
            else
            {
                // In single select, the tapped row's data becomes the preview; evolution ignores
                // it.
                if (_activeMode == PowerUpModes.POWERUP)
                    PreviewChampion = (ChampionVO)e.Data;
            }
        }

        /// <summary>
        /// Clears the preview in power up only; the setter refreshes.
        /// </summary>
        private void ChampionsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            if (_activeMode == PowerUpModes.POWERUP)
                PreviewChampion = null;
        }

        /// <summary>
        /// Runs whenever Champions_LV's count is set. A non-empty list lifts the blocker and
        /// enables Switch and Tutorial; an empty one covers the screen and disables them.
        /// Action_Btn is left to the checks.
        /// </summary>
        private void ChampionsItemCountSetHandler(object sender, System.EventArgs e)
        {
            if (mc_controls.GetChildByName<ListBase>("Champions_LV").ItemsCount > 0)
            {
                mc_controls.GetChildByName<Sprite>("mc_blocker").Visible = false;
                mc_controls.GetChildByName<ButtonBase>("Switch_Btn").SetEnabled(true);
                mc_controls.GetChildByName<ButtonBase>("Tutorial_Btn").SetEnabled(true);
            }
            else
            {
                mc_controls.GetChildByName<Sprite>("mc_blocker").Visible = true;
                // The blocker is stretched to twice the stage height again.
                mc_controls.GetChildByName<Sprite>("mc_blocker").Height = 2 * Stage.StageHeight;
                mc_controls.GetChildByName<ButtonBase>("Switch_Btn").SetEnabled(false);
                mc_controls.GetChildByName<ButtonBase>("Tutorial_Btn").SetEnabled(false);
            }
        }

        /// <summary>
        /// Disables the tapped button, found by the sender's name, so the help cannot be opened
        /// twice. OnFocusIn enables it again when the menu regains focus.
        /// </summary>
        private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            mc_controls.GetChildByName<ButtonBase>(((DisplayObject)sender).Name).SetEnabled(false);
            Open_Help_Document();
        }

        /// <summary>
        /// Opens the help the menu was made with: its power-up page, on the pop-up stack.
        /// </summary>
        private void Open_Help_Document()
        {
            // Opens the power-up help group.
            Root.PopUpStack.Push(typeof(Help.Help), new HelpParams { Group = HelpGroups.PowerUp });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Callers must check for null first, as both callers do. Killed tweens never reach the
        /// completion step that removes their particle clones, which is why KillStarAnimation also
        /// sweeps the holder.
        /// </summary>
        private void ClearArrowTweens()
        {
            for (int i = 0; i < list_arrowTweens.Count; i++)
                list_arrowTweens[i].Kill();

            // Clears the list and then nulls it, so the next spawn creates a fresh list.
            list_arrowTweens.Clear();
            list_arrowTweens = null;
        }

        /// <summary>
        /// Resets the shared visuals, then lays out the active mode. Evolution also runs a full
        /// refresh here and puts the loadout's champion into materials row 0. SetActiveMode
        /// refreshes once more after this returns.
        /// </summary>
        private void RefreshModeDisplay()
        {
            // Shared visuals are reset before either mode's layout.
            tf_evolutionMaxed.Visible = false;
            cmp_previewExperience.AssetFill.Alpha = 0;
            mc_expGlow.Visible = false;
            mc_arrowHolder.Visible = false;
            cmp_experience.IsAnimated = false;
            mc_controls.GetChildByName<ListBase>("Materials_LB").SelectedItemMode = ListBase.ItemStateMode.ALWAYS_PRESS;
            // Power up gets its own panel and a live experience bar.
            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Visibility
                mc_powerUp.Visible = true;
                mc_evolution.Visible = false;
                // The arrow holder is shown in power up mode.
                mc_arrowHolder.Visible = true;

                // Texts
                tf_explanation.Text = LocalizationManager.GetString("POWERUP_TUTORIAL_TEXT_POWERUP");
                // The skill level-up label stays hidden in power up mode.
                tf_skillLevelUp.Visible = false;

                // List & Progress Bar
                cmp_experience.IsAnimated = true;
                // Sized straight from the material ids.
                mc_controls.GetChildByName<ListBase>("Materials_LV").ItemCount = _materialIndexes.Count;
            }
            else
            {
                // Visibility
                mc_powerUp.Visible = false;
                // Evolution swaps in its own panel.
                mc_evolution.Visible = true;

                // Texts
                tf_explanation.Text = LocalizationManager.GetString("POWERUP_TUTORIAL_TEXT_EVOLUTION");

                // List
                mc_controls.GetChildByName<ListBase>("Materials_LV").UnlockedContent = 2;

                // So the Player doesnt get confused
                cmp_experience.SetLimitsAndValue(0, 1, 0);
                // The bar is emptied, from 0 to 1 at value 0, while evolution is shown.
                mc_controls.GetChildByName<ListBase>("Materials_LB").SelectedItemMode = ListBase.ItemStateMode.ALWAYS_IDLE;

                // RefreshData overwrites the unlocked count with RefreshChampionWithMaterials.
                RefreshData();

                // Replace defense entry with current champion
                if (DefenseLoadout != null)
                {
                    // Runs after that refresh, so the loadout champion replaces the row the
                    // refresh left.
                    EvolutionChampionItem item = mc_controls.GetChildByName<ListBase>("Materials_LV").GetItem(0) as EvolutionChampionItem;
                    item.Champion = PlayerProfileBridge.Instance.GetChampionFromCollectionByID(DefenseLoadout.ChampionId);
                    item.IsChampion = true;
                    item.HasMaterial = true;
                    item.Progress = 0;
                    item.IsFake = false;
                }

            }

            // Both modes start the materials list at its first row.
            mc_controls.GetChildByName<ListBase>("Materials_LV").ScrollToItemAt(0);
            RefreshTexts();
        }

        /// <summary>
        /// Rebuilds list counts and bars for the active mode. Power up zeroes both list counts,
        /// optionally resets the experience bar, restores the materials count only on partial
        /// refreshes, and redraws the preview. Evolution sets the unlocked rows and re-runs its
        /// check. Both modes then run the power-up check and set the stats count.
        /// </summary>
        private void RefreshData(bool refreshAllList = true )
        {
            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Power Up mode
                cmp_previewExperience.IsAnimated = false;
                cmp_experience.IsAnimated = true;
                // Selection is cleared on both lists.
                mc_controls.GetChildByName<ListBase>("Materials_LV").SelectedIndex = -1;
                mc_controls.GetChildByName<ListBase>("Stats_LB").SelectedIndex = -1;

                // Set ListView counts to zero, empty lists
                mc_controls.GetChildByName<ListBase>("Materials_LV").ItemCount = 0;
                mc_controls.GetChildByName<ListBase>("Stats_LV").ItemCount = 0;

                // Limits run from 0 to LevelMax, with XP as the value; this is skipped on partial
                // refreshes and when nothing is selected.
                if (_selectedChampion != null && refreshAllList)
                {
                    cmp_experience.SetLimitsAndValue(0, _selectedChampion.LevelMax, _selectedChampion.XP);
                    cmp_experience.Progress = _selectedChampion.XP;
                }
                
                // A full refresh leaves the materials list at zero in power up mode; only partial
                // refreshes restore it.
                if (refreshAllList == false)
                    mc_controls.GetChildByName<ListBase>("Materials_LV").ItemCount = _materialIndexes.Count;
                

                // If a preview champion is set, preview its exp bar at level - 1
                if (_previewChampion != null)
                {
                    // A preview champion at level 1 or below gets an empty 0-to-1 bar. Otherwise
                    // the bar starts at the experience for the previous level: level 5 uses the XP
                    // for reaching level 4.
                    if (_previewChampion.Level - 1 <= 0)
                        cmp_previewExperience.SetLimitsAndValue(0, 1, 0);
                    else
                        cmp_previewExperience.SetLimitsAndValue(0, _previewChampion.LevelMax, _previewChampion.XpWhenLevelReached(_previewChampion.Level - 1));

                    if (_additionalStats != null && _additionalStats.Count > 0)
                    {
                        // In multi-select the additional stats are not passed, and null goes in
                        // their place.
                        float previewValue = _previewChampion.XpWhenLevelReached(_previewChampion.Level, mc_controls.GetChildByName<ListBase>("Materials_LV").MultipleSelect ? null : _additionalStats.ToArray());

                        cmp_previewExperience.Progress = previewValue;

                        // The previous preview tween is killed so only one runs.
                        if (tween_expPreview != null)
                            tween_expPreview.Kill();

                        if (mc_controls.GetChildByName<ListBase>("Materials_LV").MultipleSelect == true)
                        {
                            // Multi-select starts a 0.25 tween on the preview bar that calls
                            // PlayStarAnimation.
                            tween_expPreview = TweenMax.To(cmp_previewExperience, 0.25, null, new TweenDelegate(PlayStarAnimation));
                        }
                    }
                    else
                    {
                        // Without additional stats, the preview bar is shown full.
                        cmp_previewExperience.Progress = cmp_previewExperience.MaxProgress;
                    }
                }
            }
            else
            {
                // Evolution mode
                mc_controls.GetChildByName<ListBase>("Materials_LV").UnlockedContent = RefreshChampionWithMaterials();
                // Reassigns the unchanged count so its setter runs again with the new unlocked
                // content.
                mc_controls.GetChildByName<ListBase>("Materials_LV").ItemCount = mc_controls.GetChildByName<ListBase>("Materials_LV").ItemCount;
                // Materials selection is cleared in evolution mode.
                mc_controls.GetChildByName<ListBase>("Materials_LV").SelectedIndex = -1;

                // Evolution runs its own check inside this branch.
                CheckSkillsForEvolution();
            }

            // Runs in both modes. Outside power up it disables Action_Btn and shows the
            // explanation.
            CheckSkillsForPowerUp();

            if (_activeMode == PowerUpModes.POWERUP)
            {
                // Refresh stats list whether it's visible or not
                mc_controls.GetChildByName<ListBase>("Stats_LV").ItemCount = _additionalStats != null ? _showStats.Count + 2 : _showStats.Count + 1;
                cmp_experience.UseMask = true;
            }
            else
            {
                // Evolution uses one row per stat type, with no mask.
                mc_controls.GetChildByName<ListBase>("Stats_LV").ItemCount = _showStats.Count;
                cmp_experience.UseMask = false;
            }
        }

        /// <summary>
        /// Spawns 15 star particles spread over the middle half of the arrow holder, each rising on
        /// its own tween. It only runs with a selected champion and at least one additional stat,
        /// and it reads _additionalStats.Count, so that list must be non-null.
        /// </summary>
        private void PlayStarAnimation(ITween t = null, object p = null)
        {
            if (_selectedChampion != null && _additionalStats.Count > 0)
            {
                mc_expGlow.Visible = true;
                mc_arrowHolder.Visible = true;

                // Old particle tweens are cleared before new ones start.
                if (list_arrowTweens != null)
                {
                    ClearArrowTweens();
                }

                // The first particle reuses this sprite itself; the others are clones of it.
                Sprite starBuffer = mc_controls.GetChildByName<Sprite>("empty_holder");

                // A previous star tween is stopped and its clones removed.
                if (tween_star != null)
                    KillStarAnimation();

                // Default parameters
                int particleCount = 15;
                float yOffset = -20.0f;
                float yOffsetMax = 30.0f;

                Sprite holder = mc_arrowHolder.GetChildByName<Sprite>("items_holder");
                // The holder is placed before its width is read.
                holder.X = 2;
                holder.Visible = true;

                // Calculated parameters

                float holderWidth = holder.Width;
                
                // Example: a holder 200 wide at X 2 gives xMin -48 and xMax 52. The 14 gaps
                // between 15 particles are then about 7.14 apart.
                float xMin = holder.X - holderWidth * 0.25f;
                float xMax = holder.X + holderWidth * 0.25f;
                float xOffset = (xMax - xMin) / (particleCount - 1);

                // Make star holder quarter-size
                starBuffer.ScaleX = 0.25f;
                starBuffer.ScaleY = 0.25f;

                // Foreach star, show it and play the tween

                tween_star = TweenMax.To(0, 1.2, null, delegate(ITween starTween, object starParam)
                {
                    // All particles are placed in one pass inside the star tween's callback.
                    for (int i = 0; i < particleCount; ++i)
                    {
                        // Particle 0 is the template itself, so it is never disposed.
                        Sprite particleHolder = i == 0
                               ? starBuffer
                               : starBuffer.Clone();

                        particleHolder.X = xMin + i * xOffset;
                        particleHolder.Y = holder.Y + yOffset;
                        // Start scale is a random value from 0.05 to 0.2.
                        particleHolder.ScaleX = MathUtil.Random(5f, 20f) / 100f;
                        particleHolder.ScaleY = MathUtil.Random(5f, 20f) / 100f;
                        particleHolder.Visible = true;
                       
                        // Clones go in at the VFX's child index, so they sit just below the arrow
                        // VFX.
                        if (i != 0)
                            mc_arrowHolder.AddChildAt(particleHolder, mc_arrowHolder.GetChildIndex(mc_arrowVfx));

                        // Each particle gets its own tween; the last argument is a random value
                        // from 1.05 to 1.45.
                        TweenMax tween = TweenMax.To(yOffset, yOffsetMax, null, delegate(ITween tween_, object param)
                        {
                            float progress = ((TweenMax)tween_).Ratio;
                            float periodProgress = DataUtils.SinPeriodStep(10, progress);
                            float scaleProgress = DataUtils.SinPeriodStep(0.5f, progress);

                            // Alpha stays at 1 until ratio 0.95, then runs from 2 at 0.95 down to
                            // 0 at ratio 1.
                            particleHolder.Alpha = progress < 0.95f ? 1 : 40f - 40.0f * progress;
                            // Scale falls from 0.2 at ratio 0 to 0.1 at ratio 1.
                            particleHolder.ScaleX = 0.2f - 0.05f * (progress * 2);
                            particleHolder.ScaleY = 0.2f - 0.05f * (progress * 2);
                            // The particle moves from holder.Y - 20 to holder.Y + 30.
                            particleHolder.Y = holder.Y + yOffset + (yOffsetMax - yOffset) * progress;
                            // The particle wobbles sideways only while within a tenth of the
                            // holder width of holder.X horizontally.
                            particleHolder.X += MathUtil.PointDistanceFromPoint(new Point(particleHolder.X, 0), new Point(holder.X, 0)) > holderWidth / 10 ? 0 : periodProgress * DataUtils.Pow(particleHolder.ScaleX, 2);

                            // On completion, clones remove and dispose themselves. The template
                            // stays in place.
                            if (progress >= 1)
                            {
                                if (particleHolder != starBuffer)
                                {
                                    particleHolder.RemoveFromParent();
                                    particleHolder.Dispose();
                                }
                            }
                        }, MathUtil.Random(30, 70) / 100.0f + 0.75f);

                        // The list is created on first use.
                        if (list_arrowTweens == null)
                            list_arrowTweens = new List<TweenMax>();

                            list_arrowTweens.Add(tween);
                    }
                }, 0.125f);
            }
        }

        /// <summary>
        /// Stops the star tween if it is still running, removes every MovieClip child of the arrow
        /// holder except the template, and kills any particle tweens left.
        /// </summary>
        private void KillStarAnimation()
        {
            if (tween_star != null)
            {
                // A completed star tween is not killed again.
                if (!tween_star.IsComplete)
                    tween_star.Kill();

                tween_star = null;
            }

            // The removal loop below needs this template; if it is missing, nothing is removed.
            Sprite starBuffer = mc_controls.GetChildByName<Sprite>("empty_holder");

            // Walks backwards so each removal leaves the indexes still to visit unchanged.
            for (int i = mc_arrowHolder.NumChildren - 1; i >= 0; i--)
            {
                if (mc_arrowHolder.GetChildAt(i) is MovieClip && starBuffer != null && mc_arrowHolder.GetChildAt(i) != starBuffer)
                {
                    DisplayObject child = mc_arrowHolder.GetChildAt(i);
                    child.RemoveFromParent();
                    child.Dispose();
                }
            }


            if (list_arrowTweens != null && list_arrowTweens.Count > 0) // If the particles are still on-screen, they won't ever remove themselves if their tween die
                ClearArrowTweens();
        }

        /// <summary>
        /// Enables Action_Btn only in power up, with a selected champion and non-empty additional
        /// stats. Below max level every stat needs a non-null, non-zero skillID. At max level only
        /// the first stat is checked. Example: skillIDs 3 and 0 on a champion below max disable the
        /// button. tf_explanation is visible exactly when the button is disabled.
        /// </summary>
        private void CheckSkillsForPowerUp()
        {
            if (_activeMode != PowerUpModes.POWERUP
                || this._selectedChampion == null)
            {
                // Evolution mode and no selection both land here.
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                this.tf_explanation.Visible = true;
                return;
            }

            if (_additionalStats != null && _additionalStats.Count > 0)
            {
                bool hasIncreasedLvl = true;

                foreach (PowerUpStat stat in _additionalStats)
                {
                    // The level test sits inside the loop but always decides on the first stat.
                    if (this._selectedChampion.Level == this._selectedChampion.LevelMax)
                    {
                        // A max-level champion is judged only by the first stat's skill.
                        hasIncreasedLvl = stat.Stat.skillID != null && stat.Stat.skillID != 0;
                        break;
                    }
                    else
                    {
                        // A null or zero skillID on any stat blocks a champion below max.
                        if (!(stat.Stat.skillID != null && stat.Stat.skillID != 0))
                        {
                            hasIncreasedLvl = false;
                            break;
                        }
                    }
                }

                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(hasIncreasedLvl);
                this.tf_explanation.Visible = !hasIncreasedLvl;
            }
            else
            {
                // Without additional stats, the action stays disabled.
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                this.tf_explanation.Visible = true;
            }
            // The experience mask is refreshed only on the non-early paths.
            cmp_experience.RefreshMask();
        }

        /// <summary>
        /// Callback of the confirmation alert raised by FulfilledPowerUpAction. On Confirm it
        /// disables the action and sends the power-up with every material id, then hides both
        /// panels, the stars, the empty text and the list background while the request runs. Cancel
        /// leaves everything as it was.
        /// </summary>
        private void PowerUpAction(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                InventoryBridge dataSource = InventoryBridge.Instance;
                // PowerUpCallbackHandler receives the result.
                _inventoryBridge.PowerUp(this._selectedChampion.UniqueID, this._materialIndexes, PowerUpCallbackHandler);
                this.cmp_experience.UseMask = false;
                mc_evolution.Visible = false;
                mc_powerUp.Visible = false;
                KillStarAnimation();
                tf_emptyList.Visible = false;
                mc_listBg.Visible = false;
                this.cmp_experience.RefreshMask();
                return;
            }
        }

        /// <summary>
        /// Called by the action button in power up mode. A max-level champion gets an info alert,
        /// and the selection is cleared. Otherwise the stats are cleared and the upgraded stats are
        /// requested, and FulfilledPowerUpAction carries on with the confirmation.
        /// </summary>
        private void PowerUpAction()
        {
            // No upgrade is offered at max level.
            if (_selectedChampion.Level == _selectedChampion.LevelMax)
            {
                PopUpArgs genericAlertParams = new PopUpArgs();
                genericAlertParams.ConfirmLabelID = LocalizationManager.GetString("GLOBAL_OK");
                genericAlertParams.TitleStrID = LocalizationManager.GetString("POWERUP_CONFIRMATION_MAX_LEVEL_TITLE");
                genericAlertParams.MessageStrID = string.Format(LocalizationManager.GetString("POWERUP_CONFIRMATION_MAX_LEVEL_DESCRIPTION"), new object[]
                { 
                    _selectedChampion.ChampionName, 
                    LocalizationManager.GetString(_selectedChampion.Family) 
                });
                GenericAlert.Instance.Alert(genericAlertParams);
                // Clearing the selection also re-runs the refresh and both checks.
                this.SelectedChampion = null;
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                RefreshData(true);
            }
            else
            {
                // The old stats are cleared before the upgraded ones arrive.
                SelectedChampion.Stats.Clear();
                _inventoryBridge.GetChampionStatsAfterUpgrade(SelectedChampion, _materialIndexes, _additionalStats, FulfilledPowerUpAction);
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                // Panels stay hidden while the stats request is out.
                mc_evolution.Visible = false;
                mc_powerUp.Visible = false;
                KillStarAnimation();
                tf_emptyList.Visible = false;
                mc_listBg.Visible = false;
                this.cmp_experience.RefreshMask();
            }
        }

        /// <summary>
        /// On Confirm in power up mode, it removes zero ids from the selected champion's skill tree
        /// in the inventory collection. For example {4, 0, 9} becomes {4, 9}. It then powers up
        /// with the last tapped champion as the single material. The other mode makes no request
        /// here.
        /// </summary>
        private void PowerUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (this._activeMode != PowerUpModes.POWERUP )
                {
                    InventoryBridge dataSource = InventoryBridge.Instance;
                }

                else
                {
                    // Matching is by UniqueID, so every inventory copy of the selected champion is
                    // cleaned.
                    foreach(ChampionVO vo in InventoryBridge.Instance.GetChampions())
                        if (vo.UniqueID == this._selectedChampion.UniqueID && vo.SkillTreeNodeIDs != null)
                                vo.SkillTreeNodeIDs = Array.FindAll(vo.SkillTreeNodeIDs, p => p != 0);                            

                    // The material is the last tapped row's champion, which must be non-null.
                    _inventoryBridge.PowerUp(this._selectedChampion.UniqueID, new List<int> { this.Champions[mc_controls.GetChildByName<ListBase>("Champions_LV").LastTappedItemIndex].UniqueID }, PowerUpCallbackHandler);
                }
            }
        }

        /// <summary>
        /// Builds the result for the pop-up. On success it marks the inventory dirty, removes the
        /// champion from loadouts, and finds the updated champion by id in the collection. If none
        /// is found, it returns with no pop-up. Otherwise it pushes the result and plays the evolve
        /// sound. A null or failed response pushes an ERROR result instead.
        /// </summary>
        private void PowerUpCallbackHandler(PowerUpUserInterfaceRequestResponse response)
        {
            // The tutorial is told the power-up is complete before any result is shown.
            TutorialBridgeRef?.DispatchAction("powerup_complete_special");

            // Prepare result params
            var powerUpResultParams = new PowerUpResultParams()
            {
                Type = PowerUpResultType.POWER_UP,
                PoweredUpChampion = null,
                OriginalChampion = null,
                AdditionalStats = _additionalStats,
                SkillUps = response != null ? _inventoryBridge.GetSkillUpgrades(response) : null
            };

            // Done
            if (response != null && response.IsSuccess)
            {
                // The inventory is marked dirty after a successful power-up.
                _inventoryBridge.IsDirty = true;
                // The upgraded champion is removed from every loadout.
                _inventoryBridge.RemoveChampionsFromLoadouts(new int[] { SelectedChampion.UniqueID });

                // Find changed champions in player profile
                ChampionVO newChampion = null;
                List<ChampionVO> playerProfile = PlayerProfileBridge.Instance.GetChampionCollection();
                if (playerProfile != null)
                {
                    foreach (var champion in playerProfile)
                    {
                        // The match is by UniqueID, because the profile holds a new object after
                        // the upgrade.
                        if (champion.UniqueID == this.SelectedChampion.UniqueID)
                        {
                            newChampion = champion;
                            break;
                        }
                    }
                }

                // No champion found means no result pop-up is shown.
                if (newChampion == null)
                    return;

                powerUpResultParams.OriginalChampion = SelectedChampion;
                powerUpResultParams.PoweredUpChampion = newChampion;

                var powerUpResultMenu = typeof(PowerUpResult);
                Root.PopUpStack.Push(powerUpResultMenu, powerUpResultParams);

                if (powerUpResultMenu != null)
                {
                    AttachBridge<SoundBridge>()?.PlaySFX(SoundEffectsConstants.EVOLVE);
                }
            }
            else
            {
                // The error result shows the selected champion and no stats.
                powerUpResultParams.Type = PowerUpResultType.ERROR;
                powerUpResultParams.PoweredUpChampion = SelectedChampion;
                powerUpResultParams.OriginalChampion = null;
                powerUpResultParams.AdditionalStats = null;

                Root.PopUpStack.Push(typeof(PowerUpResult), powerUpResultParams);
            }
        }

        /// <summary>
        /// Power up only hides the maxed text. In evolution, a champion that can evolve enables the
        /// action. If the loadout has a champion, a currency shortfall pushes an ERROR_NO_CURRENCY
        /// result; otherwise a max-level defense champion disables the action, and a lower one is
        /// put into materials row 0. A champion that cannot evolve shows the maxed text and
        /// disables the action.
        /// </summary>
        private void CheckSkillsForEvolution()
        {
            if (_activeMode == PowerUpModes.POWERUP)
            {
                tf_evolutionMaxed.Visible = false;
                return;
            }

            // Index 0 is read only after CanEvolve has confirmed the list is non-empty.
            var evolveCost = _inventoryBridge.GetEvolveParams(_selectedChampion);
            
            if (CanEvolve(_selectedChampion))
            {
                mc_controls.GetChildByName<ListBase>("Materials_LV").ScrollToItemAt(0);
                tf_evolutionMaxed.Visible = false;
                // Enabled before the defense checks, which may disable it again.
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(true);

                // If Player has champion in Defense Team, check if is fully evolved or not, if yes show Error
                if (DefenseLoadout != null)
                {
                    // At least one champion evolution reached
                    ChampionVO defenseChampion = PlayerProfileBridge.Instance.GetChampionFromCollectionByID(DefenseLoadout.ChampionId);
                    if (defenseChampion != null)
                    {
                        var currency = evolveCost[0];

                        // Short on currency pushes an error result rather than an alert.
                        if (Root.Profile.GetCurrencyAmount(currency.Type) < currency.Amount)
                        {
                            Root.PopUpStack.Push(typeof(PowerUpResult), new PowerUpResultParams(_selectedChampion)
                            {
                                Type = PowerUpResultType.ERROR_NO_CURRENCY,
                                PoweredUpChampion = _selectedChampion
                            });
                        }
                        else
                        {
                            // A defense champion at max level blocks the evolution.
                            if (defenseChampion.Level >= defenseChampion.LevelMax)
                            {
                                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                            }
                            else
                            {
                                // Row 0 shows the loadout's champion.
                                EvolutionChampionItem item = mc_controls.GetChildByName<ListBase>("Materials_LV").GetItem(0) as EvolutionChampionItem;
                                item.Champion = defenseChampion;
                                mc_controls.GetChildByName<ListBase>("Materials_LV").ScrollToItemAt(0);
                            }
                        }
                    }
                }
            }
            else
            {
                tf_evolutionMaxed.Visible = true;
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
            }
        }

        /// <summary>
        /// Confirmation-style handler. On Confirm it evolves the loadout's champion using the
        /// selected champion as the single material.
        /// </summary>
        private void EvolutionAction(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                mc_controls.GetChildByName<ButtonBase>("Action_Btn").SetEnabled(false);
                InventoryBridge dataSource = InventoryBridge.Instance;
                // EvolutionCallbackHandler receives the result.
                _inventoryBridge.Evolve(this.DefenseLoadout.ChampionId, new List<int> { this._selectedChampion.UniqueID }, EvolutionCallbackHandler);
            }
        }

        /// <summary>
        /// Called by the action button in evolution mode. The last selected row gives the material
        /// champion. The null row clears the selection and stops. Otherwise the evolve cost is
        /// checked against the profile's currency, and EvolutionConfirmationHandler gets the
        /// answer.
        /// </summary>
        private void EvolutionAction()
        {
            UserInterface.Bridges.PlayerProfile.VO.ChampionVO clickedChampion = Champions[mc_controls.GetChildByName<ListBase>("Champions_LV").LastSelectedItemIndex];
            // The null row means nothing was picked.
            if (clickedChampion == null)
            {
                mc_controls.GetChildByName<ListBase>("Champions_LV").ClearSelectedItem();
                return;
            }
            // The cost comes from the selected champion's first evolve entry.
            var currency = _inventoryBridge.GetEvolveParams(_selectedChampion)[0];
            if (Root.Profile.GetCurrencyAmount(currency.Type) >= currency.Amount)
            {
                // The root's alert asks to confirm the two champions' evolution.
                var contentParams = new PopUpArgs();
                contentParams.TitleStrID = LocalizationManager.GetString("POWERUP_EVOLUTION_CONFIRMATION_TITLE");
                contentParams.MessageStrID = string.Format(LocalizationManager.GetString("POWERUP_EVOLUTION_CONFIRMATION"), _selectedChampion.ChampionName, clickedChampion.ChampionName, currency.Amount);
                contentParams.ShowCancelButton = true;
                contentParams.Callback = EvolutionConfirmationHandler;
                GenericAlert.Instance.Alert(contentParams);
            }
            else
            {                
                // Too little currency opens the out-of-stock alert.
                ShowNotEnoughCurrencyPopUp(currency.Type, currency.Amount);
            }
        }
  
        /// <summary>
        /// On Confirm, evolves the loadout's champion with the last tapped row's champion as
        /// material. That row must not be the null one.
        /// </summary>
        private void EvolutionConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                InventoryBridge dataSource = InventoryBridge.Instance;
                _inventoryBridge.Evolve(this.DefenseLoadout.ChampionId, new List<int> { Champions[mc_controls.GetChildByName<ListBase>("Champions_LV").LastTappedItemIndex].UniqueID }, EvolutionCallbackHandler);
            }
        }

        /// <summary>
        /// Builds an EVOLVE result: the selected champion is the original and a new ChampionVO from
        /// the response's hero is the result, with Root set. It pushes the result pop-up and plays
        /// the evolve sound.
        /// </summary>
        private void EvolutionCallbackHandler(Game.EvolutionUserInterfaceRequestResponse response)
        {
            // The tutorial is told the evolution is complete.
            TutorialBridgeRef?.DispatchAction("evolution_complete_special");
            // The original is the champion selected, the evolved one the profile's hero the answer
            // holds.
            var resultParams = new PowerUpResultParams(_selectedChampion, new ChampionVO(response.HeroDef) { Root = Root }, null, PowerUpResultType.EVOLVE);
            var powerUpResultMenu = typeof(PowerUpResult);
            Root.PopUpStack.Push(powerUpResultMenu, resultParams);
            if (powerUpResultMenu != null)
            {
                AttachBridge<SoundBridge>()?.PlaySFX(SoundEffectsConstants.EVOLVE);
            }
        }

        /// <summary>
        /// Places the arrow VFX above a material row. The point is the item's horizontal centre, 22
        /// units above its top, converted from item space to global space and then into the arrow
        /// holder's space, and shifted 2 left.
        /// </summary>
        private void SetMaterialPosition(EvolutionChampionItem item, int itemIndex)
        {
            if (mc_arrowVfx != null)
            {
                // Item space to global space.
                var pos = item.LocalToGlobal(new Vector2(item.Width / 2, -22));
                // Global space to the holder's space.
                pos = mc_arrowHolder.GlobalToLocal(pos);
                mc_arrowVfx.X = pos.X - 2;
                mc_arrowVfx.Visible = true;
                // The completion action set in Init hides it after the play.
                mc_arrowVfx.Play();
            }
        }

        /// <summary>
        /// Message reads: the have text, the owned amount, the currency id, a comma, then the need
        /// text and the cost.
        /// </summary>
        private void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
        {
            // Shows the amount owned next to the cost, on the root's alert.
            GenericAlert.Instance.Alert(
                    new PopUpArgs
                    {
                        TitleStrID = LocalizationManager.GetString("CONVERT_RESOURCES_OUT_OF_STOCK_TITLE"),
                        MessageStrID = LocalizationManager.GetString("CONVERT_RESOURCES_OUT_OF_STOCK_YOU_HAVE") + " " + Root.Profile.GetCurrencyAmount(currencyId) + " " + currencyId + ", "
                            + LocalizationManager.GetString("CONVERT_RESOURCES_OUT_OF_STOCK_YOU_NEED") + " " + cost
                    });
        }

        /// <summary>
        /// Stores the mode, lays out its panel, then refreshes again so counts match the new mode.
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

        /// <summary>
        /// Whether the champion can evolve: the game's tables give an evolution from its star.
        /// </summary>
        private bool CanEvolve(ChampionVO champion)
        {
            return champion != null && _inventoryBridge.GetEvolveParams(champion).Count > 0;
        }

        /// <summary>
        /// How many rows of the evolution's materials list are open: the evolving champion's and
        /// one each material of the defence team's.
        /// </summary>
        private int RefreshChampionWithMaterials()
        {
            // Example: a loadout with three fodders unlocks 4 rows; without a loadout only row 0
            // is unlocked.
            return 1 + (DefenseLoadout == null ? 0 : DefenseLoadout.Fodders.Length);
        }

        /// <summary>
        /// The stats the power-up starts from are in: they show as the additional stats, and the
        /// root's alert asks to confirm the power-up (PowerUpAction hears the answer).
        /// </summary>
        private void FulfilledPowerUpAction(List<PowerUpStat> stats)
        {
            // Setting the stats refreshes with refreshAllList false, so the extra stats row and
            // preview appear under the alert. The cost shown is the first power-up entry with a
            // non-negative amount.
            AdditionalStats = stats;
            GenericAlert.Instance.Alert(new PopUpArgs
            {
                TitleStrID = LocalizationManager.GetString("POWERUP_CONFIRMATION_TITLE"),
                MessageStrID = string.Format(LocalizationManager.GetString("POWERUP_CONFIRMATION_DESCRIPTION"), _selectedChampion.ChampionName, _inventoryBridge.GetPowerUpParams(_selectedChampion).First(param => param.Amount >= 0).Amount),
                ShowCancelButton = true,
                Callback = PowerUpAction
            });
        }

        #endregion
    }
}
