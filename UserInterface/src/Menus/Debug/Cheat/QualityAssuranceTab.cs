/*
 * Public ContainerBase tab holding inventory, profile and mission bridges, a CheatButtonHolder and
 * four NumericUpDown inputs, with private handlers for touch-end events, a pop-up answer and
 * request responses. Touch handlers take (object, TouchEventArgs). SetPlayerNameCallback takes a
 * ChangePlayerNameResponse, RecallConfirmationHandler takes a PopUpAnswer, and the other callbacks
 * take a UserInterfaceRequestResponse. Two touch handlers are async void, so the event raiser does
 * not wait for them to finish. The three private Refresh...Display methods take no arguments and
 * return nothing, so whatever they show must come from fields or bridges.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.CommonMisc;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using static Game.PlayerProfileComponent;
namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Public and concrete, so it must supply a body for every abstract member it inherits from
    /// ContainerBase.
    /// </summary>
    public class QualityAssuranceTab : ContainerBase
    {
        private InventoryBridge _inventoryBridge;
        private PlayerProfileBridge _profileBridge;
        private MissionBridge _missionBridge;
        private CheatButtonHolder mc_buttonHolder;
        /// <summary>
        /// Touch handlers receive only sender and TouchEventArgs, so no typed number arrives with
        /// the event; any value applied has to be read from state such as these four controls.
        /// </summary>
        private NumericUpDown cmp_playerLevelUpDown;
        private NumericUpDown cmp_pveEnergyUpDown;
        private NumericUpDown cmp_pvpEnergyUpDown;
        private NumericUpDown cmp_snkEnergyUpDown;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public QualityAssuranceTab()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Destroy()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners()
        {
        }
        /// <summary>
        /// Being async void, this handler hands control back to the touch event raiser at its first
        /// incomplete await, and an exception after that point goes to the synchronization context
        /// instead of the raiser, so the handler must catch its own failures.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void SellAllGearTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FontTestTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GuildInfoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RandomLootTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// The argument is typed object, so the method has to cast it before use and decide what to
        /// do with null or an unexpected type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRandomLootChanged(object param)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RedDotResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void NarrativeResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChestResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeNameTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// It takes ChangePlayerNameResponse, not UserInterfaceRequestResponse, so it fits a
        /// different callback delegate than the other response handlers in this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPlayerNameCallback(ChangePlayerNameResponse obj)
        {
        }
        /// <summary>
        /// Async void like SellAllGearTouchEndHandler, with the same rules: the raiser does not
        /// wait for it, and it must handle its own exceptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void ResetProgressionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SkipProgressionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WelcomeRedirectionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TutorialCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LanguageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StringIdTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ToggleMobaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// The only handler whose second argument is a PopUpAnswer, so it subscribes to a (object,
        /// PopUpAnswer) event rather than to a touch event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecallConfirmationHandler(object sender, PopUpAnswer args)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LevelApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PveEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// OnPveEnergyAdded, OnEnergyAdded, AddPlayerLevelCallbackHandler and OnDebugUnlockMissions
        /// share one signature, so any of them can convert to an
        /// Action&lt;UserInterfaceRequestResponse&gt;.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPveEnergyAdded(UserInterfaceRequestResponse obj)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PvpEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SnkEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        /// <summary>
        /// Kept apart from OnPveEnergyAdded, so the two can answer different requests while sharing
        /// the same signature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEnergyAdded(UserInterfaceRequestResponse obj)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPlayerLevelCallbackHandler(UserInterfaceRequestResponse obj)
        {
        }
        /// <summary>
        /// The minus and plus handlers are separate methods, so each has its own delegate and can
        /// be attached or detached on its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DayMinusTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DayPlusTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EloPlusBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EloMinusBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EloResetBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MissionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDebugUnlockMissions(UserInterfaceRequestResponse obj)
        {
        }
        /// <summary>
        /// Private and without parameters, so only code in this class can ask for this display
        /// update, and it reads its state from fields or bridges.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshToggleMOBADisplay()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshToggleStringIDDisplay()
        {
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshToggleMissionDisplay()
        {
        }
    }
}
