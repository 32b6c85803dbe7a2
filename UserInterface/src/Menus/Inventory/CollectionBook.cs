/*
 * Drives a two-tab collection menu: one tab lists the player's champions through a filter, the
 * other lists outfits for the champion currently loaded in the animation bridge. Init wires the
 * tab controls and a debug command hook, and OnPush stores the CollectionBookParam before calling
 * RefreshData. RefreshData shows the active tab's container and starts an async refresh that fills
 * that tab's lists, and the list select handlers then keep indicators, model, spotlight and
 * _selectedOutfitDef in step. The unlock and upgrade buttons check coins, prerequisites and
 * artifacts against _selectedOutfitDef before starting async server requests that share one
 * cancellation and timeout pattern. SetFastValue lets outside code queue a champion selection or
 * replace the filter before the next champion refresh.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.CMS.VO;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PopUp;
using UserInterface.Menus.Shop.ShopNormal;

#endregion

namespace UserInterface.Menus.Inventory
{
    public class CollectionBook : MenuBase, IFastAccess
    {
        /// <summary>
        /// Set on every push; stays null when the push argument is not a CollectionBookParam.
        /// UnlockBtn1, UnlockBtn2 and the shop button dereference it.
        /// </summary>
        private CollectionBookParam _param;
        /// <summary>
        /// When non-null, its Id becomes the focused item in the shop parameters built by
        /// ShopTouchEndHandler.
        /// </summary>
        private ShopItemVO _targetShopItemVo;
        /// <summary>
        /// Element filter for outfits. Null means no filter, and Neutral widens to four elements in
        /// ProcessOutfitFilter. ElementFilterTouchEndHandler toggles it.
        /// </summary>
        private Element? _outfitFilterElement;
        /// <summary>
        /// Flipped by AscentionFilterTouchEndHandler; copied into the outfit filter only while
        /// true.
        /// </summary>
        private bool _outfitFilterOnlyOwnedChampions;
        /// <summary>
        /// Three states: null leaves the filter's OnlyOwnedOutfits untouched, and true or false is
        /// copied into it.
        /// </summary>
        private bool? _outfitFilterOnlyOwnedOutfits;
        /// <summary>
        /// Chooses which refresh path RefreshData runs and which list pair OnFocusIn and
        /// IndicatorsItemSelectHandler keep in sync. It starts on Champions.
        /// </summary>
        private CollectionBookTab _currentTab = CollectionBookTab.Champions;

        private AnimationBridge _animationBridge;
        private InventoryBridge _inventoryBridge;

        /// <summary>
        /// Applied to every champion in RefreshChampionData. TierFilterTouchEndHandler clears it
        /// and sets a single tier, and fast access case 2 replaces the whole instance.
        /// </summary>
        public ChampionFilter ChampionFilter { private get; set; } = new ChampionFilter();
        /// <summary>
        /// Filtered snapshot from the last champion refresh. Its order matches the data provider of
        /// list_championsIndicators, so handlers index it with that list's SelectedIndex.
        /// </summary>
        private List<ChampionVO> _championList;

        /// <summary>
        /// One-shot request consumed by RefreshChampionData and reset to null after it selects the
        /// matching champion. It is checked before SelectedChampion.
        /// </summary>
        public String SelectedChampionHeroID { private get; set; }
        /// <summary>
        /// One-shot request matched by DefName in RefreshChampionData and cleared once applied. It
        /// is only used when SelectedChampionHeroID is null.
        /// </summary>
        public ChampionVO SelectedChampion { private get; set; }

        /// <summary>
        /// Reset to the whole-screen VFX name by RefreshTabDisplay, then replaced with an
        /// outfit-specific path when an outfit is selected and the background exists.
        /// </summary>
        public string BackgroundVFXPath { get; private set; }

        /// <summary>
        /// Only stores the tab. Nothing is redrawn until the next RefreshData.
        /// </summary>
        public CollectionBookTab CurrentTab
        {
            set
            {
                _currentTab = value;
            }
        }

        /// <summary>
        /// Keyed by (token, level). SetFastValue turns the stored value into a case number, and a
        /// key that is absent makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Set in OutfitsItemSelectHandler and read by the unlock and upgrade handlers. Those
        /// handlers call Get on it without a null check, so an outfit must have been selected
        /// first.
        /// </summary>
        private OutfitDef _selectedOutfitDef;

#pragma warning disable 649

        // UI Champions Tab
        [UIControl("mc_championsTab", Tabs = new[] {CollectionBookTab.Champions})]
        private Sprite mc_championsTab;

        /// <summary>
        /// Each UIControl names a display path and the tabs whose controls it belongs to.
        /// </summary>
        [UIControl("mc_championsTab/mc_championHolder", Tabs = new[] {CollectionBookTab.Champions})]
        private Sprite mc_championHolder;

        [UIControl("mc_championsTab/mc_buttonsHolder", Tabs = new[] {CollectionBookTab.Champions})]
        private Sprite mc_buttonsHolder;

        // Champions
        [UIControl("mc_championsTab/tf_championsLable", Tabs = new[] {CollectionBookTab.Champions},
            LOC = Loc.COLLECTION_BOOK_CHAMPIONS)]
        private TextBase
            tf_championsLable;

        /// <summary>
        /// Receives the filtered champion count in RefreshChampionData.
        /// </summary>
        [UIControl("mc_championsTab/tf_championsCount", Tabs = new[] {CollectionBookTab.Champions})]
        private TextBase tf_championsCount;


        //Tier Filter
        [UIControl("mc_championsTab/tf_tierFilterAll", Tabs = new[] {CollectionBookTab.Champions},
            LOC = Loc.COLLECTION_BOOK_ALL)]
        private TextBase
            tf_tierFilterAll;

        [UIControl("mc_championsTab/list_tierFilter", Tabs = new[] {CollectionBookTab.Champions})]
        private LinearStarComponent
            list_tierFilter;

        /// <summary>
        /// Shown only while the filtered champion list is empty.
        /// </summary>
        [UIControl("mc_championsTab/tf_collectionBookEmptyList", Tabs = new[] {CollectionBookTab.Champions},
            LOC = Loc.INVENTORY_NO_CHAMPIONS_TO_BE_LISTED)]
        private TextBase
            tf_collectionBookEmptyList;

        [UIControl("mc_championsTab/tf_championName", Tabs = new[] {CollectionBookTab.Champions})]
        private TextBase
            tf_championName;

        [UIControl("mc_championsTab/mc_typeIcon", Tabs = new[] {CollectionBookTab.Champions})]
        private BitmapBase
            mc_typeIcon;

        [UIControl("mc_championsTab/mc_separator", Tabs = new[] {CollectionBookTab.Champions})]
        private Sprite
            mc_separator;

        [UIControl("mc_championsTab/mc_role", Tabs = new[] {CollectionBookTab.Champions})]
        private BitmapBase
            mc_role;

        [UIControl("mc_championsTab/mc_starElementHolder", Tabs = new[] {CollectionBookTab.Champions})]
        private Sprite
            mc_starElementHolder;

        [UIControl("mc_championsTab/mc_starElementHolder/mc_championElement", Tabs = new[] {CollectionBookTab.Champions}
        )]
        private ElementIcon mc_championElement;

        /// <summary>
        /// Passed to StarComponents together with the selected champion's Tier.
        /// </summary>
        [UIControl("mc_championsTab/list_tier", Tabs = new[] {CollectionBookTab.Champions})]
        private LinearStarComponent
            list_tier;

        [UIControl("mc_championsTab/tf_obtained", Tabs = new[] {CollectionBookTab.Champions},
            LOC = Loc.COLLECTION_BOOK_OBTAINED)]
        private TextBase
            tf_obtained;

        /// <summary>
        /// Its OnSlide event is bound to ModelTouchMoveHandler on each champion selection.
        /// </summary>
        [UIControl("mc_championsTab/mc_modelHitzone", Tabs = new[] {CollectionBookTab.Champions})]
        private SlideZone
            mc_modelHitzone;

        /// <summary>
        /// Visible only for champions whose State is ENABLED, and given the selected champion on
        /// each selection.
        /// </summary>
        [UIControl("mc_championsTab/mc_championLorePopUp", Tabs = new[] {CollectionBookTab.Champions})]
        private ChampionLorePopUp
            mc_championLorePopUp;

        // UI Outfits Tab

        [UIControl("mc_tabButtonHolder", Tabs = new[]
        {
            CollectionBookTab.Champions,
            CollectionBookTab.Outfits
        })]
        private Sprite
            mc_tabButtonHolder;

        /// <summary>
        /// RefreshTabDisplay toggles this container and mc_championsTab so that only one of them is
        /// visible.
        /// </summary>
        [UIControl("mc_outfitsTab", Tabs = new[] {CollectionBookTab.Outfits})]
        private Sprite
            mc_outfitsTab;

        /// <summary>
        /// Shown only while the outfit list being displayed is empty.
        /// </summary>
        [UIControl("mc_outfitsTab/tf_outfitEmptyList", Tabs = new[] {CollectionBookTab.Outfits},
            LOC = Loc.INVENTORY_NO_OUTFITS)]
        private TextBase
            tf_outfitEmptyList;

        [UIControl("mc_outfitsTab/tf_outfitName", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_outfitName;

        /// <summary>
        /// Written by RefreshOutfitCount as element label plus count text.
        /// </summary>
        [UIControl("mc_outfitsTab/tf_outfitsCount", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_outfitsCount;

        [UIControl("mc_outfitsTab/tf_outfitsLable", Tabs = new[] {CollectionBookTab.Outfits},
            LOC = Loc.COLLECTION_BOOK_OUTFITS)]
        private TextBase
            tf_outfitsLable;

        [UIControl("mc_outfitsTab/mc_outfitElement", Tabs = new[] {CollectionBookTab.Outfits})]
        private ElementIcon
            mc_outfitElement;

        [UIControl("mc_outfitsTab/tf_rarityType", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_rarityType;

        [UIControl("mc_outfitsTab/tf_extraMsgOnBottom", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_extraMsgOnBottom;

        [UIControl("mc_outfitsTab/tf_orLabel", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_orLabel;

        [UIControl("mc_outfitsTab/tf_bonus", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_bonus;

        [UIControl("mc_outfitsTab/mc_infoHolder/tf_championType", Tabs = new[] {CollectionBookTab.Outfits})]
        private TextBase
            tf_championType;
        
        /// <summary>
        /// Holds tf_championType, whose path is nested under this sprite.
        /// </summary>
        [UIControl("mc_outfitsTab/mc_infoHolder", Tabs = new[] {CollectionBookTab.Outfits})]
        private Sprite
            mc_infoHolder;
#pragma warning restore 649

        #region Overrides

        /// <summary>
        /// Runs once before any push: it caches the two bridge singletons, registers each tab's
        /// controls and subscribes to debug commands. Destroy undoes the subscription.
        /// </summary>
        protected override void Init()
        {
            _animationBridge = AnimationBridge.Instance;
            // Starts the bridge's lazy champion list load early, so later model fetches and
            // ChampionVO reads have data to work from.
            _animationBridge.FetchChampionListLazy();

            _inventoryBridge = InventoryBridge.Instance;

            // Champions tab: a submenu for the 3D model holder, the lore popup and arrow
            // controllers, and three help buttons, each bound to its own open handler.
            InitControls(TabType.Champions
                             .WithSubment("mc_championsTab/mc_championHolder/mc_modelHolder")
                             .WithController("mc_championLorePopUp")
                             .WithController("mc_championsTab/mc_arrowsContainer")
                             .WithList(Loc.INVENTORY_ITEM_HELP_ROLE,
                                       "mc_championsTab/mc_infoBtnHolder/mc_helpIcon",
                                       OpenRoleHelpScreen)
                             .WithList(Loc.INVENTORY_TIER_HELP_TITLE,
                                       "mc_championsTab/mc_infoBtnHolder/mc_brocik",
                                       OpenAscensionHelpScreen)

                             .WithList(Loc.HELP_BUTTON_CONTACT_US, "mc_championsTab/mc_btnContactUs",
                                       OpenCustomerSupportWebView)
            );

            // Outfits tab: its own model holder and arrows, and a contact button registered with
            // the path under mc_championsTab.
            InitControls(TabType.Outfits
                             .WithController("mc_modelHolder")
                             .WithController("mc_arrowsContainer")
                             .WithList(Loc.HELP_BUTTON_CONTACT_US, "mc_championsTab/mc_btnContactUs",
                                       OpenCustomerSupportWebView)
            );


            SetTabFromArgument();

            // CommandDebug.OnCommand is static, so Destroy must remove this handler to stop it
            // calling into a destroyed menu.
            CommandDebug.OnCommand += OnCommand;
        }

        protected override void Destroy()
        {
            CommandDebug.OnCommand -= OnCommand;
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }

        /// <summary>
        /// Without a CollectionBookParam the push returns early: no navigation bar, no data refresh
        /// and no focus. RefreshData runs before FocusIn, so the lists have providers when focus
        /// syncs their indexes.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            _param = e.Param as CollectionBookParam;
            if (_param == null)
            {
                return;
            }

            HudMessageManager.Instance.ShowNavigationBar();

            RefreshData();

            RegisterFocusedListeners();
            FocusIn();
        }

        /// <summary>
        /// Reverses OnPush: it hides the navigation bar, then focuses out.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            HudMessageManager.Instance.HideNavigationBar();

            FocusOut();
            UnregisterFocusedListeners();
        }

        /// <summary>
        /// Copies the content list's selected index onto the matching indicator list, so the dots
        /// show the item on screen after focus returns.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            if (_currentTab == CollectionBookTab.Champions)
            {
                GetList("list_championsIndicators").SetSelectedIndex(GetList("mc_portraitsHolder").SelectedIndex);
            }
            else if (_currentTab == CollectionBookTab.Outfits)
            {
                GetList("list_outfitsIndicators").SetSelectedIndex(GetList("mc_outfitItems").SelectedIndex);
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }
        #endregion

        #region UI Event Handlers - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Each filter button opens the filter popup in the navigation container. The param type
        /// passed in tells the popup which filter kind to show.
        /// </summary>
        private void ChampionsFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuManager.Instance.PushMenu(new MenuEventArgs(MenuId.CollectionBookFilterPopup, MenuTransition.SLIDE_TO_BOTTOM, MenuContainerId.NavigationMenu, new CollectionBookClassFilterParam()));
        }

        private void OutfitsFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuManager.Instance.PushMenu(new MenuEventArgs(MenuId.CollectionBookFilterPopup, MenuTransition.SLIDE_TO_BOTTOM, MenuContainerId.NavigationMenu, new CollectionBookRoleFilterParam()));
        }

        private void OutfitElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuManager.Instance.PushMenu(new MenuEventArgs(MenuId.CollectionBookElementFilterPopup, MenuTransition.SLIDE_TO_BOTTOM, MenuContainerId.NavigationMenu, new CollectionBookElementFilterParam()));
        }

        /// <summary>
        /// Unlock with in-game currency. Bundle outfits go to the bundle purchase and stop there.
        /// Other outfits must be unlockable and have no prerequisite fail reason, and then pass the
        /// SP and artifact checks before the confirmation popup appears.
        /// </summary>
        private void UnlockBtn1TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var outfitDataComponent = _selectedOutfitDef.Get<OutfitDataComponent>();

            if(outfitDataComponent.UnlockRule == OutfitDataComponent.UnlockType.BUNDLE)
            {
                var crmComponent = _selectedOutfitDef.Get<GameCrmComponent>();

                // The flag passed is true only when the outfit's CRM status is
                // IS_PRE_UNLOCK_BY_BODY.
                ItemShopNormalMenu.PurchaseBundle(crmComponent.Status == GameCrmComponent.OutfitStatus.IS_PRE_UNLOCK_BY_BODY);

                return;
            }


            if (outfitDataComponent.IsUnlockable)
            {
                // An empty fail reason means every prerequisite is met. The else branch shows the
                // same reason, localized, as the alert message.
                if (string.IsNullOrEmpty(outfitDataComponent.GetUnlockPrerequisitesFailReason()))
                {
                    bool spOk = true, artifactOk = true;

                    // An UnlockSP of zero means no SP cost, so spOk stays true. When the player is
                    // short, the SP store opens under an alert naming the required amount.
                    if (outfitDataComponent.UnlockSP != 0)
                    {
                        spOk = InventoryManager.Instance.SpCoins >= outfitDataComponent.UnlockSP;

                        if (!spOk)
                        {
                            Navigation.Instance.PushScrollListMenu(MenuId.ShopScroll, MenuTransition.SLIDE_TO_BOTTOM, new ShopNormalParams(Loc.Get(Loc.ALIAS_SP_STORE)));
                                
                            GenericAlert.ShowMessageBoxBuilder(new MessageBoxBuilder(GenericAlertType.OK)
                                                             .AddLocTextTitle("t_n_enough_mult_body_title")
                                                             .AddLocTextMessage("t_n_enough_sp_mult_body_message", outfitDataComponent.UnlockSP.ToString())
                                                             .AddLocTextButton1("t_ok_button"));
                        }
                        
                    }

                    // A null pattern means no artifact is required. Otherwise artifactOk starts
                    // false and must be set true by at least one owned artifact.
                    if (outfitDataComponent.UnlockArtifactPattern != null)
                    {
                        artifactOk = false;

                        // ForEach cannot break, so once a match is found the early return skips
                        // every later artifact and keeps artifactOk true.
                        InventoryManager.Instance.Artifacts.ForEach(artifact =>
                        {
                            if (artifactOk)
                            {
                                return;
                            }

                            // An artifact matches when one of its '|' separated Pattern3dType
                            // parts equals the pattern and its gene level reaches the requirement.
                            // For example "a|b" with pattern "b", gene level 3 and requirement 2
                            // matches.
                            artifactOk = artifact.CrmArtefactDef.Pattern3dType.Split(new[] { '|' }).ToList().Contains(outfitDataComponent.UnlockArtifactPattern) &&
                                            InventoryManager.Instance.ArtifactGenes[artifact] >= outfitDataComponent.UnlockArtifactGeneLevel;
                        });

                        // If both SP and artifacts fall short, both store menus are pushed and
                        // both alerts shown, in that order.
                        if (!artifactOk)
                        {
                            Navigation.Instance.PushScrollListMenu(MenuId.ShopScroll, MenuTransition.SLIDE_TO_BOTTOM, new ShopNormalParams(Loc.Get(Loc.ALIAS_DNA)));

                            GenericAlert.ShowMessageBoxBuilder(new MessageBoxBuilder(GenericAlertType.OK)
                                                             .AddLocTextTitle("t_n_enough_unlocked_genes_title")
                                                             .AddLocTextMessage("t_n_enough_unlocked_genes_message", outfitDataComponent.UnlockArtifactGeneLevel.ToString())
                                                             .AddLocTextButton1("t_ok_button"));
                        }
                    }

                    // The confirmation popup appears only when both checks pass.
                    // hideLimitedOutfitAlert is passed on to the popup.
                    if (spOk && artifactOk)
                    {
                        OutfitUnlockRequestPopUp.ShowOutfitUnlockCoinAlertConfirmationPopUp(outfitDataComponent.GetOutfitDefUnlockRules(),
                                                                                            OnUnlockOutfitConfirmed,
                                                                                            _param.hideLimitedOutfitAlert);
                    }
                }
                else
                {
                    GenericAlert.ShowMessageBoxBuilder(new MessageBoxBuilder(GenericAlertType.OK)
                                                     .AddTitle(Loc.Get(Loc.OUTFIT_U_OF))
                                                     .AddMessage(Loc.Get(outfitDataComponent.GetUnlockPrerequisitesFailReason()))
                                                     .AddButton1(Loc.Get(Loc.BUTTON_OK))
                            );
                }
            }
            else
            {
                GenericAlert.ShowMessageBoxBuilder(new MessageBoxBuilder(GenericAlertType.OK)
                                                 .AddTitle(Loc.Get(Loc.OUTFIT_U_OF))
                                                 .AddMessage(Loc.Get(Loc.OUTFIT_U_MSG_CANT_UNLOCK))
                                                 .AddButton1(Loc.Get(Loc.BUTTON_OK))
                        );
            }
        }

        /// <summary>
        /// Unlock with premium currency. It stops with an alert only when the outfit is not
        /// unlockable and hideLimitedOutfitAlert is set. It opens the shop frame when CrystalCoins
        /// is below MTXCost, and otherwise asks for confirmation.
        /// </summary>
        private void UnlockBtn2TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var outfitDataComponent = _selectedOutfitDef.Get<OutfitDataComponent>();

            if (!outfitDataComponent.IsUnlockable && _param.hideLimitedOutfitAlert)
            {
                GenericAlert.ShowMessageBoxBuilder(new MessageBoxBuilder(GenericAlertType.OK)
                                                 .AddTitle(Loc.Get(Loc.OUTFIT_U_OF))
                                                 .AddMessage(Loc.Get(Loc.OUTFIT_U_MSG_CANT_UNLOCK))
                                                 .AddButton1(Loc.Get(Loc.BUTTON_OK))
                        );

                return;
            }


            if (InventoryManager.Instance.CrystalCoins < outfitDataComponent.UnlockComponent.MTXCost)
            {
                Menus.Navigation.Instance.PushMenu(MenuId.ShopFrame, MenuTransition.SLIDE_TO_BOTTOM);
                return;
            }


            OutfitUnlockRequestPopUp.ShowOutfitUnlockMTXAlertConfirmationPopUp(outfitDataComponent.GetOutfitDefUnlockRules(), OnUnlockOutfitConfirmed2);
        }

        /// <summary>
        /// The async lambda is stored in an Action, so it runs as async void: this method returns
        /// at the first await, and every failure must be handled inside the lambda's own catch
        /// blocks.
        /// </summary>
        private void OnUnlockOutfitConfirmed(object sender, PopUpAnswer args)
        {
            Action unlockOutfit = async () =>
            {
                // The request token combines the menu's ExceptionToken with
                // CancellationToken.Destroy, and then with a timeout built from 5.S(). The request
                // ends on whichever fires first.
                var ct = new ExceptionToken(this);

                var destroyToken = new OrCancellationTokenSource(ct.Token, CancellationToken.Destroy);
                var timeoutToken = new OrCancellationTokenSource(5.S(), destroyToken.Token);

                try
                {
                    var outfitDataComponent = _selectedOutfitDef.Get<OutfitDataComponent>();

                    // The server identifies the outfit by its parent champion's DefName plus the
                    // outfit's own def name.
                    var req = new OutfitUnlockRequest
                    {
                        DefName = outfitDataComponent.ParentChampion.DefName,
                        SkinDefName = outfitDataComponent.OutfitDefName
                    };

                    var res = await PlayerProfileUtils.SendOutfitUnlockRequest(req, timeoutToken.Token);

                    var barAlert = new Game.Utils.BarAlert();
                    barAlert.alertType = Game.Utils.BarAlert.AlertType.PurchaseError;
                    
                    // Only the two shortage results get UI here. Each opens the matching store and
                    // sends a purchase-error bar alert. Any other result is left to the rest of
                    // the app.
                    switch(res)
                    {
                        case OutfitUnlockUserInterfaceRequestResponse.NotEnoughSp:
                            Navigation.Instance.PushScrollListMenu(MenuId.ShopScroll, MenuTransition.SLIDE_TO_BOTTOM, new ShopNormalParams(Loc.Get(Loc.ALIAS_SP_STORE)));

                            barAlert.errorType = Game.Utils.BarAlert.ErrorType.SPPack;

                            GameUtils.SendBarAlert(barAlert);

                            break;
                        case OutfitUnlockUserInterfaceRequestResponse.MissingArtifacts:
                            Navigation.Instance.PushScrollListMenu(MenuId.ShopScroll, MenuTransition.SLIDE_TO_BOTTOM, new ShopNormalParams(Loc.Get(Loc.ALIAS_DNA)));

                            barAlert.errorType = Game.Utils.BarAlert.ErrorType.DNA;

                            GameUtils.SendBarAlert(barAlert);

                            break;
                    }
                }
                catch (TimeoutException e)
                {
                    ExceptionChecker.OnTimeoutException(e, ct.Token);
                }
                catch (OperationCanceledException e)
                {
                    ExceptionChecker.OnOperationCanceledException(e, ct.Token);
                }
                catch (Exception e)
                {
                    ExceptionChecker.OnException(e, false);
                }
                finally
                {
                    NetworkBridge.Instance.HideLoginScreen();   
                }
            };

            unlockOutfit();
        }

        /// <summary>
        /// Premium purchase after confirmation. It uses the same async-void and token pattern as
        /// OnUnlockOutfitConfirmed.
        /// </summary>
        private void OnUnlockOutfitConfirmed2(object sender, PopUpAnswer args)
        {
            Action purchaseOutfit = async () =>
            {
                var ct = new ExceptionToken(this);

                var destroyToken = new OrCancellationTokenSource(ct.Token, CancellationToken.Destroy);
                var timeoutToken = new OrCancellationTokenSource(5.S(), destroyToken.Token);

                try
                {
                    var outfitDataComponent = _selectedOutfitDef.Get<OutfitDataComponent>();

                    // The active transaction is set before Purchase starts, so it already names
                    // this outfit while the purchase runs.
                    HudMessageManager.Instance.MtxBridge.ActiveTransaction = new MtxTransaction(_selectedOutfitDef);
                    
                    // The offer comes from UnlockComponent.ParentComp through an "as" cast, which
                    // yields null when ParentComp is not an MTXOfferDef.
                    var result = await HudMessageManager.Instance.MtxBridge.Purchase(new MTXProductVO(outfitDataComponent.UnlockComponent.ParentComp as MTXOfferDef), timeoutToken.Token);
                }
                catch (TimeoutException e)
                {
                    ExceptionChecker.OnTimeoutException(e, ct.Token);
                }
                catch (OperationCanceledException e)
                {
                    ExceptionChecker.OnOperationCanceledException(e, ct.Token);
                }
                catch (Exception e)
                {
                    ExceptionChecker.OnException(e, false);
                }
                finally
                {
                    NetworkBridge.Instance.HideLoginScreen();   
                }
            };

            purchaseOutfit();
        }
        
        /// <summary>
        /// Returns with no message when the upgrade button is not meant to be shown. Otherwise it
        /// checks SP and artifacts before sending the upgrade request.
        /// </summary>
        private void UpgradeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var outfitDataComponent = _selectedOutfitDef.Get<OutfitDataComponent>();

            if (!outfitDataComponent.DisplayUpgradeButton)
            {
                return;
            }

            if (InventoryManager.Instance.SpCoins < outfitDataComponent.UpgradeCost)
            {
                GenericAlert.ShowNotEnoughtSP();
                return;
            }

            // Only Item1 of the check result is used. A value of 2 becomes index 0, and any other
            // value is used as it is.
            var check = outfitDataComponent.CheckArtifactRequirements(_animationBridge.ChampionVO.Artefacts);

            int artifactIdx = check.Item1 == 2 ? 0 : (int)check.Item1;

            // Any index other than 3 shows the gene alert with ArtefactDna at that index. For
            // example, Item1 of 2 shows ArtefactDna[0] and Item1 of 1 shows ArtefactDna[1], while
            // Item1 of 3 goes on to the upgrade.
            if (artifactIdx != 3)
            {
                GenericAlert.ShowMessageBoxBuilder(new MessageBoxBuilder(GenericAlertType.OK)
                                                     .AddLocTextTitle("t_n_enough_unlocked_genes_title")
                                                     .AddLocTextMessage("t_n_enough_unlocked_genes_message", outfitDataComponent.UpgradeData.ArtefactDna[artifactIdx].ToString())
                                                     .AddLocTextButton1("t_ok_button"));

                return;
            }

            Action upgradeOutfit = async () =>
            {
                var ct = new ExceptionToken(this);

                var destroyToken = new OrCancellationTokenSource(ct.Token, CancellationToken.Destroy);
                var timeoutToken = new OrCancellationTokenSource(5.S(), destroyToken.Token);

                var ss = (ShopBridge)ShopBridge.Instance;

                try
                {
                    await ss.UpgradeOutfit(outfitDataComponent.OutfitDefName, timeoutToken.Token);

                    // After a successful upgrade the model champion is fetched again. The fetch is
                    // not awaited.
                    _animationBridge.FetchChampionListAsync(_animationBridge.ChampionVO.DefName);
                }
                catch (TimeoutException e)
                {
                    ExceptionChecker.OnTimeoutException(e, ct.Token);
                }
                catch (OperationCanceledException e)
                {
                    ExceptionChecker.OnOperationCanceledException(e, ct.Token);
                }
                catch (Exception e)
                {
                    ExceptionChecker.OnException(e, false);
                }
                finally
                {
                    // The animation is reset whether the upgrade succeeded or failed.
                    _animationBridge.ResetAnimation();
                }
            };

            upgradeOutfit();
        }

        private void OnUpgradeOutfitConfirmed(object sender, PopUpAnswer args)
        {
		}
        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Uses the name currently shown in tf_championName and the class of the champion at
            // the indicator list's selected index, so that index must lie inside _championList.
            ChampionManagementMenu.ShowChampionManagement(tf_championName.Text, _championList[GetList("list_championsIndicators").SelectedIndex].Class);
        }

        private void RatingTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StatsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void ScrollTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void LocationTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Replaces every filter setting with a single tier taken from the tapped star's Data (an
        /// unboxed int), then rebuilds the current tab.
        /// </summary>
        private void TierFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            ChampionFilter.Clear();

            ChampionFilter.Tiers = new int[]
            {
                (int)touchEvent.target.Data
            };

            RefreshData();
        }

        /// <summary>
        /// Tapping the current element clears the filter, and any other tap selects that element.
        /// For example: null, tap Fury gives Fury, tap Fury again gives null, and Fury followed by
        /// Technique gives Technique.
        /// </summary>
        private void ElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_outfitFilterElement == null)
            {
                _outfitFilterElement = (Element)touchEvent.target.Data;
            }
            else if (_outfitFilterElement == (Element)touchEvent.target.Data)
            {
                _outfitFilterElement = null;
            }
            else
            {
                _outfitFilterElement = (Element)touchEvent.target.Data;
            }

            RefreshData();
        }

        /// <summary>
        /// Flips the owned-champions flag and rebuilds the current tab.
        /// </summary>
        private void AscentionFilterTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_outfitFilterOnlyOwnedChampions)
            {
                _outfitFilterOnlyOwnedChampions = false;
            }
            else
            {
                _outfitFilterOnlyOwnedChampions = true;
            }
            RefreshData();
        }
        #region Champions tab control handlers

        /// <summary>
        /// Each portrait row sets five sub-controllers to a prefab frame and hands them the
        /// champion VO.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var stateVo = (ChampionVO)e.Data;
            e.ListViewItem.SetData("mc_portraitsHolder", controler =>
                {
                    // Frame 1 when Level is at least 8 to the power of Tier, otherwise frame 2.
                    // For example, Tier 1 needs Level 8 or more, so Level 10 gives 1 and Level 5
                    // gives 2. At Tier 0 any Level of 1 or more gives 1.
                    controler.Setup("portraitPrefab", (int)Math.Pow(8, stateVo.Tier) <= stateVo.Level ? 1 : 2);
                    controler.SetData(stateVo);
                });

            e.ListViewItem.SetData("mc_rolesHolder", controler =>
                {
                    // Role and element frames are 1-based, so each enum value is shifted up by
                    // one.
                    controler.Setup("rolePrefab", (int)stateVo.RoleType + 1);
                    controler.SetData(stateVo);
                });

            e.ListViewItem.SetData("mc_elementsHolder", controler =>
                {
                    controler.Setup("elementPrefab", (int)stateVo.ElementType + 1);
                    controler.SetData(stateVo);
                });

            e.ListViewItem.SetData("mc_tiersHolder", controler =>
                {
                    controler.Setup("tierPrefab", stateVo.Tier);
                    controler.SetData(stateVo);
                });

            e.ListViewItem.SetData("mc_champNotOwned", controler =>
                {
                    // Frame 1 marks a DISABLED champion, and every other state uses frame 2.
                    controler.Setup("champNotOwnedPrefab", stateVo.State == TabStateData.TriStateFilterOption.DISABLED ? 1 : 2);
                    controler.SetData(stateVo);
                });
        }

        /// <summary>
        /// Reads the champion from the indicator list's SelectedIndex rather than from the event
        /// item, so the indicator list must already hold the new selection.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var champ = _championList[GetList("list_championsIndicators").SelectedIndex];

            // Loads the chosen champion into the animation bridge without awaiting.
            // RefreshOutfitData later reads the bridge's ChampionVO.
            _animationBridge.FetchChampionListAsync(champ.DefName);

            StarComponents(tf_championName.TextField.textHtml, mc_championElement,
                           Loc.Get(Loc.ELEMENT_UNKNOWN + (int)champ.ElementType),
                           list_tier,
                           champ.Tier,
                           mc_role, champ.RoleType,
                           mc_separator, champ.ElementType,
                           champ.FirstName,
                           Loc.Get("CHAMP_LORE_AND_BIO_CLASS_" + champ.RoleType.ToString().ToUpper()));

            // Removing the handler before adding it keeps one subscription, no matter how often a
            // champion is selected.
            mc_modelHitzone.OnSlide -= ModelTouchMoveHandler;
            mc_modelHitzone.OnSlide += ModelTouchMoveHandler;

            mc_championLorePopUp.Visible = champ.State == TabStateData.TriStateFilterOption.ENABLED;
            mc_championLorePopUp.SetChampionDef(champ);
        }

        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        #endregion
        #region Outfits tab control handlers

        /// <summary>
        /// Outfit portraits use frame 1 when the status is IS_LOCKED and frame 2 otherwise.
        /// </summary>
        private void OutfitsItemDataHandler(object sender, ListViewItemEventArgs e)
        {    
            var stateVo = (StateOutfitDataComponentVO)e.Data;

            e.ListViewItem.SetData("mc_portraitsHolder", controler =>
                {
                    controler.Setup("portraitPrefab", stateVo.UnlockData.Status != GameCrmComponent.OutfitStatus.IS_LOCKED ? 2 : 1);
                    controler.SetData(stateVo);
                });
        }

        /// <summary>
        /// Returns at once when e is null, as in the call from RefreshOutfitData. In that case
        /// _selectedOutfitDef and the background are left unchanged.
        /// </summary>
        private void OutfitsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var outfitDataComponent = ((StateOutfitDataComponentVO) e.Data).UnlockData;

            var outfitDef = OutfitDataComponent.GetOutfitDef(outfitDataComponent);
            _selectedOutfitDef = outfitDef;
            
            // The background lookup runs only when a NavigationScreenBackground instance exists.
            // Otherwise BackgroundVFXPath keeps the value RefreshTabDisplay gave it.
            NavigationScreenBackground navbackground = NavigationScreenBackground.instance;
            if (navbackground != null)
            {
                SearchEngine spotlights = new SearchEngine(navbackground.whichOutfitBackground);

                string outfitName = outfitDataComponent.OutfitName.ToString();
                // Uses the outfit's own path when one is registered under its name, and the
                // "default" path otherwise.
                if (spotlights.HasPath(outfitName))
                    BackgroundVFXPath = spotlights.GetPath(outfitName);
                else
                    BackgroundVFXPath = spotlights.GetPath("default");
                navbackground.Turn_Off_All_Spotlight();
            }
        }

		private void OutfitsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        #endregion

        // Champions & Outfits rotate
        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // FullScreenMovable is set before the null check, so it changes even when no model is
            // loaded.
            CommandDebug.FullScreenMovable = true;

            if (AnimationBridge.Instance.ChampionData == null)
            {
                return;
            }

            NavigationScreenBackground.instance.Set_Spotlight_VFX(AnimationBridge.Instance.CurrentModelAnimation);
        }

        /// <summary>
        /// Rotates the loaded model by the slide delta. Nothing happens while ChampionData is null.
        /// </summary>
        private void ModelTouchMoveHandler(Ixtarex.Engine.Vector2 deltaPos)
        {
            CommandDebug.FullScreenMovable = true;

            if (AnimationBridge.Instance.ChampionData == null)
            {
                return;
            }

            AnimationBridge.Instance.ChampionData.RotateModelBy(deltaPos);
        }

        // List touches
        private void ChampionsTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        private void OutfitsTouchEnd(object sender, TouchEventArgs touchEvent)
        {
        }

        // Lists
        private void IndicatorsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // Mirrors an indicator tap onto the content list of the current tab. The dictionary
            // indexer throws for a tab other than these two.
            var actions = new Dictionary<CollectionBookTab, Action>
            {
                {
                    CollectionBookTab.Champions, () => GetList("mc_portraitsHolder").SetSelectedIndex(e.ItemIndex)
                },
                {
                    CollectionBookTab.Outfits, () => GetList("mc_outfitItems").SetSelectedIndex(e.ItemIndex)
                },
            };

            actions[_currentTab]();
        }

        private void IndicatorsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            // Uses NavigationScreenBackground.instance without the null check that
            // OutfitsItemSelectHandler makes.
            NavigationScreenBackground.instance.Turn_Off_All_Spotlight();

        }

        // Next, Prev
        private void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
	        // On the Outfits tab this steps the champion indicator list back by one. On the
	        // Champions tab it opens the boss preview popup for the selected champion instead.
	        var champList = GetList("list_championsIndicators");

	        if(_currentTab == CollectionBookTab.Outfits)
            {
		        champList.SetSelectedIndex(champList.SelectedIndex - 1);
		        return;
	        }

	        var champ = _championList[champList.SelectedIndex];

	        // Only a null entry stops here. The index itself has to be inside _championList.
	        if (champ == null)
		        return;

	        BossPreviewParams championParams = new BossPreviewParams(champ);
	        Navigation.Instance.PushPopUpMenu(MenuId.BossPreview, MenuTransition.FADE_OUT, championParams);
        }

        private void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
	        // Same as PrevBtnTouchEndHandler, except that the Outfits tab steps forward by one.
	        var champList = GetList("list_championsIndicators");

            if (_currentTab == CollectionBookTab.Outfits)
			{
				champList.SetSelectedIndex(champList.SelectedIndex + 1);
				return;
			}

			var champ = _championList[champList.SelectedIndex];

			if (champ == null)
				return;

			BossPreviewParams championParams = new BossPreviewParams(champ);
			Navigation.Instance.PushPopUpMenu(MenuId.BossPreview, MenuTransition.FADE_OUT, championParams);
        }

        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // When the book was opened from the normal shop, it pops back and refreshes that shop
            // instance. Otherwise it pushes a new ShopNormal with the stored sort method and the
            // current tab's section.
            if (_param.navigationOrigin == ShopThemeController.shopNormalMenu)
            {
                Navigation.Instance.PopMenu();
                ItemShopNormalMenu.CurrentInstance.Refresh(null);
            }
            else
            {
                NavigationArgs navigation = new NavigationArgs(MenuId.ShopNormal, MenuTransition.SLIDE_TO_TOP);

                ShopNormalParams param = new ShopNormalParams(null, _param.shopSortMethod);

                switch (_currentTab)
                {
                    case CollectionBookTab.Champions:
                        param.ShowChampions();
                        break;
                    case CollectionBookTab.Outfits:
                        param.ShowOutfits();
                        break;
                }

                if (_targetShopItemVo != null)
                {
                    param.FocusedItemId = _targetShopItemVo.Id;
                }

                Navigation.Instance.PushNavigationMenu(navigation, param);
            }
        }
        #endregion

        /// <summary>
        /// Leaves the label untouched when GetCount fails. Otherwise it formats the count into the
        /// outfits text, for example a count of 4 fills the text's first placeholder with 4.
        /// </summary>
        private void RefreshOutfitCount()
        {
            if ( !GetCount("outfits_list", out int count ) )
            {
                return;
            }

            string outfitsString = string.Format(Loc.Get("t_n_outfits_body"), count);

            // While btnTier is visible, the header text replaces the formatted count.
            if (GetButton("btnTier").Visible)
            {
                outfitsString = Loc.Get("t_outfit_header");
            }
			ElementData outfitElementData = mc_championElement.Element;

            // The localized element label is shown in front of the already formatted string.
            tf_outfitsCount.Text = Loc.Get(Loc.Element[outfitElementData]) + " " + outfitsString;
        }

        /// <summary>
        /// Builds an OutfitCollectionFilter from the three outfit filter fields. Each field left at
        /// its "no filter" value leaves the matching filter property unset.
        /// </summary>
        private void ProcessOutfitFilter()
        {
            OutfitCollectionFilter outfitFilter = new OutfitCollectionFilter();

            if (_outfitFilterElement != null)
            {
                // Neutral widens to all four elements. Any other element filters on that element
                // alone.
                outfitFilter.ElementTypes = _outfitFilterElement == Element.Neutral ? new[]
                {
                    Element.Neutral,
                    Element.Fury,
                    Element.Technique,
                    Element.Endurance,
                } : new[] {_outfitFilterElement.Value};
            }

            if (_outfitFilterOnlyOwnedChampions)
            {
                outfitFilter.OnlyOwnedChampions = _outfitFilterOnlyOwnedChampions;
            }

            if (_outfitFilterOnlyOwnedOutfits.HasValue)
            {
                outfitFilter.OnlyOwnedOutfits = _outfitFilterOnlyOwnedOutfits.Value;
            }
        }

        /// <summary>
        /// RefreshTabDisplay runs first, so the right container is visible before the async data
        /// fill starts.
        /// </summary>
        private void RefreshData()
        {
            RefreshTabDisplay();

            switch (_currentTab)
            {
                case CollectionBookTab.Champions:
                    RefreshChampionData();
                    break;
				
                case CollectionBookTab.Outfits:
                    RefreshOutfitData();
                    break;
            }
        }

        // async
        private async void RefreshChampionData()
        {
            try
            {
                // All eight inventory fetches must finish before the list is built. If any one of
                // them throws, the list and labels are not updated.
                await Task.WhenAll(
                    _inventoryBridge.FetchChampionData(),
                    _inventoryBridge.FetchOutfitData(),
                    _inventoryBridge.FetchAvatarData(),
                    _inventoryBridge.FetchChampionPieceData(),
                    _inventoryBridge.FetchOutfitPieceData(),
                    _inventoryBridge.FetchOutfitCrystalData(),
                    _inventoryBridge.FetchAvatarPiecesData(),
                    _inventoryBridge.FetchArtifactDataLazy()
                );

                var allChampions = _inventoryBridge.GetChampions();
                // Only champions that pass ChampionFilter are kept, and their order matches the
                // indicator list's data provider.
                _championList = allChampions.Where(champStates => ChampionFilter.CheckChampionFilter(champStates)).ToList();

                List liste_championsIndicators = GetList("list_championsIndicators");
                List list_portaitsHolder = GetList("mc_portraitsHolder");

                liste_championsIndicators.SetDataProvider(_championList.ToArray());
                liste_championsIndicators.FireOnData();

                // The portraits list is only re-fired here. Its provider is not replaced.
                list_portaitsHolder.FireOnData();

                RefreshFiltersDisplay();

                if (SelectedChampionHeroID != null)
                {
                    // First throws when no champion has that DefName. The catch then logs it, and
                    // the request stays set because the clear below is skipped.
                    var selChamp = allChampions.First(c => c.DefName == SelectedChampionHeroID);

                    // IndexOf returns -1 when the requested champion exists but was filtered out.
                    var index = _championList.IndexOf(selChamp);

                    GetList("list_championsIndicators").SetSelectedIndex(index);

                    SelectedChampionHeroID = null;
                }
                else if (SelectedChampion != null)
                {
                    var selChamp = allChampions.First(c => c.DefName == SelectedChampion.DefName);
                    
                    GetList("list_championsIndicators").SetSelectedIndex(_championList.IndexOf(selChamp));

                    SelectedChampion = null;
                }

                // Arrows are hidden only when the filter leaves no champions.
                if (_championList.Count == 0)
                {
                    GetList("list_championsIndicators").HideArrows();
                }
                else
                {
                    GetList("list_championsIndicators").ShowArrows();
                }

                tf_collectionBookEmptyList.Visible = _championList.Count == 0;
                tf_championsCount.Text = _championList.Count.ToString();
            }
            catch (Exception e)
            {
                ExceptionChecker.OnException(e);
            }

            GetList("list_championsIndicators").Focus();
        }

        // async
        private async void RefreshOutfitData()
        {
            // Captured before the await, so a failed fetch still leaves the earlier VO for the
            // steps below.
            ChampionVO modelChampVo = _animationBridge.ChampionVO;

            try
            {
                await _animationBridge.FetchChampionListAsync(modelChampVo.DefName);
            }
            catch (Exception e)
            {
                ExceptionChecker.OnException(e);
            }

            var outfitsComps = new Dictionary<string, OutfitDataComponent>();

            // Collects every inventory outfit whose key lacks "_default" (ordinal search) and that
            // is flagged DisplayInInventory. Its CRM status is copied onto the data component
            // first.
            InventoryManager.Instance.Outfits.ForEach(x =>
            {
                if (x.Key.IndexOf("_default", StringComparison.Ordinal) == -1)
                {
                    var y = x.Value.Get<OutfitDataComponent>();

                    if (!y.DisplayInInventory)
                    {
                        return;
                    }

                    var z = x.Value.Get<GameCrmComponent>();

                    y.Status = z.Status;

                    outfitsComps.Add(x.Key, y);
                }
            });

            // Keeps only this champion's outfits and sorts them with
            // OutfitDataComponent.CompareTo.
            var outfitList = outfitsComps.Where(x => modelChampVo.DefName == x.Value.ParentChampion.DefName).ToList();
            outfitList.Sort((o1, o2) => o1.Value.CompareTo(o2.Value));

            // outfitsLocked is a deferred query. It is evaluated only when the count branch below
            // calls ToList on it.
            var outfitsLocked = outfitList.Where(x => OutfitDataComponent.IsOutfitLocked(x.Value));
            var outfitsToShow = outfitList.Where(x => OutfitDataComponent.IsOutfitUnlocked(x.Value) || OutfitDataComponent.IsOutfitLimitedUnlocked(x.Value)).ToList();

            // When GetCount succeeds with 2 or more, only locked outfits are shown. For example, a
            // count of 3 shows the locked ones, and a count of 1 keeps the unlocked and
            // limited-unlocked ones.
            if ( GetCount("outfits_list", out int count) && count >= 2 )
            {
                outfitsToShow = outfitsLocked.ToList();
            }

            // On the Outfits tab every unlockable outfit is appended as well. It can appear twice
            // if it is already in outfitsToShow.
            if (_currentTab == CollectionBookTab.Outfits && outfitList.Count != 0)
            {
                outfitList.ForEach(k =>
                {
                    if (k.Value.IsUnlockable)
                    {
                        outfitsToShow.Add(k);
                    }
                });
            }

            // The default outfit is always appended last. When none of this champion's listed
            // outfits is a default one, the first inventory entry whose key contains "_default" is
            // added under the key "_default", with its CRM status copied.
            var champDefault = outfitList.FirstOrDefault(k => k.Value.OutfitDefName.Contains("_default"));
            // A KeyValuePair struct defaults to a null Key, which is how the code detects that
            // FirstOrDefault found nothing.
            if(champDefault.Key != null)
            {
                outfitsToShow.Add(champDefault);
            }
            else
            {
                // First throws when no inventory key contains "_default". The same lookup runs
                // twice, once for each component.
                var g = InventoryManager.Instance.Outfits.First<KeyValuePair<string, OutfitDef>>(k => k.Key.Contains("_default")).Value.Get<OutfitDataComponent>();
                var h = InventoryManager.Instance.Outfits.First<KeyValuePair<string, OutfitDef>>(k => k.Key.Contains("_default")).Value.Get<GameCrmComponent>();
                g.Status = h.Status;
                outfitsToShow.Add(new KeyValuePair<string, OutfitDataComponent>("_default", g));
            }

            List liste_outfitsItems = GetList("mc_outfitItems");
            List liste_outfitsIndicators = GetList("list_outfitsIndicators");

            // Both lists receive arrays with the same entries, so an indicator index and an item
            // index point at the same outfit.
            liste_outfitsItems.SetDataProvider(outfitsToShow.ToArray());
            liste_outfitsIndicators.SetDataProvider(outfitsToShow.ToArray());

            liste_outfitsItems.FireOnData();

            if (outfitsToShow.Count == 0)
            {
                liste_outfitsIndicators.HideArrows();
            }
            else
            {
                liste_outfitsIndicators.ShowArrows();
            }

            tf_outfitEmptyList.Visible = outfitsToShow.Count == 0;
            // Called with null, OutfitsItemSelectHandler returns at once.
            OutfitsItemSelectHandler(null, null);

            liste_outfitsIndicators.FireOnData();

            RefreshOutfitCount();
        }

        private void RefreshFiltersDisplay()
        {
        }

        /// <summary>
        /// Resets BackgroundVFXPath to the whole-screen effect and shows only the active tab's
        /// container. The tab button holder stays visible on both tabs.
        /// </summary>
        private void RefreshTabDisplay()
        {
            BackgroundVFXPath = NavigationScreenBackground.instance.Get_VFX_Name_For_Whole_Screen();
            mc_tabButtonHolder.Visible = true;
            switch (_currentTab)
            {
                case CollectionBookTab.Champions:
                    mc_championsTab.Visible = true;
                    mc_outfitsTab.Visible = false;
                    break;
                case CollectionBookTab.Outfits:
                    mc_championsTab.Visible = false;
                    mc_outfitsTab.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Looks up the case number for (token, level) and stores the value: 0 sets
        /// SelectedChampion, 1 sets the hero ID and 2 replaces the filter. Other numbers are
        /// ignored. None of them refresh the menu, so they apply on the next RefreshChampionData.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (__FastAccessMap[new FastTokenKey(token, level)])
            {
                case 0:
                {
                    // A direct cast: a value of the wrong type throws InvalidCastException.
                    SelectedChampion = (ChampionVO)value;
                    break;
                }
                case 1:
                {
                    SelectedChampionHeroID = (string)value;
                    break;
                }
                case 2:
                {
                    ChampionFilter = (ChampionFilter)value;
                    break;
                }
            }
        }
    }
}
