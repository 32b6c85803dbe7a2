/*
 * Declares a tower menu on MenuBase that also implements IHasRedDot, holding a gameplay bridge, a
 * news icon, reset and timer texts, the current TowerScenarioItem and a reserved difficulty. Its
 * overrides for setup, teardown, focus and pop, its list item handlers, and its unlock requests
 * for the normal, hard and hell tiers all have empty bodies. The lifecycle overrides never call
 * MenuBase, so none of the base's init, destroy or focused-listener work runs for this menu.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.Tower.Controls;
namespace UserInterface.Menus.Tower
{
    public class Tower : MenuBase, IHasRedDot, IFastAccess
    {
        private GameplayBridge _gameplayBridge;
        /// <summary>
        /// Field initializers run before the base constructor, so this float.MaxValue is already in
        /// place if that constructor reaches any override.
        /// </summary>
        private float originalPosXOfCurrentScenario = float.MaxValue;
        private Difficulty _reservedDifficulty;
        private NewsIcon mc_newsIcon;
        private Sprite mc_reset;
        private TextBase tf_reset;
        private TimerText tf_timer;
        private TowerScenarioItem _currentScenario;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Setter-only properties: assigning either one has no effect, and neither can be read
        /// back.
        /// </summary>
        public NewsIcon AssetRedDot
        {
            set
            {
            }
        }
        public bool ShowRedDot
        {
            set
            {
            }
        }
        public Tower()
        {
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
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }
        protected override void OnPop(object sender, EventArgs e)
        {
        }
        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }
        private void ScenariosItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
        private void ScenariosItemDisposedHandler(object sender, ListViewItemEventArgs e)
        {
        }
        private void ScenariosItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }
        private void ScenariosItemCloseHandler(object sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
        }
        private void OnUnlockScenarioHandler(UserInterfaceRequestResponse obj)
        {
        }
        private void OnUnlockAnimationCompleteHandler(SoloScenarioItem item)
        {
        }
        public void CenterOnScenario(int scenarioIndex, int missionIndex)
        {
        }
        private void UnlockNextNormalScenarioRequest()
        {
        }
        private void UnlockNextHardScenarioRequest()
        {
        }
        private void UnlockNextHellScenarioRequest()
        {
        }
        private void UnlockNextScenario()
        {
        }
        private void PlayUnlockAnimation(SoloScenarioItem item)
        {
        }
        private void PlayDelayedSound(object param)
        {
        }
        /// <summary>
        /// Explicit implementation: callers reach it only through an IFastAccess reference, and it
        /// ignores token, level and value.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
