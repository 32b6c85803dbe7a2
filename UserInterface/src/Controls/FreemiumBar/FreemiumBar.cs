/*
 * A top bar that fills in the player's name, the player's level and a list of currency counters
 * from the player profile bridge, then keeps them current. Init takes the bridge singleton, has
 * the currency list build one plain TextBase per item and fill it through
 * CurrenciesItemDataHandler, then refreshes once. RegisterEventListeners subscribes to the
 * bridge's currency and profile events and to taps on the wallet and the settings button. Those
 * taps push the wallet pop-up or the settings menu onto the root manager's stacks. Each
 * subscription is undone in UnregisterEventListeners, and the ItemData hook is undone in Destroy.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Aspects;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;
using Game;
using UserInterface.Bridges.Multiplayer;
using System.Runtime.CompilerServices;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.FreemiumBar
{
    public class FreemiumBar : ContainerBase, IFastAccess
    {
        #region Delegates
        /// <summary>
        /// These are public delegate fields rather than events, so assigning one replaces any
        /// handler already there instead of adding to it.
        /// </summary>
        public Action OnHomePressed;
        public Action OnBackPressed;
        #endregion

        #region Proxies
        private PlayerProfileBridge _playerProfileBridge;
        private MultiplayerBridge _multiplayerBridge;
        #endregion

        #region Fast access variables
        /// <summary>
        /// Static, so one value is shared by every FreemiumBar instance.
        /// </summary>
        private static int _maxDisplay;
        public static int MaxDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        #endregion

        private bool _isRootMenu;

        private FreemiumDisplayType _displayType;

        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public bool IsRootMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public FreemiumDisplayType DisplayType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Write-only. The value goes straight into tf_playerName through SetText with true as the
        /// second argument, the same call used for the level and for each currency counter.
        /// </summary>
        public string PlayerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tf_playerName.SetText(value, true); }
        }

        public int PlayerBattleRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public string PlayerAvatar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        private int _playerLevel;
        /// <summary>
        /// Stores the number in _playerLevel and shows its decimal text, so a value of 12 appears
        /// as "12".
        /// </summary>
        public int PlayerLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _playerLevel = value;
                tf_playerLevel.SetText(_playerLevel.ToString(), true);
            }
        }

        public float PlayerLevelPercent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        private int _championLevel;

        public string ChampionNameStrId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int ChampionLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int ChampionStar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public StarType ChampionStarType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Reassigned on every RefreshCurrencyData call to the list that is actually displayed,
        /// either _currencies or the bridge's CurrencyIDs. It is null until the first refresh in
        /// Init.
        /// </summary>
        public List<string> CurrentCurrencies = null;
        private List<string> _currencies;
        /// <summary>
        /// Setting this rebuilds the counters at once, and setting null falls back to the bridge's
        /// full CurrencyIDs. The list is kept by reference, so later edits to the caller's list
        /// only appear on the next refresh. The refresh reads _playerProfileBridge, so this setter
        /// must not run before Init.
        /// </summary>
        public List<string> Currencies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _currencies = value;
                RefreshCurrencyData();
            }
        }

        public List<string> CurrentEnergies = null;
        private List<string> _energies;
        public List<string> Energies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        #region Components
        private BitmapBase mc_background;
        private TextBase tf_title;

        private Sprite mc_playerHolder;
        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
        private ProgressBar cmp_playerLevel;

        private BattleRating mc_battleRating;

        private Sprite mc_championHolder;
        private TextBase tf_championName;
        private TextBase tf_championLevel;
        private LinearStarComponent list_championTier;

        /// <summary>
        /// The wallet: a counter a currency.
        /// </summary>
        private ListBase list_currencies;

        /// <summary>
        /// Returns the champion holder sprite itself, so callers can move or hide it in place.
        /// </summary>
        public Sprite HolderChampion
        {
            get
            {
                return mc_championHolder;
            }
        }

        private MobaWidget mc_mobaWidget;
        private ITween tween_timer;

        #endregion


        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FreemiumBar() { }
        #endregion

        #region Protected Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            // Every later handler and refresh reads the bridge through this field, so this
            // assignment must come before the two refresh calls below.
            _playerProfileBridge = PlayerProfileBridge.Instance;
            // Each item is a bare TextBase, and index and args are ignored.
            // CurrenciesItemDataHandler casts DisplayItem back to TextBase, so a change to this
            // factory needs a matching change to that cast.
            list_currencies.CreateItemFunction = (index, args) => new TextBase();
            // Hooked before the first RefreshCurrencyData so that the handler is already attached
            // when that refresh rebuilds the list.
            list_currencies.ItemData += CurrenciesItemDataHandler;
            // The profile is refreshed first and the currencies second, the same order
            // ProfileUpdateHandler uses.
            RefreshProfileData();
            RefreshCurrencyData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
            // Undoes only the ItemData hook from Init; CreateItemFunction stays assigned.
            list_currencies.ItemData -= CurrenciesItemDataHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {
            // Dereferences _playerProfileBridge, which is set only in Init; if this runs before
            // Init it throws a NullReferenceException.
            _playerProfileBridge.CurrencyChanged += ProfileCurrencyChangedHandler;
            _playerProfileBridge.ProfileUpdate += ProfileUpdateHandler;
            list_currencies.TouchEnd += WalletTouchEndHandler;
            // The button is found by the name "btn_settings" on each call, so registration and
            // removal both depend on a member existing under that exact name.
            GetAS3Member<Sprite>("btn_settings").TouchEnd += SettingsTouchEndHandler;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {
            // Mirrors RegisterEventListeners handler by handler. Each -= uses the same method
            // group as its +=, so it detaches the exact delegate that was added.
            _playerProfileBridge.CurrencyChanged -= ProfileCurrencyChangedHandler;
            _playerProfileBridge.ProfileUpdate -= ProfileUpdateHandler;
            list_currencies.TouchEnd -= WalletTouchEndHandler;
            GetAS3Member<Sprite>("btn_settings").TouchEnd -= SettingsTouchEndHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Show() { }
        #endregion

        #region Event handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayerAvatarTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MobaWidgetCloseTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MobaWidgetReadyTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MobaWidgetBodyTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitingForReadyChanged(bool enabled) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancelQueueHandler() { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMobaTimer(ITween tween, object param) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HomeTouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SettingsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // A tap on the settings button opens the settings screen.
            UserInterface.Managers.RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Setting.Setting));
        }
        /// <summary>
        /// The wallet goes onto PopUpStack, whereas settings above goes onto MenuStack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WalletTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // A tap on the wallet opens it.
            UserInterface.Managers.RootManager.Instance.PopUpStack.Push(typeof(UserInterface.Menus.Wallet.Wallet));
        }
        /// <summary>
        /// e.Data is one currency ID from CurrentCurrencies, and e.DisplayItem is a TextBase from
        /// Init's factory. Either cast throws an InvalidCastException if the provider or the
        /// factory changes type. For example, an amount of 250 appears as "250".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrenciesItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The counter shows the player's amount of its currency.
            ((TextBase)e.DisplayItem).SetText(_playerProfileBridge.PlayerProfile.GetCurrencyAmount((string)e.Data).ToString(), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CurrenciesItemTouchEndHandler(object sender, ListViewItemEventArgs e) { }

        /// <summary>
        /// The args are not read; any currency change rebuilds the whole list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileCurrencyChangedHandler(object sender, CurrencyChangedEventArgs args)
        {
            RefreshCurrencyData();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args) { }
        /// <summary>
        /// A profile update refreshes the name and level first and the currencies second, matching
        /// Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileUpdateHandler(object sender, EventArgs args)
        {
            RefreshProfileData();
            RefreshCurrencyData();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppFocusGainedHandler() { }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshRootDisplay() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshDisplayType() { }

        /// <summary>
        /// Called from Init, from the Currencies setter and from both bridge handlers, so every
        /// path that changes currencies ends up here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshCurrencyData()
        {
            // The menu's currencies, else the whole wallet of the profile bridge.
            CurrentCurrencies = _currencies ?? _playerProfileBridge.CurrencyIDs;
            // When _currencies is null the provider is the bridge's CurrencyIDs list itself, so
            // the counters follow whatever that list holds at refresh time.
            list_currencies.DataProvider = CurrentCurrencies;
            list_currencies.RefreshList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HideMobaWidget() { }

        /// <summary>
        /// Public, so other code can force a refresh. It writes through the PlayerName and
        /// PlayerLevel setters, which update the text fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshProfileData()
        {
            // The player's name and level (the level its row of the meta's levels names).
            PlayerProfileComponent profile = _playerProfileBridge.PlayerProfile;
            PlayerName = profile.PlayerName;
            // The meta component is looked up on every refresh. The level displayed is the value
            // GetPlayerLevel returns for profile.Level, not the raw profile field.
            PlayerLevel = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true).GetPlayerLevel(profile.Level);
        }

        private CustomerCareComponent _customerCareComponent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshCustomerCareReddot(object sender, CustomerCareArgs e) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetButtonBounds(ButtonBase button, float size) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBackKeyPress() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAnchor() { }
    }
}
