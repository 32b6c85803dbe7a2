/*
 * Implements a gear-selling pop-up. A touch on the sell details area asks for confirmation through
 * the shared GenericAlert, and a yes answer sells the ids in _selectedGearIDs through
 * InventoryBridge. After a sale that returns a response, the menu reloads categories, inventory,
 * champions and champion icons from the same bridge, each step only if the one before returned a
 * result. Only when all of them succeed does it show a completion notice with the earned currency,
 * refresh its views and send an EarnedGold analytics event. InventoryBridge is attached in Init,
 * so the sell path relies on Init having run.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Managers;

using Ixtarex.Engine;
using Ixtarex.DeltaDNA;
using System.Threading;

namespace UserInterface.Menus.Inventory
{
    public class GearSell : PopUpMenu
    {
        /// <summary>
        /// Null until Init attaches it. Every sell and reload call in SellGearConfirmation goes
        /// through this field.
        /// </summary>
        private InventoryBridge InventoryBridge = null;
        private bool PendingOperation = false;

        private GearFilter _gearFilter;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public GearFilter GearFilter
        {
            set
            {
                _gearFilter = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's list reference, and SellGearConfirmation passes that same
        /// list to InventoryBridge.SellFor. Changes the caller makes to the list after setting it
        /// still reach the sale.
        /// </summary>
        private List<int> _selectedGearIDs;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public List<int> SelectedGearIDs
        {
            set
            {
                _selectedGearIDs = value;
            }
        }

        private int _maxInventory;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public int MaxInventory
        {
            set
            {
                _maxInventory = value;
            }
        }

        private int _selectedGearValue;
        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public int SelectedGearValue
        {
            set
            {
                _selectedGearValue = value;
            }
        }

        // Children - MC
        private TextBase tf_title;

        private Sprite mc_inventory;
        private TextBase tf_emptyList;
        /// <summary>
        /// After a completed sale, SellGearConfirmation calls SetNeedUpdateIcons on this before
        /// RefreshData.
        /// </summary>
        private ChampionInventoryGearDetail mc_gearDetails;

        /// <summary>
        /// Its TouchEnd event starts the sell confirmation, but only while the focused listeners
        /// are registered.
        /// </summary>
        private Sprite mc_sellDetails;
        private TextBase tf_currencyAmount;
        private TextBase tf_inventoryCount;
        private TextBase tf_selectedCount;

        [Ixtarex.Aspects.MultipleImplementationContext(Utils.ApplicationContext.PlatformContext)]
        public GearSell()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void Init()
        {
            // base.Init runs before the bridge is attached. AttachBridge<InventoryBridge> then
            // supplies the single bridge used by the sale and all four reloads.
            base.Init();
            InventoryBridge = AttachBridge<InventoryBridge>();
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void Destroy()
        {
            base.Destroy();
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void RegisterFocusedListeners()
        {
            // Paired with the removal in UnregisterFocusedListeners. C# events accept the same
            // handler more than once, so an extra subscription without a removal would open the
            // confirmation twice per touch.
            mc_sellDetails.TouchEnd += SellTouchEndHandler;
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void UnregisterFocusedListeners()
        {
            // Removing a handler that is not subscribed does nothing in C#, so this is harmless
            // even if registration did not happen.
            mc_sellDetails.TouchEnd -= SellTouchEndHandler;
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        protected override void OnFocusIn(System.Object sender, System.EventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void CloseTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void FilterTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void NoFilterTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void SellTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
            // The answer, yes or no, goes to SellGearConfirmation, which sells on yes only.
            var callbacks = new Dictionary<PopUpAnswer, EventHandler<PopUpAnswer>>();
            // Dictionary.Add throws on a duplicate key, so each PopUpAnswer may be added only
            // once. The GenericAlert used next is found by type in Root.ControlsByType and cast
            // with as, so one must be registered there, or Show is called on null.
            callbacks.Add(PopUpAnswer.YES, SellGearConfirmation);
            callbacks.Add(PopUpAnswer.NO, SellGearConfirmation);
            (Root.ControlsByType.GetValueOrDefault(typeof(GenericAlert)) as GenericAlert).Show("Ok", "POPUP_SELL_CONFIRM", callbacks, string.Empty, 350, "Inventory_Panel");
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void currencyIconTouchEnd(System.Object sender, TouchEventArgs touchEvent)
        {
        }
        
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private async void SellGearConfirmation(System.Object sender, PopUpAnswer args)
        {
            // Any answer other than YES, including NO, returns at once and sells nothing.
            if (args == PopUpAnswer.YES)
            {
                // A null response from SellFor ends the handler: no reload, notice, refresh or
                // analytics follows.
                var SellForResponse = await InventoryBridge.SellFor(_selectedGearIDs);

                if (SellForResponse != null)
                {

                    // With TimeOut 0 the token stays CancellationToken.None and no source is
                    // created. A non-zero TimeOut builds a CancellationTokenSource that cancels
                    // its token once that delay elapses.
                    CancellationToken ct = CancellationToken.None;
                    System.Threading.CancellationTokenSource cts = null;
                    if(TimeOut != 0)
                    {
                        cts = new System.Threading.CancellationTokenSource(TimeOut);
                        ct = cts.Token;
                    }


                    // Only GetCategories and GetChampions receive the token. GetInventory and
                    // getChampionIcons run without it, so the timeout does not bound those two
                    // calls.
                    var responseCategories = await InventoryBridge.GetCategories(ct);
                    if (responseCategories != null)
                    {
                        var responseInventory = await InventoryBridge.GetInventory();

                        if (responseInventory != null)
                        {
                            var responseChampions = await InventoryBridge.GetChampions(ct);
                            var responseIcons = await InventoryBridge.getChampionIcons();

                            // The champions and the icons must both succeed. If either fails, or
                            // an earlier reload returned null, the sale has already gone through
                            // but no notice, refresh or analytics event follows.
                            if (responseChampions != null && responseIcons.IsSuccess)
                            {
                                // EarnedCurrency is formatted by InventoryItemsFactory, then
                                // inserted into the localized POPUP_SELL_COMPLETE text.
                                var currencyText = InventoryItemsFactory.FormatCurrencyValue(SellForResponse.EarnedCurrency);
                                SetNotification(LocalizationManager.GetText("POPUP_SELL_COMPLETE", currencyText), 5.0f, true);

                                // The gear detail view is marked for an icon update before
                                // RefreshData redraws the inventory, gear set and sell views.
                                mc_gearDetails.SetNeedUpdateIcons();
                                RefreshData();

                                // Example: a sale that earned 120 while Gold reads 1500 sends
                                // AwardDescription Gear_Sell, EarnedCurrency 120 and TotalCurrency
                                // 1500. When Gold is null, only the first two keys are sent.
                                var earnedGoldAnalyticsParameters = new Dictionary<string, object>() 
                                {
                                    { "AwardDescription", "Gear_Sell" }, 
                                    { "EarnedCurrency", SellForResponse.EarnedCurrency }, 
                                };

                                // Gold is an Int64?, which is why it is null-checked before
                                // TotalCurrency is added.
                                Int64? totalCurrency = InventoryBridge.PlayerProfile.Gold;
                                if (totalCurrency != null)
                                {
                                    earnedGoldAnalyticsParameters.Add("TotalCurrency", totalCurrency);
                                }                

                                DDNAAnalytic.SendGameEvent("EarnedGold", earnedGoldAnalyticsParameters);
                            }
                        }
                    }

                    // Disposed only if it was created, and only after every await in the chain has
                    // finished. With TimeOut 0 there is nothing to dispose.
                    if (cts != null)
                    {
                        cts.Dispose();
                    }
                }
            }
        }
        
        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void InventoryItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void InventoryItemTapHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void GearSetsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void GearSetsItemTapHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void SlotsItemSelectHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void SlotsItemDeselectHandler(System.Object sender, ListViewItemEventArgs e)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void InitData()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RefreshFilterDisplay(bool showFilters)
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RefreshInventoryData()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RefreshGearSetData()
        {
        }

        [Ixtarex.Aspects.MultipleImplementationContextMethod(Utils.ApplicationContext.PlatformContext)]
        private void RefreshSellData()
        {
        }

        /// <summary>
        /// The screen shows its inventory, gear sets and sale again.
        /// </summary>
        private void RefreshData()
        {
            // Unlike the other methods in this class, RefreshData has no
            // MultipleImplementationContextMethod attribute. SellGearConfirmation calls it only
            // after a sale in which all four reloads succeeded.
            RefreshInventoryData();
            RefreshGearSetData();
            RefreshSellData();
        }
    }
}
